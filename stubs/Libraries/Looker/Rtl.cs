// Stands in for the Looker SDK runtime (Looker.RTL, Looker.RTL.Session) that no registry serves: only the types and
// members that the Insights code names. The portal's Startup registers the settings/transport/session types but
// nothing calls them: the portal talks to Looker through LookerCommon.HttpsLookerClient.
using System.Collections.Generic;

namespace Looker.RTL
{
    /// <summary>JSON object with string keys, as the SDK's request models carry (e.g. embed user attributes)</summary>
    public class StringDictionary<T> : Dictionary<string, T>
    {
    }

    public static class StringExtensions
    {
        public static bool IsNullOrEmpty(this string value) => string.IsNullOrEmpty(value);
    }

    public interface ITransportSettings
    {
    }

    public interface IApiSettings : ITransportSettings
    {
    }

    public interface ITransport
    {
    }

    public class Transport : ITransport
    {
    }
}

namespace Looker.RTL.Session
{
    public interface IAuthSession
    {
    }

    public class AuthSession : IAuthSession
    {
    }
}
