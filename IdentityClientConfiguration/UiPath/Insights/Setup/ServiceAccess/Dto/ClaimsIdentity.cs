/*
 * Data shape for a claims identity, with its claims, actor, name and role claim types. Most
 * properties have private setters, so outside code can set only Actor, BootstrapContext and Label.
 */
using System.Collections.Generic;

namespace UiPath.Insights.Setup.ServiceAccess.Dto
{
    public class ClaimsIdentity
    {
        public string AuthenticationType { get; private set; }
        public bool? IsAuthenticated { get; private set; }
        public ClaimsIdentity Actor { get; set; }

        public object BootstrapContext { get; set; }
        public IList<Claim> Claims { get; private set; }
        public string Label { get; set; }
        public string Name { get; private set; }
        public string NameClaimType { get; private set; }
        public string RoleClaimType { get; private set; }
    }

}
