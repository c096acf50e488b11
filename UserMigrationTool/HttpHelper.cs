/*
 * Adds TLS 1.1 and 1.2 to the process-wide ServicePointManager protocols, keeping those already
 * enabled, then invokes the factory.
 */
using System;
using System.Net;
using System.Net.Http;

namespace UserMigrationTool
{
    public static class HttpHelper
    {
        public static HttpClient GetHttpClient(Func<HttpClient> func)
        {
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
            return func.Invoke();
        }
    }
}
