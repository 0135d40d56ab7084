/*
 * Tests the string, serial and registry helpers: Compress round trips and feeds precentageFull,
 * created serials match the five-group pattern and pass the checker while altered ones fail, owner
 * certificates hold the compressed key and owner between marker lines and are refused under
 * another key, the certificate database joins entries without duplicates, and non-web or relative
 * links are refused. Parallel runs are off because these tests delete and rewrite the registry key
 * the services tests also use.
 */
using System;
using Microsoft.Win32;
using WELVOZO.SafeSite.Language;
using WELVOZO.SerialUtils;
using WELVOZO.Strings;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Safe_Site.Tests
{
    public class StringsAndSerialTests
    {
        readonly SerialTatics serials = new SerialTatics();
        readonly SafeSiteLanguage L = new SafeSiteLanguage();

        [Fact]
        public void CompressesToRawDeflateBase64AndTellsHowFull()
        {
            string text = "{\"dName\":\"Main Office\",\"pa\":[\"Do you have a fever?\"]}";
            string packed = Chewer.Compress(text);
            Assert.Equal(text, Chewer.Decompress(packed));
            // precentageFull should follow the string Compress just returned: a packed length of
            // 60 gives 60 * 100 / 200 = 30, by integer division.
            Assert.Equal(packed.Length * 100 / 200, Chewer.precentageFull(200));
            Assert.Equal(L.freeWareEra + L.freeWare, Chewer.Decompress(L.freeWareEraP0));
        }

        [Fact]
        public void CreatedSerialNumbersAreValid()
        {
            // Seeded Randoms make the 200 serials repeatable.
            for (int seed = 0; seed < 200; seed++)
            {
                string sn = serials.CreateSerialNumber(new Random(seed));
                Assert.Matches("^([0-9A-Z]{5}-){3}[0-9A-Z]{5}$", sn);
                Assert.True(serials.ProcessSerialNumber(sn), sn);
            }
        }

        [Fact]
        public void BrokenSerialNumbersAreRefused()
        {
            string sn = serials.CreateSerialNumber(new Random(7));
            char[] s = sn.ToCharArray();
            Assert.False(serials.ProcessSerialNumber(sn + "1"));
            // Index 4 is the last character of the first group, 12 the first of the third and 21
            // the fourth of the last; each single change must fail.
            Assert.False(serials.ProcessSerialNumber(Put(s, 4, 'A')));
            Assert.False(serials.ProcessSerialNumber(Put(s, 4, s[4] == '9' ? '8' : (char)(s[4] + 1))));
            Assert.False(serials.ProcessSerialNumber(Put(s, 21, s[21] == 'A' ? 'B' : (char)(s[21] - 1))));
            Assert.False(serials.ProcessSerialNumber(Put(s, 12, s[12] == 'A' ? 'B' : (char)(s[12] - 1))));
            // Eight zeroed characters across all groups must fail though the pattern still
            // matches.
            foreach (int i in new[] { 4, 6, 9, 10, 13, 15, 19, 22 })
                s[i] = '0';
            Assert.False(serials.ProcessSerialNumber(new string(s)));
        }

        static string Put(char[] s, int i, char c)
        {
            char[] copy = (char[])s.Clone();
            copy[i] = c;
            return new string(copy);
        }

        [Fact]
        public void OwnerCertificateIsCreatedCheckedAndRead()
        {
            string cert = serials.createOwnerID("OWNER1", "APPKEY");
            Assert.StartsWith("#BEGIN#\r\n", cert);
            Assert.EndsWith("\r\n#END#", cert);
            // The markers take 9 and 7 characters, so Substring(9, Length - 16) leaves the body,
            // which decompresses to app key then owner ID.
            string body = cert.Substring(9, cert.Length - 16);
            Assert.Equal("APPKEYOWNER1", Chewer.Decompress(body));
            Assert.True(serials.ProcessOwnerCert(cert, "APPKEY"));
            // readOwnerCert also accepts bare line feeds.
            Assert.Equal(body, serials.readOwnerCert(cert.Replace("\r\n", "\n"), "APPKEY"));
        }

        [Fact]
        public void WrongKeyOrBrokenOwnerCertificateIsRefused()
        {
            string cert = serials.createOwnerID("OWNER1", "APPKEY");
            string broken = cert.Replace("#BEGIN#\r\n", "#BEGIN#\r\n!");
            Assert.False(serials.ProcessOwnerCert(cert, "OTHERKEY"));
            Assert.Null(serials.readOwnerCert(cert, "OTHERKEY"));
            Assert.False(serials.ProcessOwnerCert(broken, "APPKEY"));
            Assert.Null(serials.readOwnerCert(broken, "APPKEY"));
        }

        [Fact]
        public void CertDatabaseJoinsEntriesOnceAndOnlyWhereTheKeyExists()
        {
            // With the key deleted, addToCertDatabase must not create it.
            Registry.CurrentUser.DeleteSubKeyTree(L.cPath, false);
            serials.addToCertDatabase("CERT-A");
            Assert.Null(Registry.CurrentUser.OpenSubKey(L.cPath));

            Registry.CurrentUser.CreateSubKey(L.cPath).Close();
            serials.addToCertDatabase("CERT-A");
            serials.addToCertDatabase("CERT-B");
            // A repeated CERT-A is kept once; entries are joined by the block character in order
            // of first addition.
            serials.addToCertDatabase("CERT-A");
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(L.cPath))
                Assert.Equal("CERT-A█CERT-B", key.GetValue("CIM"));
        }

        [Fact]
        public void OnlyAbsoluteWebLinksAreOpened()
        {
            Assert.True(L.IsValidUri("https://example.org/safesite"));
            // OpenUri gets only links it must refuse: another scheme, a relative path and plain
            // text.
            Assert.False(L.OpenUri("ftp://example.org/cert.ssc"));
            Assert.False(L.OpenUri("/relative/page"));
            Assert.False(L.OpenUri("not a link"));
        }
    }
}
