// Stand-in for the identity server's client registration API (api/ApiResource, api/Client) that the 010 tool calls.
// Not part of the product.
using System.Collections.Concurrent;
using System.Text.Json.Nodes;

namespace StandIns
{
    public static class IdentityClientsApi
    {
        public static void Map(WebApplication app)
        {
            // Only the installation token ("Identity:InstallationToken") is let in, as Bearer.
            var token = app.Configuration["Identity:InstallationToken"];
            MapRegistry(app, "api/ApiResource", "Name", token);
            MapRegistry(app, "api/Client", "ClientId", token);
        }

        /// <summary>Get, create, update and delete of registered items, kept in memory by their key.</summary>
        private static void MapRegistry(WebApplication app, string route, string key, string token)
        {
            var items = new ConcurrentDictionary<string, JsonObject>(StringComparer.OrdinalIgnoreCase);
            var api = app.MapGroup(route).AddEndpointFilter(async (context, next) =>
                context.HttpContext.Request.Headers.Authorization == $"Bearer {token}" ? await next(context) : Results.Unauthorized());
            api.MapGet("{id}", (string id) => items.TryGetValue(id, out var item) ? Results.Ok(item) : Results.NotFound());
            api.MapPost("", (JsonObject item) =>
                item[key]?.GetValue<string>() is not { Length: > 0 } id ? Results.BadRequest()
                : items.TryAdd(id, item) ? Results.Created($"/{route}/{id}", item) : Results.Conflict());
            api.MapPut("{id}", (string id, JsonObject item) =>
            {
                if (!items.ContainsKey(id)) return Results.NotFound();
                item[key] = id;
                return Results.Ok(items[id] = item);
            });
            api.MapDelete("{id}", (string id) => items.TryRemove(id, out _) ? Results.NoContent() : Results.NotFound());
        }
    }
}
