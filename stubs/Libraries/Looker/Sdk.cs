// Stands in for the Looker SDK (Looker.SDK.API40, Looker.SDK.Utils) that no registry serves: only the types and
// members that the Insights code names (models as Looker's JSON names them).
using Looker.RTL;

namespace Looker.SDK.API40
{
    public class Looker40SDK
    {
    }

    public class UserAttribute
    {
        public long? id { get; set; }
        public string name { get; set; }
    }

    public class Group
    {
        public long? id { get; set; }
    }

    public class UserAttributeGroupValue
    {
        public long? group_id { get; set; }
        public long? user_attribute_id { get; set; }
        public string value { get; set; }
    }
}

namespace Looker.SDK.Utils
{
    public class ClientSettings : IApiSettings
    {
    }
}
