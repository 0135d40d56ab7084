using System;
using System.Linq;
using System.Text;
using WELVOZO.Strings;
using Microsoft.Win32;
using WELVOZO.SafeSite.Language;


namespace WELVOZO.SerialUtils
{
    /// <summary>
    /// Creates and validates serial numbers and owner certificates
    /// </summary>
    public class SerialTatics
    {
        //Each SN is four groups of five characters separated by dashes, where each character is a digit or a capital letter
        public bool ProcessSerialNumber(string sn)
        {
            //Verify we have a valid string length
            if (sn.Length != 23)
                return false;

            //The digits at these positions must add up to a multiple of 7
            int[] checkDigitPositions = { 4, 6, 9, 10, 13, 15, 19,22 };
            // Length 23 is four groups of five plus dashes at indexes 5, 11 and 17, so none of the
            // check positions below is a dash. A null sn throws on the length check.
            char[] s = sn.ToCharArray();
            byte[] bs = Encoding.ASCII.GetBytes(sn);
            float total = 0;
            int zc = 0;
            foreach(int i in checkDigitPositions)
            {
                float v = -1;
                // Any check position that is not a single digit fails the whole serial.
                if (!Single.TryParse(s[i].ToString(),out v))
                    return false;

                if (v == 0)
                    zc++;

                // All eight zeros would sum to 0, a multiple of 7, so that case is rejected
                // explicitly. Example: 3,4,1,6,7,0,2,5 sums to 28, which passes.
                if (zc == 8)
                    return false;

                total += v;
            }

            total = total % 7;

            if (total != 0)
                return false;

            int[] checkLetterPositions = { 1, 21, 7, 12 };
            // Each check letter must mirror its partner across the alphabet, as code 155 minus its
            // own. So 'A' pairs with 'Z', and 'C' (67) pairs with 'X' (88). The pairs are indexes
            // 1 and 21, and 7 and 12.
            if ((25 - (bs[checkLetterPositions[0]]-65)+65) == s[checkLetterPositions[1]] && (25 - (bs[checkLetterPositions[2]] - 65)+65) == s[checkLetterPositions[3]])
                return true;
            else
                return false;

        }

        /// <summary>
        /// Check that the owner certificate contains the key
        /// </summary>
        /// <param name="cert"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool ProcessOwnerCert(string cert,string key)
        {
            try
            {
                // Strips the markers and line breaks that createOwnerID wraps around the payload.
                // Any decode failure returns false.
                cert = cert.Replace("#BEGIN#", "");
                cert = cert.Replace("#END#", "");
                cert = cert.Replace("\r\n", "");
                cert = cert.Replace("\n", "");

                string test = Chewer.Decompress(cert);
                // The key only has to appear somewhere in the decompressed text. createOwnerID
                // places appKey at its start.
                if (test.Contains(key))
                    return true;
            }
            catch
            {
                return false;
            }
            return false;
        }

        /// <summary>
        /// Read the Owner cert and validate the key
        /// </summary>
        /// <param name="cert"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public string readOwnerCert(string cert, string key)
        {
            try
            {
                cert = cert.Replace("#BEGIN#", "");
                cert = cert.Replace("#END#", "");
                cert = cert.Replace("\r\n", "");
                cert = cert.Replace("\n", "");

                string test = Chewer.Decompress(cert);
                // Returns the stripped base64 payload, not the decompressed text.
                if (test.Contains(key))
                    return cert;
            }
            catch
            {
                return null;
            }
            return null;
        }

        /// <summary>
        /// Create a random Serial Number of 23 length
        /// </summary>
        /// <param name="r"></param>
        /// <returns></returns>
        public string CreateSerialNumber(Random r)
        {
            int[] checkDigitPositions = { 4, 6, 9, 10, 13, 15, 19, 22 };
            int[] checkLetterPositions = { 1, 21, 7, 12 };
            string v = "xxxxx-xxxxx-xxxxx-xxxxx";
            char[] s = v.ToCharArray();
            // z counts characters in the current group. When it reaches 6 the position gets a
            // dash, giving dashes at 5, 11 and 17.
            int z = 1;
            //Fill our buffer with random digits and letters, with a dash after every five characters
            for(int i = 0; i < 23; i++)
            {
                // All three values are drawn for every position, dashes included, so a seeded
                // Random reproduces a serial only with this exact call order.
                int d = r.Next(48,57);
                int C = r.Next(65, 90);
                // Coin values 6 to 9 pick a digit, and 0 to 5 pick a letter.
                int coin = r.Next(0, 10);
                if (z == 6)
                {
                    s[i] = '-';
                    z = 1;
                }
                else
                {
                    //Randomly pick either a letter or a number
                    if (coin > 5)
                        s[i] = Convert.ToChar(d);
                    else
                        s[i] = Convert.ToChar(C);

                    z++;
                }
            }

            //Each pair of check digits adds up to 7 or 14, so the total is a multiple of 7
            bool sk = false;
            // Positions are taken in pairs (4,6), (9,10), (13,15) and (19,22). sk skips the second
            // of each pair, and the even count keeps i + 1 in range.
            for (int i = 0; i < checkDigitPositions.Length; i++)
            {
                if (sk == true)
                {
                    sk = false;
                    continue;
                }
                int forx = r.Next(0, 9);

                // forx is 0 to 8, and forn makes the pair sum 7, or 14 when forx is 8 (8 + 6).
                // Example: forx 3 gives forn 4. Every pair sums to at least 7, so the all-zero
                // rejection never triggers.
                int forn = (forx > 7) ? 14 - forx : 7 - forx;
                s[checkDigitPositions[i]] = Convert.ToChar(forx.ToString());
                s[checkDigitPositions[i + 1]] = Convert.ToChar(forn.ToString());
                sk = true;
            }

            sk = false;
            //Let's do the check letters values
            for (int i=0;i<checkLetterPositions.Length;i++)
            {
                if (sk == true)
                {
                    sk = false;
                    continue;
                }
                int fora = r.Next(65, 90);
                // Mirror letter as ProcessSerialNumber checks it: 155 minus fora, so 'B' (66)
                // gives 'Y' (89). The pairs (1,21) and (7,12) overlap no check digit or dash.
                int forv = 25 - (fora - 65) +65;
                s[checkLetterPositions[i]] = Convert.ToChar(fora);
                s[checkLetterPositions[i+1]] = Convert.ToChar(forv);

                sk = true;
            }
            v = new string(s);
            return v;
        }

        public string createOwnerID(string ownerID,string appKey)
        {
            // appKey is prefixed so ProcessOwnerCert and readOwnerCert find it when called with
            // the same key.
            ownerID = Chewer.Compress(appKey + ownerID);
            // Both readers remove these markers and CRLFs again before decoding.
            ownerID = "#BEGIN#\r\n" + ownerID + "\r\n#END#";
            return ownerID;
        }

        public void addToCertDatabase(string cert)
        {
            SafeSiteLanguage L = new SafeSiteLanguage();
            // OpenSubKey without a writable flag opens read-only, hence the separate CreateSubKey
            // below for writing. Nothing is stored when the key does not exist yet.
            RegistryKey licKey = Registry.CurrentUser.OpenSubKey(L.cPath);           
            if (licKey != null)
            {
                
                object RegValue;
                string clist = "";

                try
                {
                    // CIM holds every cert in one string separated by '█'. A cert already
                    // contained as a substring is not added again.
                    RegValue = licKey.GetValue("CIM");
                    clist = RegValue.ToString();

                    if (clist == null)
                        clist = cert;
                    else if (clist.Contains(cert) == false)
                    {
                        if (clist.Length > 0)
                            clist += "█";
                        clist += cert;
                    }

                    licKey.Close();
                    RegistryKey registryKey = Registry.CurrentUser.CreateSubKey(L.cPath);
                    registryKey.SetValue("CIM", clist);
                    registryKey.Close();

                }
                catch(Exception ex)
                {
                    Console.WriteLine(ex);
                    // Any exception above, including a missing CIM value making ToString throw,
                    // ends here and stores this cert as the whole value.
                    RegistryKey registryKey = Registry.CurrentUser.CreateSubKey(L.cPath);
                    registryKey.SetValue("CIM", cert);
                    registryKey.Close();
                }
                
               
            }  
        }    

    }
}
