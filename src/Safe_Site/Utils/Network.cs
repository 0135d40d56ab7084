/*
 * Talks to a web service by posting form-encoded fields to three endpoints appended to one base
 * address: one saves survey data for a certificate, one fetches it, and one registers certificate,
 * serial and owner details and returns a numeric site ID. Each method builds a POST, writes the
 * body, and reads the whole response as text. CloudService is the JSON shape of the registration
 * reply.
 */
using System;
using System.IO;
using System.Net;
using System.Windows.Forms;
using Newtonsoft.Json;

namespace WELVOZO.Net
{
    public class networkControl
    {
        /// <summary>
        /// Endpoint names are appended directly, so the base address must keep its trailing slash.
        /// </summary>
        public string serviceAddress = "https://ssws.example/ss.asmx/";

        /// <summary>
        /// Any failure while sending or reading is caught and reported in a message box, so the
        /// caller gets no signal of failure; the response text is read and then discarded.
        /// </summary>
        public void updateWELVOZOClientPushSurvey(string CertID, string CertData)
        {
            var webAddr = serviceAddress + "SavePTag";
            var httpWebRequest = (HttpWebRequest)WebRequest.Create(webAddr);
            string formData = "CertID=" + WebUtility.UrlEncode(CertID);
            formData = formData + "&json=" + WebUtility.UrlEncode(CertData);
            // WebUtility.UrlEncode percent-encodes non-ASCII characters, so the form string is
            // pure ASCII and this byte count matches the body exactly.
            byte[] bytes = System.Text.Encoding.ASCII.GetBytes(formData);
            httpWebRequest.Method = "POST";
            httpWebRequest.ContentType = "application/x-www-form-urlencoded";
            // ContentLength has to be set before GetRequestStream is called, since the request
            // headers are fixed once the stream is opened.
            httpWebRequest.ContentLength = bytes.Length;
            try
            {
                using (var stream = httpWebRequest.GetRequestStream())
                {
                    stream.Write(bytes, 0, bytes.Length);
                }
                var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                var result = new StreamReader(httpResponse.GetResponseStream()).ReadToEnd();
                httpResponse.Close();
            }
            catch
            {
                MessageBox.Show("Error pushing survey.  Please try again later.");
            }
        }

        /// <summary>
        /// Unlike the push method this has no try block, so network and HTTP errors reach the
        /// caller as exceptions; the raw response body is returned unparsed.
        /// </summary>
        public string updateWELVOZOClientPullSurvey(string CertID)
        {
            var webAddr = serviceAddress + "GetPTag";
            var httpWebRequest = (HttpWebRequest)WebRequest.Create(webAddr);
            string formData = "CertID=" + WebUtility.UrlEncode(CertID);
            byte[] bytes = System.Text.Encoding.ASCII.GetBytes(formData);
            httpWebRequest.Method = "POST";
            httpWebRequest.ContentType = "application/x-www-form-urlencoded";
            httpWebRequest.ContentLength = bytes.Length;
            using (var stream = httpWebRequest.GetRequestStream())
            {
                stream.Write(bytes, 0, bytes.Length);
            }
            var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse();
            var result = new StreamReader(httpResponse.GetResponseStream()).ReadToEnd();
            httpResponse.Close();
            return result;
        }



        /// <summary>
        /// Creating the request and calling GetResponse sit outside the try block, so connection
        /// failures propagate; only reading or parsing errors show the message and give 0.
        /// </summary>
        public int getSafeSiteID(string CertID, string serial, string ownerID)
        {
            var webAddr = serviceAddress + "SaveCertInfo";
            var httpWebRequest = (HttpWebRequest)WebRequest.Create(webAddr);
            string formData = "CertID=" + WebUtility.UrlEncode(CertID);
            formData = formData + "&serial=" + WebUtility.UrlEncode(serial);
            formData = formData + "&owner=" + WebUtility.UrlEncode(ownerID);
            byte[] bytes = System.Text.Encoding.ASCII.GetBytes(formData);
            httpWebRequest.Method = "POST";
            httpWebRequest.ContentType = "application/x-www-form-urlencoded";
            httpWebRequest.ContentLength = bytes.Length;
            using (var stream = httpWebRequest.GetRequestStream())
            {
                stream.Write(bytes, 0, bytes.Length);
            }
            var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse();
            try
            {
                var result = new StreamReader(httpResponse.GetResponseStream()).ReadToEnd();
                httpResponse.Close();
                CloudService service = JsonConvert.DeserializeObject<CloudService>(result);
                int v = 0;
                // A siteid that is missing or not numeric leaves v at 0; for a reply like
                // {"siteid":"42"} the method returns 42, and a reply of null makes service null,
                // which throws and is caught as 0.
                Int32.TryParse(service.siteid, out v);
                return v;
            }
            catch
            {
                MessageBox.Show("Error retrieving SiteID.  Please try again later.");
                return 0;
            }

        }          
    }


    /// <summary>
    /// Json.NET fills these fields by matching JSON property names, ignoring case; siteid is kept
    /// as a string and parsed by the caller.
    /// </summary>
    [Serializable]
    public class CloudService
    {
        public string data;
        public string siteid; 
        public string expiry;
    }

}
