// Replacement for the Directory models of UiPath.IdentityServer.Client (served by no registry). Not part of the product.
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace UiPath.IdentityServer.Client.Models
{
    /// <summary>
    /// Directory request and response models; JsonStringEnumConverter makes System.Text.Json write
    /// DirectoryEntityType as its name.
    /// </summary>
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum DirectoryEntityType
    {
        User
    }

    public class ResolveCommand
    {
        public string EntityId { get; set; }
        public DirectoryEntityType EntityType { get; set; }
    }

    public class DirectoryEntity
    {
        public string Identifier { get; set; }
        public string Source { get; set; }
        public string DisplayName { get; set; }
        public string Email { get; set; }
    }

    public class MembershipCommand
    {
        public string UserId { get; set; }
        public IList<string> GroupIds { get; set; }
    }

    public class DirectoryGroup
    {
        public string Identifier { get; set; }
        public string DisplayName { get; set; }
    }
}
