using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.IO.Compression;

namespace WELVOZO.Strings
{
    public static class Chewer
    {
        /// <summary>
        /// Length of the most recent Compress output, shared across all callers. precentageFull
        /// reports on whichever string was compressed last.
        /// </summary>
        static int LastAmountChewed;

        /// <summary>
        /// Compress a string with deflate and encode it as base 64,  main place where we compress our digital certificate.
        /// </summary>
        /// <param name="uncompressedString"></param>
        /// <returns></returns>
        public static string Compress(string uncompressedString)
        {
            byte[] compressedBytes;

            using (var uncompressedStream = new MemoryStream(Encoding.UTF8.GetBytes(uncompressedString)))
            {
                using (var compressedStream = new MemoryStream())
                {
                    // setting the leaveOpen parameter to true to ensure that compressedStream will not be closed when compressorStream is disposed
                    // this allows compressorStream to close and flush its buffers to compressedStream and guarantees that compressedStream.ToArray() can be called afterward
                    // although MSDN documentation states that ToArray() can be called on a closed MemoryStream, I don't want to rely on that very odd behavior should it ever change
                    using (var compressorStream = new DeflateStream(compressedStream, CompressionLevel.Optimal, true))
                    {
                        uncompressedStream.CopyTo(compressorStream);
                    }

                    // call compressedStream.ToArray() after the enclosing DeflateStream has closed and flushed its buffer to compressedStream
                    compressedBytes = compressedStream.ToArray();
                }
            }

            // This is raw deflate with no zlib or gzip header, then base64. Decompress expects
            // exactly this form.
            string retVal = Convert.ToBase64String(compressedBytes);
            LastAmountChewed = retVal.Length;
            return retVal;
        }

        /// <summary>
        /// Decompress the content of a base 64 string.
        /// </summary>
        /// <param name="compressedString"></param>
        /// <returns></returns>
        public static string Decompress(string compressedString)
        {
            byte[] decompressedBytes;
            // Invalid base64 throws FormatException and corrupt deflate data throws
            // InvalidDataException. The owner cert checks catch both.
            using (var compressedStream = new MemoryStream(Convert.FromBase64String(compressedString)))
            {
                using (var decompressorStream = new DeflateStream(compressedStream, CompressionMode.Decompress))
                {
                    using (var decompressedStream = new MemoryStream())
                    {
                        decompressorStream.CopyTo(decompressedStream);
                        decompressedBytes = decompressedStream.ToArray();
                    }
                }
            }

            return Encoding.UTF8.GetString(decompressedBytes);
        }

        /// <summary>
        /// Get the percent 0-100% of how full the buffer space is
        /// </summary>
        /// <param name="bellySize"></param>
        /// <returns></returns>
        public static int precentageFull(int bellySize)
        {
            // Truncates toward zero and can exceed 100. Example: 1475 characters with bellySize
            // 2950 gives 50.
            return (int)(LastAmountChewed/ (float)bellySize * 100);
        }
    }


}
