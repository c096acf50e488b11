/*
 * A bulk check for one user. The controller decides each ActionResource in Actions separately and
 * returns the results in list order.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace PermissionService.Dto
{
    public class BulkAuthorizationRequest
    {
        [JsonProperty("userId")]
        public Guid UserId { get; set; }

        [JsonProperty("actions")]
        public IList<ActionResource> Actions { get; set; }
    }
}
