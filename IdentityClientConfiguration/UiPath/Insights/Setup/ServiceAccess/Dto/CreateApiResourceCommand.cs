/*
 * Request body sent to create an API resource with a name, display name and user claims.
 */
using System.Collections.Generic;

namespace UiPath.Insights.Setup.ServiceAccess.Dto
{
    public class CreateApiResourceCommand
    {
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public List<string> UserClaims { get; set; }
    }
}
