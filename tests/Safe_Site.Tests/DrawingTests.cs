/*
 * Checks the drawing helpers. A DigitalBoard's JSON must become a QR image in the requested
 * colours, with an optional centred icon. Payloads too large for a code must be refused unless
 * compression shrinks them. drawBarGraph must fill a picture box up to a percentage, read back
 * from the screen.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Newtonsoft.Json;
using WELVOZO.DataProcess;
using Xunit;

namespace Safe_Site.Tests
{
    public class DrawingTests
    {
        static string CertificateJson()
        {
            // One question and an empty SecondaryTag list give realistic certificate JSON.
            var board = new DigitalBoard
            {
                dName = "Main Office",
                TrackId = "TrackId",
                localData = new DigitalBoardLocalData { fgC = Color.Black, bgC = Color.White, SecondaryTag = new List<SecondaryTagSetup>() },
                pa = new List<PersonalAuditStruct>
                {
                    new PersonalAuditStruct
                    {
                        q = "Do you have a fever?",
                        r = new List<personalAuditResponseStruct>
                        {
                            new personalAuditResponseStruct { r = "Yes", pos = false },
                            new personalAuditResponseStruct { r = "No", pos = true }
                        }
                    }
                }
            };
            return JsonConvert.SerializeObject(board);
        }

        [Fact]
        public void CertificateQRCodeIsDrawnInItsColours()
        {
            string json = CertificateJson();
            var qr = (Bitmap)new QRTools().GenerateBinaryQR(json, true, 4, Color.Navy, Color.Yellow);
            Assert.Equal(Color.Yellow.ToArgb(), qr.GetPixel(0, 0).ToArgb());
            // Taking the 4 as pixels per module with a four-module light margin, (0,0) is margin
            // and (16,16) is the top-left corner of a finder pattern, which a QR code draws dark.
            Assert.Equal(Color.Navy.ToArgb(), qr.GetPixel(4 * 4, 4 * 4).ToArgb());

            var icon = new Bitmap(8, 8);
            using (Graphics g = Graphics.FromImage(icon))
                g.Clear(Color.Lime);
            var withIcon = (Bitmap)new QRTools().GenerateBinaryQR(json, false, 4, Color.Navy, Color.Yellow, icon);
            // The extra image argument is expected over the centre of the code, so the centre
            // pixel takes the icon's colour.
            Assert.Equal(Color.Lime.ToArgb(), withIcon.GetPixel(withIcon.Width / 2, withIcon.Height / 2).ToArgb());
        }

        [Fact]
        public void QRDataOverItsSizeGivesNullUnlessCompressedSmallEnough()
        {
            string big = new string('A', QRTools.qrDataSize);
            // Data exactly qrDataSize characters long is already refused uncompressed, while a run
            // of one letter compresses well under the limit.
            Assert.Null(new QRTools().GenerateBinaryQR(big, false, 1, Color.Black, Color.White));
            Assert.NotNull(new QRTools().GenerateBinaryQR(big, true, 1, Color.Black, Color.White));
        }

        [Fact]
        public void BarGraphIsFilledUpToThePercentage()
        {
            using (var form = new Form { StartPosition = FormStartPosition.Manual, Location = new Point(0, 0), ClientSize = new Size(220, 60) })
            {
                var box = new PictureBox { Location = new Point(10, 10), Size = new Size(200, 40) };
                form.Controls.Add(box);
                // The form is placed and painted first because the check below copies real screen
                // pixels, not the control's image.
                form.Show();
                Application.DoEvents();

                new WELVOZO.Utils.Utils().drawBarGraph(25, box, Color.Red, Color.Blue);

                using (var shot = new Bitmap(box.Width, box.Height))
                {
                    using (Graphics g = Graphics.FromImage(shot))
                        g.CopyFromScreen(box.PointToScreen(Point.Empty), Point.Empty, box.Size);
                    // 25% of 200 pixels is 50, so x = 40 lies in the red part and x = 60 and 190
                    // in the blue rest.
                    Assert.Equal(Color.Red.ToArgb(), shot.GetPixel(40, 20).ToArgb());
                    Assert.Equal(Color.Blue.ToArgb(), shot.GetPixel(60, 20).ToArgb());
                    Assert.Equal(Color.Blue.ToArgb(), shot.GetPixel(190, 20).ToArgb());
                }
            }
        }
    }
}
