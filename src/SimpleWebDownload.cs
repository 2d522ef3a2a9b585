/*
 * Performs a synchronous HTTP GET of the URL and returns the whole response body as a string;
 * request or HTTP errors surface as exceptions from GetResponse.
 */
using System.Net;

namespace Logic
{
    public static class SimpleWebDownload
    {
        public static string getHtml(string url)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            System.IO.StreamReader reader = new System.IO.StreamReader(response.GetResponseStream());

            return reader.ReadToEnd();
        }
    }
}
