// Stand-in for the UiPath.Services.ClientAuthenticationModule package (not served by any registry): the S2S client
// credentials that UiPathHttpMessageHandler trades for a token. Written from its callers (007 Startup, 011 ClientHelper).
namespace UiPath.Services.ClientAuthenticationModule
{
    public class UiPathClientCredentials
    {
        public UiPathClientCredentials(string clientId, string clientSecret)
        {
            ClientId = clientId;
            ClientSecret = clientSecret;
        }

        public string ClientId { get; }

        public string ClientSecret { get; }
    }
}
