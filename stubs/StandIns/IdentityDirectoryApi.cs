// Stand-in for the identity server's Directory API (resolve a user, group membership) that the permission service
// and the portal call through the UiPath.IdentityServer.Client replacement. Not part of the product.
// Users and their groups are seeded from "Identity:Users" in appsettings.json and kept in memory.
namespace StandIns
{
    public static class IdentityDirectoryApi
    {
        public class DirectoryUser
        {
            public Guid Id { get; set; }
            public Guid OrganizationId { get; set; }
            public string UserName { get; set; }
            public string DisplayName { get; set; }
            public string Email { get; set; }
            public List<Guid> Groups { get; set; } = new();
        }

        public record ResolveCommand(string EntityId, string EntityType);
        public record MembershipCommand(string UserId, List<string> GroupIds);

        /// <summary>The seeded users; the token part signs users in from this list too.</summary>
        public static List<DirectoryUser> Users { get; private set; } = new();

        public static void Map(WebApplication app)
        {
            Users = app.Configuration.GetSection("Identity:Users").Get<List<DirectoryUser>>() ?? new();
            var groupNames = app.Configuration.GetSection("Identity:Groups").GetChildren().ToDictionary(g => Guid.Parse(g.Key), g => g.Value);

            DirectoryUser Find(Guid organizationId, string userId) =>
                Users.FirstOrDefault(u => u.OrganizationId == organizationId && u.Id.ToString().Equals(userId, StringComparison.OrdinalIgnoreCase));

            app.MapPost("/api/Directory/{organizationId:guid}/Resolve", (Guid organizationId, ResolveCommand command) =>
            {
                var user = command.EntityType == "User" ? Find(organizationId, command.EntityId) : null;
                return user == null
                    ? Results.NotFound()
                    : Results.Ok(new { Identifier = user.Id.ToString(), Source = "local", user.DisplayName, user.Email });
            });

            app.MapPost("/api/Directory/{organizationId:guid}/GroupMembership", (Guid organizationId, MembershipCommand command) =>
            {
                var user = Find(organizationId, command.UserId);
                if (user == null)
                {
                    return Results.NotFound();
                }
                var groups = user.Groups
                    .Where(g => command.GroupIds.Any(id => Guid.TryParse(id, out var gid) && gid == g))
                    .Select(g => new { Identifier = g.ToString(), DisplayName = groupNames.GetValueOrDefault(g) });
                return Results.Ok(groups);
            });
        }
    }
}
