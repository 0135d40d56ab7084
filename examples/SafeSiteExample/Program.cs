/*
 * Builds a site certificate end to end from three command-line arguments: owner ID, site name and
 * recipient. It writes the e-mail settings into the current user's registry key, then makes and
 * checks a serial number and an owner certificate. A DigitalBoard is serialised to JSON and drawn
 * as a QR image saved to a PNG. The board's TrackId is the certificate ID for the site-ID request
 * and the survey push and pull, the PNG is mailed using the registry settings written first, and a
 * window shows the code with a bar for how full the QR payload is.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using Newtonsoft.Json;
using WELVOZO.DataProcess;
using WELVOZO.Email;
using WELVOZO.Net;
using WELVOZO.SafeSite.Language;
using WELVOZO.SerialUtils;
using WELVOZO.Strings;

namespace SafeSiteExample
{
    // Usage: SafeSiteExample.exe OWNERID "Site name" to@address, with the stand-ins of stubs/start running
    static class Program
    {
        /// <summary>
        /// Windows Forms needs a single-threaded apartment for the window opened at the end.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // The three positional arguments are read without a check, so with fewer than three
            // the program throws before anything is written.
            string ownerID = args[0], siteName = args[1], emailTo = args[2];
            const string appKey = "SAFESITE-EXAMPLE";
            var L = new SafeSiteLanguage();
            var serials = new SerialTatics();

            // As an installer would: the settings key, with the e-mail settings of the SMTP stand-in
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(L.cPath))
            {
                key.SetValue("EmailServer", "127.0.0.1");
                key.SetValue("EmailPort", "2525");
                key.SetValue("EmailSSL", "False");
                key.SetValue("EmailUseAuth", "True");
                key.SetValue("EmailUsername", "safesite");
                // The password is stored in the form Chewer.Compress gives, not as typed.
                key.SetValue("Password", Chewer.Compress("welvozo"));
                key.SetValue("EmailFrom", "safesite@example.org");
                key.SetValue("EmailSubject", L.defaultCertName);
                key.SetValue("EmailBody", "<p>Your " + L.defaultCertName + " for " + siteName + " is attached.</p>");
                key.SetValue("EmailUsePlainText", "False");
                // The plain-text and HTML flags are written as opposites; the e-mail test expects
                // the body in only the chosen part.
                key.SetValue("EmailUseHTML", "True");
            }
            Console.WriteLine("Settings written to HKCU\\" + L.cPath);

            // An unseeded Random gives a different serial on each run; the serial tests show
            // created serials pass ProcessSerialNumber.
            string serial = serials.CreateSerialNumber(new Random());
            Console.WriteLine("Serial number: " + serial + ", valid: " + serials.ProcessSerialNumber(serial));

            string ownerCert = serials.createOwnerID(ownerID, appKey);
            Console.WriteLine("Owner certificate:\n" + ownerCert);
            Console.WriteLine("Owner certificate valid: " + serials.ProcessOwnerCert(ownerCert, appKey));
            // readOwnerCert returns the body between the marker lines, and addToCertDatabase
            // appends it to the CIM value only because the settings key already exists from above;
            // without the key it stores nothing.
            serials.addToCertDatabase(serials.readOwnerCert(ownerCert, appKey));
            Console.WriteLine("Certificate database: " + Registry.CurrentUser.OpenSubKey(L.cPath).GetValue("CIM"));

            // TrackId, a fresh GUID, is the certificate ID the service calls below key on, so each
            // run registers a new site.
            var board = new DigitalBoard
            {
                TrackId = Guid.NewGuid().ToString(),
                CorpID = ownerID,
                dName = siteName,
                localData = new DigitalBoardLocalData { fgC = Color.Black, bgC = Color.White },
                pa = new List<PersonalAuditStruct>
                {
                    new PersonalAuditStruct
                    {
                        q = "Do you have a fever or a cough?",
                        r = new List<personalAuditResponseStruct>
                        {
                            new personalAuditResponseStruct { r = "No", pos = true },
                            new personalAuditResponseStruct { r = "Yes", pos = false }
                        },
                        rq = true
                    }
                }
            };
            string certData = JsonConvert.SerializeObject(board);
            Image qr = new QRTools().GenerateBinaryQR(certData, true, 4, board.localData.fgC, board.localData.bgC);
            // Read before the Compress call on the survey below, since the strings test expects
            // precentageFull to follow the most recent Compress output.
            int full = Chewer.precentageFull(QRTools.qrDataSize);
            string png = Path.GetFullPath("SafeSiteCertificate.png");
            qr.Save(png, ImageFormat.Png);
            Console.WriteLine("QR code of " + certData.Length + " characters saved to " + png + ", " + full + "% full");

            var net = new networkControl { serviceAddress = "http://127.0.0.1:8085/ss.asmx/" };
            // getSafeSiteID gives the same positive ID on repeated calls with one TrackId, as the
            // services test checks.
            board.siteID = net.getSafeSiteID(board.TrackId, serial, ownerID);
            Console.WriteLine("Site ID: " + board.siteID);
            // The survey is compressed before the push, and the check below compares the pulled
            // string with this compressed form, not with the JSON.
            string survey = Chewer.Compress(JsonConvert.SerializeObject(board.pa));
            net.updateWELVOZOClientPushSurvey(board.TrackId, survey);
            Console.WriteLine("Survey pushed; pulled back unchanged: " + (net.updateWELVOZOClientPullSurvey(board.TrackId) == survey));

            // SendEmail attaches the PNG at this path and takes server, sender, subject and body
            // from the registry values written at the start.
            welvozoEmailer.SendEmail(png, emailTo);
            Console.WriteLine("QR code e-mailed to " + emailTo);

            // One window: the QR code, and the fullness bar below it
            var qrBox = new PictureBox { Image = qr, Location = new Point(10, 10), Size = qr.Size };
            // The bar sits 10 pixels under the code at the same width; for a 200-pixel code the
            // client area comes to 220 wide.
            var bar = new PictureBox { Location = new Point(10, qrBox.Bottom + 10), Size = new Size(qr.Width, 20) };
            var form = new Form { Text = L.defaultCertName + " - " + siteName, ClientSize = new Size(qr.Width + 20, bar.Bottom + 10) };
            form.Shown += (s, e) =>
            {
                // Pending messages are processed so the box is on screen before the bar is drawn,
                // the same order the bar-graph test uses.
                Application.DoEvents();
                new WELVOZO.Utils.Utils().drawBarGraph(full, bar, Color.SeaGreen, Color.LightGray);
            };
            form.Controls.Add(qrBox);
            form.Controls.Add(bar);
            Console.WriteLine("Showing the window; close it to end");
            Application.Run(form);
        }
    }
}
