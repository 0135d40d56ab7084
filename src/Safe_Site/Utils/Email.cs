/*
 * Sends one email with a single file attached, using SMTP settings read from the current user's
 * registry. The method reads server, port, SSL, login, sender, subject and body values, builds a
 * MimeKit message addressed to the given recipient, and sends it through a MailKit SmtpClient that
 * is connected, optionally authenticated, and then disconnected.
 */
using Microsoft.Win32;
using MimeKit;
using WELVOZO.Strings;
using MailKit;
using MailKit.Net;
using MailKit.Net.Smtp;

namespace WELVOZO.Email
{
    public static class welvozoEmailer
    {
        public static void SendEmail(string attachments, string emailTO)
        {
            MimeMessage mimeMessage = new MimeMessage();
            string emailServer = "";
            string emailPort = "";
            bool emailSSL = false;
            bool emailUseAuth = false;
            string emailUsername = "";
            string emailPassword = "";
            string emailFrom = "";
            string emailSubject = "";
            string emailBody = "";
            bool emailTextOnly = true;

            // CreateSubKey opens the key, or creates it empty, so a missing value comes back as
            // null; bool.Parse(null) and Chewer.Decompress(null) both throw, so every value read
            // below must already be stored as a string.
            RegistryKey emailKey = Registry.CurrentUser.CreateSubKey("SOFTWARE\\WELVOZO\\COVID");

            emailPort = (string)emailKey.GetValue("EmailPort");
            emailServer = (string)emailKey.GetValue("EmailServer");
            emailSSL = bool.Parse((string)emailKey.GetValue("EmailSSL"));
            emailUseAuth = bool.Parse((string)emailKey.GetValue("EmailUseAuth"));
            emailUsername = (string)emailKey.GetValue("EmailUsername");
            // The password is stored as Chewer.Compress output (deflate then base 64), so whatever
            // writes it must use Compress for this call to read it back.
            emailPassword = Chewer.Decompress((string)emailKey.GetValue("Password"));
            emailFrom = (string)emailKey.GetValue("EmailFrom");
            emailSubject = (string)emailKey.GetValue("EmailSubject");
            emailBody = (string)emailKey.GetValue("EmailBody");
            emailTextOnly = bool.Parse((string)emailKey.GetValue("EmailUsePlainText"));
            bool emailUseHTML = bool.Parse((string)emailKey.GetValue("EmailUseHTML"));

            //We will always send from ourselves.

            mimeMessage.From.Add(new MailboxAddress(emailFrom, emailFrom));
            // The recipient string is used as both the display name and the address.
            mimeMessage.To.Add(new MailboxAddress(emailTO, emailTO));
            mimeMessage.Subject = emailSubject;

            var bodyBuilder = new BodyBuilder();
            if (emailTextOnly)
                bodyBuilder.TextBody = emailBody;
            else
                bodyBuilder.HtmlBody = emailBody;

            // This overload takes a file path and reads the file from disk, so it throws if the
            // path does not exist.
            bodyBuilder.Attachments.Add(attachments);
            mimeMessage.Body = bodyBuilder.ToMessageBody();

            using (var client = new SmtpClient())
            {
                // int.Parse throws if EmailPort is missing or not numeric; emailSSL is passed as
                // the useSsl flag of Connect.
                client.Connect(emailServer, int.Parse(emailPort), emailSSL);

                if (emailUseAuth)
                    client.Authenticate(emailUsername, emailPassword);

                client.Send(mimeMessage);
                // Passing true sends a QUIT command before the socket is closed.
                client.Disconnect(true);
            }                        
        }
    }

    
}
