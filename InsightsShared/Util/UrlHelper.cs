using Microsoft.ApplicationInsights.DataContracts;

namespace Util 
{
    public static class UrlHelper
    {
        public static string SetProtocol(string url, bool defaultSecure = true)
        {
            // A null url throws NullReferenceException here.
            if (!url.StartsWith("https://") && !url.StartsWith("http://"))
            {
                if (defaultSecure) return "https://" + url;
                return "http://" + url;
            }
            return url;
        }
    }
}
