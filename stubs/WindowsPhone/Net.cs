// Stand-in for the networking the phone app used: the phone's NetworkInterface (hands on to .NET's), and the
// outside helpers SharpGIS.GZipWebClient (a WebClient that asks for gzip and decompresses it) and
// Silverlight's System.Net.HttpUtility (hands on to WebUtility).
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

namespace Microsoft.Phone.Net.NetworkInformation
{
    /// <summary>The phone's network state: hands on to .NET's.</summary>
    public static class NetworkInterface
    {
        public static bool GetIsNetworkAvailable()
        {
            return System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable();
        }
    }
}
