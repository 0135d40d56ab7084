using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using WELVOZO.Strings;
using QRCoder;

namespace WELVOZO.DataProcess
{
    public class QRTools
    {
        /// <summary>
        /// Limit in characters on the payload after optional compression. At this length or more,
        /// GenerateBinaryQR returns null.
        /// </summary>
        public const Int32 qrDataSize = 2950;

        /// <summary>
        /// Generate a QRCode from the data, optionally compressed, QRSize is the number of pixels per module
        /// in the event the data is too large, return NULL
        /// </summary>
        /// <param name="qrData"></param>
        /// <param name="useCompression"></param>
        /// <param name="QRSize"></param>
        /// <param name="fgC"></param>
        /// <param name="bgC"></param>
        /// <param name="icon"></param>
        /// <returns></returns>
        public Image GenerateBinaryQR(string qrData, bool useCompression, int QRSize, Color fgC, Color bgC, Bitmap icon = null)
        {
            QRCodeGenerator qrGenerator = new QRCodeGenerator();
            string oCert = "";
            if (useCompression == true)
            {
                oCert = WELVOZO.Strings.Chewer.Compress(qrData);
            }
            else
            {
                oCert = qrData;
            }

            if (oCert.Length < qrDataSize)
            {
                // Level L gives the most data capacity with the least error correction.
                QRCodeData qrCodeData = qrGenerator.CreateQrCode(oCert, QRCodeGenerator.ECCLevel.L);
                QRCode qrCode = new QRCode(qrCodeData);
                Bitmap qrCodeImage = null;
                if (icon != null)
                {
                    // The icon covers 15 percent of the image with a 6-pixel border, and true
                    // draws the quiet zone.
                    qrCodeImage = qrCode.GetGraphic(QRSize,fgC,bgC, icon, 15, 6, true);
                }
                else
                {
                    qrCodeImage = qrCode.GetGraphic(QRSize,fgC,bgC, true);
                }
                return qrCodeImage;
            }
            else
            {
                return null;
            }
        }
    }
}
