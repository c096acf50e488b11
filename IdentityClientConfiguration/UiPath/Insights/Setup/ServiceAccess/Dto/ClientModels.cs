/*
 * Plain data shapes for an identity client, an id and a display name, and a claim as a type and
 * value pair.
 */
namespace UiPath.Insights.Setup.ServiceAccess.Dto
{
    public class Client
    {
        public string ClientId { get; set; }
        public string ClientName { get; set; }
    }

    public class Claim
    {
        public string Type { get; set; }
        public string Value { get; set; }
    }
}
