/*
 * Runs networkControl and welvozoEmailer against live services. A survey string pushed for a
 * certificate ID must come back unchanged. Site IDs must be stable for one certificate and differ
 * between certificates. A mailed certificate must arrive with the set recipient, body format and
 * attachment, found on disk by a unique subject after the test writes the registry settings
 * SendEmail reads.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using MimeKit;
using WELVOZO.Email;
using WELVOZO.Net;
using WELVOZO.SafeSite.Language;
using WELVOZO.Strings;
using Xunit;

namespace Safe_Site.Tests
{
    // Needs the stand-ins that stubs/start starts: the cloud service on 127.0.0.1:8085, SMTP on 127.0.0.1:2525
    public class ServicesTests
    {
        readonly networkControl net = new networkControl { serviceAddress = "http://127.0.0.1:8085/ss.asmx/" };

        [Fact]
        public void PushedSurveyIsPulledBackUnchanged()
        {
            string certID = Guid.NewGuid().ToString();
            string json = "[{\"q\":\"Fièvre & toux ? 38 °C = 100% sûr\",\"rt\":0,\"r\":[{\"r\":\"Oui\",\"pos\":false},{\"r\":\"Non\",\"pos\":true}],\"rq\":true}]";
            string compressed = Chewer.Compress(json);
            // The compressed sample must contain '+', '/' and '=', so the round trip covers
            // characters URL and form encoding treat specially; the raw JSON's accents, '&', '%'
            // and '°' do the same on the second pass.
            Assert.Equal(3, new[] { "+", "/", "=" }.Count(compressed.Contains));
            // Both pushes use one certificate ID, so the second must replace the first.
            foreach (string survey in new[] { compressed, json })
            {
                net.updateWELVOZOClientPushSurvey(certID, survey);
                Assert.Equal(survey, net.updateWELVOZOClientPullSurvey(certID));
            }
        }

        [Fact]
        public void SiteIDIsKeptPerCertificate()
        {
            string certA = Guid.NewGuid().ToString(), certB = Guid.NewGuid().ToString();
            int siteA = net.getSafeSiteID(certA, "ABCDE-12345-ABCDE-12345", "OWNER+1");
            Assert.True(siteA > 0);
            Assert.Equal(siteA, net.getSafeSiteID(certA, "ABCDE-12345-ABCDE-12345", "OWNER+1"));
            // Same serial and owner with another certificate gives another ID, so the ID follows
            // the certificate.
            Assert.NotEqual(siteA, net.getSafeSiteID(certB, "ABCDE-12345-ABCDE-12345", "OWNER+1"));
        }

        [Theory]
        [InlineData(false, "nobody", true)]
        [InlineData(true, "safesite", false)]
        public void CertificateIsEmailedWithItsAttachment(bool useAuth, string username, bool plainText)
        {
            // The GUID lets Single pick this run's message out of all messages already delivered.
            string subject = "Safe Site Certificate " + Guid.NewGuid();
            string attachment = Path.Combine(Path.GetTempPath(), "cert.ssc");
            File.WriteAllText(attachment, "#BEGIN#\r\nCERT\r\n#END#");
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(new SafeSiteLanguage().cPath))
            {
                key.SetValue("EmailServer", "127.0.0.1");
                key.SetValue("EmailPort", "2525");
                key.SetValue("EmailSSL", "False");
                key.SetValue("EmailUseAuth", useAuth.ToString());
                key.SetValue("EmailUsername", username);
                key.SetValue("Password", Chewer.Compress("welvozo"));
                key.SetValue("EmailFrom", "site@example.org");
                key.SetValue("EmailSubject", subject);
                key.SetValue("EmailBody", "<p>Your certificate is attached.</p>");
                key.SetValue("EmailUsePlainText", plainText.ToString());
                key.SetValue("EmailUseHTML", (!plainText).ToString());
            }

            welvozoEmailer.SendEmail(attachment, "visitor@example.org");

            MimeMessage mail = Directory.GetFiles("/tmp/safesite-mail/new").Select(f => MimeMessage.Load(f)).Single(m => m.Subject == subject);
            Assert.Equal("visitor@example.org", mail.To.Mailboxes.Single().Address);
            Assert.Equal("<p>Your certificate is attached.</p>", plainText ? mail.TextBody : mail.HtmlBody);
            // The other body part must be absent.
            Assert.Null(plainText ? mail.HtmlBody : mail.TextBody);
            MimePart file = (MimePart)mail.Attachments.Single();
            Assert.Equal("cert.ssc", file.FileName);
            using (var content = new MemoryStream())
            {
                file.Content.DecodeTo(content);
                Assert.Equal(File.ReadAllBytes(attachment), content.ToArray());
            }
        }
    }
}
