// Stand-in for the outside networking helpers the phone app used: SharpGIS.GZipWebClient (a WebClient that
// asks for gzip and decompresses it) and Silverlight's System.Net.HttpUtility (hands on to WebUtility).
using System;
using System.Net;

namespace SharpGIS
{
    public class GZipWebClient : WebClient
    {
        protected override WebRequest GetWebRequest(Uri address)
        {
            var request = base.GetWebRequest(address);
            if (request is HttpWebRequest http)
            {
                http.AutomaticDecompression = DecompressionMethods.GZip;
            }
            return request;
        }
    }
}

namespace System.Net
{
    public static class HttpUtility
    {
        public static string UrlEncode(string value) { return WebUtility.UrlEncode(value); }

        public static string UrlDecode(string value) { return WebUtility.UrlDecode(value); }

        public static string HtmlDecode(string value) { return WebUtility.HtmlDecode(value); }
    }
}
