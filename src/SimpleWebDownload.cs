using System.Net;

namespace Logic
{
    public static class SimpleWebDownload
    {
        public static string getHtml(string url)
        {
            string returnValue = string.Empty;

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            System.IO.StreamReader reader = new System.IO.StreamReader(response.GetResponseStream());

            returnValue = reader.ReadToEnd();

            return returnValue;
        }
    }
}
