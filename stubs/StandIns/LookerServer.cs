// Stand-in for the Looker host (API 4.0, signed embed login, PDF rendering, and the internal mail-settings API of its
// admin pages) that the portal, the permission service and provisioning call. Not part of the
// product. Folders, LookML dashboards, user attributes and the credentials are seeded from "Looker" in
// appsettings.json; dashboards, folders, users, groups, attribute values and render tasks are kept in memory.
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace StandIns
{
    public static class LookerServer
    {
        public class Folder
        {
            public string Id { get; set; }
            public string Name { get; set; }
            public string ParentId { get; set; }
        }

        public class Dashboard
        {
            public string Id { get; set; }
            public string Title { get; set; }
            public string FolderId { get; set; }
            public string UserId { get; set; }
            public bool Deleted { get; set; }
            /// <summary>LookML dashboards: explores of the tiles (seeded); user dashboards copy them</summary>
            public List<string> Explores { get; set; } = new();
        }

        public class User
        {
            public string Id { get; set; }
            public string FirstName { get; set; }
            public string LastName { get; set; }
            public string Email { get; set; }
            public string TimeZone { get; set; }
            public bool IsDisabled { get; set; }
            public string PersonalFolderId { get; set; }
            public string EmbedGroupFolderId { get; set; }
            public string ExternalUserId { get; set; }
            public List<string> Permissions { get; set; } = new();
            public Dictionary<string, string> Attributes { get; set; } = new();
        }

        public class Group
        {
            public long Id { get; set; }
            public string Name { get; set; }
            public string ExternalGroupId { get; set; }
        }

        public class UserAttribute
        {
            public long Id { get; set; }
            public string Name { get; set; }
        }

        private class RenderTask
        {
            public string Id;
            public string DashboardId;
            public string Status;
            public byte[] Result;
        }

        public static void Map(WebApplication app) => new Host().Map(app);

        /// <summary>One Looker host: its state lives as long as its app</summary>
        private class Host
        {
            private const string ApiUserId = "1";
            private const string EmbedGroupsFolder = "Embed Groups";
            private const string EmbedUsersFolder = "Embed Users";
            private const string BrowserCookie = "looker.browser";

            private static readonly JsonSerializerOptions json = new() { PropertyNamingPolicy = JsonNamingPolicy.SnakeCaseLower };
            private readonly object gate = new();
            private int nextId = 100;

            private List<Folder> folders;
            private List<Dashboard> dashboards;
            private List<User> users;
            private List<Group> groups;
            private List<UserAttribute> userAttributes;
            private Dictionary<(long Group, long Attribute), string> groupValues;
            private Dictionary<string, (string UserId, DateTime Expires)> tokens;
            private Dictionary<string, JsonObject> embedLogins;
            private Dictionary<string, RenderTask> renderTasks;
            private HashSet<string> browserSessions;
            private JsonObject mailSettings;

            public void Map(WebApplication app)
            {
                var config = app.Configuration.GetSection("Looker");
                lock (gate)
                {
                    folders = config.GetSection("Folders").Get<List<Folder>>() ?? new();
                    dashboards = config.GetSection("LookmlDashboards").Get<List<Dashboard>>() ?? new();
                    dashboards.ForEach(d => d.FolderId = "lookml");
                    userAttributes = (config.GetSection("UserAttributes").Get<List<string>>() ?? new())
                        .Select((name, i) => new UserAttribute { Id = i + 1, Name = name }).ToList();
                    users = new() { new User { Id = ApiUserId, FirstName = "API", LastName = "User", Email = config["AdminEmail"] } };
                    groups = new();
                    groupValues = new();
                    tokens = new();
                    embedLogins = new();
                    renderTasks = new();
                    browserSessions = new();
                    mailSettings = new JsonObject { ["id"] = "1", ["use_default_mail"] = true, ["ssl_versions"] = new JsonArray("TLSv1_2") };
                }

                // Bearer sessions of the API: every route but the login needs one
                app.Use(async (context, next) =>
                {
                    var path = context.Request.Path.Value ?? "";
                    if (path.StartsWith("/api/4.0/") && path != "/api/4.0/login")
                    {
                        var header = context.Request.Headers.Authorization.ToString();
                        var token = header.StartsWith("Bearer ") ? header[7..] : "";
                        string userId;
                        lock (gate)
                        {
                            userId = tokens.TryGetValue(token, out var session) && session.Expires > DateTime.UtcNow ? session.UserId : null;
                        }
                        if (userId == null)
                        {
                            await Error(StatusCodes.Status401Unauthorized, "Requires authentication.").ExecuteAsync(context);
                            return;
                        }
                        context.Items["LookerUserId"] = userId;
                    }
                    await next();
                });

                var api = app.MapGroup("/api/4.0");

                api.MapPost("/login", async (HttpRequest request) =>
                {
                    var form = request.HasFormContentType ? await request.ReadFormAsync() : null;
                    var clientId = form?["client_id"].ToString() ?? request.Query["client_id"];
                    var clientSecret = form?["client_secret"].ToString() ?? request.Query["client_secret"];
                    if (clientId != config["ClientId"] || clientSecret != config["ClientSecret"])
                    {
                        return Error(StatusCodes.Status404NotFound, "Not found");
                    }
                    return Json(IssueToken(ApiUserId));
                });

                api.MapPost("/login/{userId}", (HttpContext context, string userId) => AsAdmin(context, () =>
                {
                    var user = users.FirstOrDefault(u => u.Id == userId);
                    if (user == null) return Error(StatusCodes.Status404NotFound, "Not found");
                    if (user.IsDisabled) return Error(StatusCodes.Status403Forbidden, "User is disabled");
                    return Json(IssueToken(userId));
                }));

                api.MapGet("/user", (HttpContext context) => Locked(() => Json(UserJson(users.First(u => u.Id == (string)context.Items["LookerUserId"])))));

                // Signed embed login: the URL carries a one-time nonce for the stored parameters
                api.MapPost("/embed/sso_url", async (HttpContext context) =>
                {
                    var body = await Body(context.Request);
                    return AsAdmin(context, () =>
                    {
                        if (body?["target_url"] == null || string.IsNullOrEmpty((string)body["external_user_id"]))
                        {
                            return Error(StatusCodes.Status422UnprocessableEntity, "Validation Failed");
                        }
                        // The stored nonce stays valid until it is used, with no time limit. A
                        // Looker signed embed URL also expires a few minutes after it is created.
                        var nonce = Guid.NewGuid().ToString("N");
                        embedLogins[nonce] = body;
                        var target = new Uri((string)body["target_url"]).PathAndQuery;
                        var url = $"{context.Request.Scheme}://{context.Request.Host}/login/embed/{Uri.EscapeDataString(target)}?nonce={nonce}";
                        return Json(new JsonObject { ["url"] = url });
                    });
                });

                app.MapGet("/login/embed/{target}", (string target, string nonce = null) => Locked(() =>
                {
                    if (nonce == null || !embedLogins.Remove(nonce, out var embed))
                    {
                        return Error(StatusCodes.Status403Forbidden, "Invalid or used embed URL");
                    }
                    var user = LoginEmbedUser(embed);
                    if (user.IsDisabled)
                    {
                        return Error(StatusCodes.Status403Forbidden, "User is disabled");
                    }
                    // The answer is a placeholder page naming the target, where Looker would serve
                    // the embedded content itself.
                    return Results.Content($"<html><body>Looker embed {target}</body></html>", "text/html");
                }));

                api.MapGet("/users/credential/embed/{externalUserId}", (HttpContext context, string externalUserId) => AsAdmin(context, () =>
                {
                    var user = users.FirstOrDefault(u => u.ExternalUserId == externalUserId);
                    return user == null ? Error(StatusCodes.Status404NotFound, "Not found") : Json(UserJson(user));
                }));

                api.MapGet("/users", (HttpContext context, string ids = null) => AsAdmin(context, () =>
                {
                    var wanted = (ids ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries);
                    return Json(new JsonArray(users.Where(u => ids == null || wanted.Contains(u.Id)).Select(u => (JsonNode)UserJson(u)).ToArray()));
                }));

                api.MapPatch("/users/{id}", async (HttpContext context, string id) =>
                {
                    var body = await Body(context.Request);
                    return AsAdmin(context, () =>
                    {
                        var user = users.FirstOrDefault(u => u.Id == id);
                        if (user == null) return Error(StatusCodes.Status404NotFound, "Not found");
                        // Only is_disabled is applied. Other body fields that Looker's update_user
                        // changes, such as first_name or email, are ignored.
                        if (body?["is_disabled"] != null) user.IsDisabled = (bool)body["is_disabled"];
                        return Json(UserJson(user));
                    });
                });

                api.MapGet("/folders/search", (string name = null, string parent_id = null) => Locked(() =>
                    Json(Array(folders.Where(f => (name == null || string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase))
                        && (parent_id == null || f.ParentId == parent_id))))));

                api.MapGet("/folders/{id}/dashboards", (string id) => Locked(() =>
                    folders.Any(f => f.Id == id)
                        ? Json(new JsonArray(dashboards.Where(d => d.FolderId == id && !d.Deleted).Select(d => (JsonNode)DashboardJson(d)).ToArray()))
                        : Error(StatusCodes.Status404NotFound, "Not found")));

                api.MapPost("/folders", async (HttpRequest request) =>
                {
                    var body = await Body(request);
                    return Locked(() =>
                    {
                        var name = (string)body?["name"];
                        var parentId = (string)body?["parent_id"];
                        if (string.IsNullOrWhiteSpace(name) || !folders.Any(f => f.Id == parentId))
                        {
                            return Error(StatusCodes.Status422UnprocessableEntity, "Validation Failed");
                        }
                        if (folders.Any(f => f.ParentId == parentId && string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase)))
                        {
                            return Error(StatusCodes.Status409Conflict, $"Folder '{name}' already exists");
                        }
                        return Json(AddFolder(name, parentId));
                    });
                });

                api.MapDelete("/folders/{id}", (string id) => Locked(() =>
                {
                    if (!folders.Any(f => f.Id == id)) return Error(StatusCodes.Status404NotFound, "Not found");
                    DeleteFolder(id);
                    return Results.NoContent();
                }));

                api.MapGet("/dashboards/search", (string title = null, string folder_id = null) => Locked(() =>
                    Json(new JsonArray(dashboards.Where(d => !d.Deleted
                            && (title == null || string.Equals(d.Title, title, StringComparison.OrdinalIgnoreCase))
                            && (folder_id == null || d.FolderId == folder_id))
                        .Select(d => (JsonNode)DashboardJson(d)).ToArray()))));

                api.MapGet("/dashboards/{id}", (string id) => Locked(() =>
                {
                    var dashboard = dashboards.FirstOrDefault(d => d.Id == id);
                    return dashboard == null ? Error(StatusCodes.Status404NotFound, "Not found") : Json(DashboardJson(dashboard));
                }));

                api.MapPost("/dashboards", async (HttpContext context) =>
                {
                    var body = await Body(context.Request);
                    return Locked(() => AddDashboard((string)body?["title"], (string)body?["folder_id"],
                        (string)body?["user_id"] ?? (string)context.Items["LookerUserId"], new()));
                });

                api.MapPatch("/dashboards/{id}", async (HttpRequest request, string id) =>
                {
                    var body = await Body(request);
                    return Locked(() =>
                    {
                        var dashboard = dashboards.FirstOrDefault(d => d.Id == id && !d.Id.Contains("::"));
                        if (dashboard == null) return Error(StatusCodes.Status404NotFound, "Not found");
                        var title = (string)body?["title"] ?? dashboard.Title;
                        var folderId = (string)body?["folder_id"] ?? dashboard.FolderId;
                        var deleted = body?["deleted"] != null ? (bool)body["deleted"] : dashboard.Deleted;
                        if (!deleted && (title != dashboard.Title || folderId != dashboard.FolderId || dashboard.Deleted))
                        {
                            var invalid = Validate(title, folderId, dashboard.Id);
                            if (invalid != null) return invalid;
                        }
                        (dashboard.Title, dashboard.FolderId, dashboard.Deleted) = (title, folderId, deleted);
                        return Json(DashboardJson(dashboard));
                    });
                });

                api.MapPatch("/dashboards/{id}/move", (string id, string folder_id) => Locked(() =>
                {
                    var dashboard = dashboards.FirstOrDefault(d => d.Id == id && !d.Deleted && !d.Id.Contains("::"));
                    if (dashboard == null) return Error(StatusCodes.Status404NotFound, "Not found");
                    var invalid = Validate(dashboard.Title, folder_id, dashboard.Id);
                    if (invalid != null) return invalid;
                    dashboard.FolderId = folder_id;
                    return Json(DashboardJson(dashboard));
                }));

                // A title already used in the target folder fails validation here, whereas
                // Looker's copy_dashboard appends a suffix such as "(copy)" to the copied title.
                api.MapPost("/dashboards/{id}/copy", (HttpContext context, string id, string folder_id = null) => Locked(() =>
                {
                    var source = dashboards.FirstOrDefault(d => d.Id == id && !d.Deleted);
                    return source == null
                        ? Error(StatusCodes.Status404NotFound, "Not found")
                        : AddDashboard(source.Title, folder_id ?? source.FolderId, (string)context.Items["LookerUserId"], source.Explores);
                }));

                api.MapPost("/dashboards/{lookmlId}/import/{folderId}", async (HttpContext context, string lookmlId, string folderId) =>
                {
                    var body = await Body(context.Request);
                    return Locked(() =>
                    {
                        var source = dashboards.FirstOrDefault(d => d.Id == lookmlId && d.Id.Contains("::"));
                        return source == null
                            ? Error(StatusCodes.Status404NotFound, "Not found")
                            : AddDashboard((string)body?["title"] ?? source.Title, folderId, (string)context.Items["LookerUserId"], source.Explores);
                    });
                });

                api.MapGet("/user_attributes", (HttpContext context) => AsAdmin(context, () => Json(Array(userAttributes))));

                api.MapGet("/groups/search", (HttpContext context, string external_group_id = null) => AsAdmin(context, () =>
                    Json(Array(groups.Where(g => external_group_id == null || g.ExternalGroupId == external_group_id)))));

                api.MapPatch("/groups/{groupId:long}/attribute_values/{attributeId:long}", async (HttpContext context, long groupId, long attributeId) =>
                {
                    var body = await Body(context.Request);
                    return AsAdmin(context, () =>
                    {
                        if (!groups.Any(g => g.Id == groupId) || !userAttributes.Any(a => a.Id == attributeId))
                        {
                            return Error(StatusCodes.Status404NotFound, "Not found");
                        }
                        groupValues[(groupId, attributeId)] = (string)body?["value"] ?? "";
                        return Json(new JsonObject { ["group_id"] = groupId, ["user_attribute_id"] = attributeId, ["value"] = groupValues[(groupId, attributeId)] });
                    });
                });

                api.MapPost("/render_tasks/dashboards/{id}/pdf", (string id, int width, int height) =>
                {
                    RenderTask task;
                    lock (gate)
                    {
                        var dashboard = dashboards.FirstOrDefault(d => d.Id == id && !d.Deleted);
                        if (dashboard == null) return Error(StatusCodes.Status404NotFound, "Not found");
                        if (width <= 0 || height <= 0) return Error(StatusCodes.Status422UnprocessableEntity, "Validation Failed");
                        task = new RenderTask { Id = NewId(), DashboardId = id, Status = "enqueued_for_query" };
                        renderTasks[task.Id] = task;
                        _ = RenderAsync(task, dashboard.Title);
                    }
                    return Json(RenderTaskJson(task));
                });

                api.MapGet("/render_tasks/{id}", (string id) => Locked(() =>
                    renderTasks.TryGetValue(id, out var task) ? Json(RenderTaskJson(task)) : Error(StatusCodes.Status404NotFound, "Not found")));

                api.MapGet("/render_tasks/{id}/results", (string id) => Locked(() =>
                {
                    if (!renderTasks.TryGetValue(id, out var task)) return Error(StatusCodes.Status404NotFound, "Not found");
                    return task.Result == null ? Error(StatusCodes.Status400BadRequest, "Render task is not complete") : Results.File(task.Result, "application/pdf");
                }));

                // The admin pages' sign-in and internal API: a browser session in a cookie
                app.MapPost("/login", async (HttpContext context) =>
                {
                    var form = await context.Request.ReadFormAsync();
                    if (form["email"] != config["AdminEmail"] || form["password"] != config["AdminPassword"])
                    {
                        return Error(StatusCodes.Status401Unauthorized, "Invalid email or password");
                    }
                    var session = Guid.NewGuid().ToString("N");
                    lock (gate) browserSessions.Add(session);
                    context.Response.Cookies.Append(BrowserCookie, session, new CookieOptions { HttpOnly = true, Path = "/" });
                    return Results.Ok();
                });

                app.MapGet("/api/internal/mail_settings", (HttpContext context) => InBrowserSession(context, () => Json(mailSettings)));

                app.MapPatch("/api/internal/mail_settings", async (HttpContext context) =>
                {
                    var body = await Body(context.Request);
                    return InBrowserSession(context, () =>
                    {
                        if (body?["custom_mail_settings"] is JsonObject custom)
                        {
                            mailSettings["custom_mail_settings"] = custom.DeepClone();
                        }
                        if (body?["use_default_mail"] != null)
                        {
                            mailSettings["use_default_mail"] = (bool)body["use_default_mail"];
                        }
                        return Json(mailSettings);
                    });
                });

                app.MapPost("/api/internal/mail_settings/test", async (HttpContext context) =>
                {
                    var body = await Body(context.Request);
                    if (InBrowserSession(context, () => null) is { } refused) return refused;
                    var settings = body?["data"]?.AsObject().DeepClone().AsObject() ?? new JsonObject();
                    var custom = settings["custom_mail_settings"];
                    var error = await TrySmtpAsync((string)custom?["address"], (int?)custom?["port"] ?? 0);
                    settings["test_success"] = error == null;
                    settings["test_error"] = error;
                    return Json(settings);
                });
            }

            private static IResult Json(object value) => Results.Json(value, json);

            private static IResult Error(int status, string message) =>
                Results.Json(new { message, documentation_url = "https://cloud.google.com/looker/docs/" }, json, statusCode: status);

            private static JsonArray Array<T>(IEnumerable<T> items) =>
                new(items.Select(i => JsonSerializer.SerializeToNode(i, json)).ToArray());

            private IResult Locked(Func<IResult> answer)
            {
                lock (gate) return answer();
            }

            /// <summary>
            /// Admin rights here mean being the API user of the configured client credentials,
            /// whereas Looker decides by the caller's roles and permissions.
            /// </summary>
            private IResult AsAdmin(HttpContext context, Func<IResult> answer) =>
                (string)context.Items["LookerUserId"] == ApiUserId ? Locked(answer) : Error(StatusCodes.Status403Forbidden, "Not authorized");

            private IResult InBrowserSession(HttpContext context, Func<IResult> answer)
            {
                lock (gate)
                {
                    return context.Request.Cookies.TryGetValue(BrowserCookie, out var session) && browserSessions.Contains(session)
                        ? answer()
                        : Error(StatusCodes.Status401Unauthorized, "Requires authentication.");
                }
            }

            private static async Task<JsonObject> Body(HttpRequest request)
            {
                if (request.ContentLength == 0) return null;
                try
                {
                    return await JsonNode.ParseAsync(request.Body) as JsonObject;
                }
                catch (JsonException)
                {
                    return null;
                }
            }

            private string NewId() => Interlocked.Increment(ref nextId).ToString();

            private JsonObject IssueToken(string userId)
            {
                var token = Convert.ToHexString(Guid.NewGuid().ToByteArray()).ToLowerInvariant();
                tokens[token] = (userId, DateTime.UtcNow.AddHours(1));
                return new JsonObject { ["access_token"] = token, ["token_type"] = "Bearer", ["expires_in"] = 3600 };
            }

            private static JsonObject UserJson(User user)
            {
                var node = JsonSerializer.SerializeToNode(user, json).AsObject();
                node["display_name"] = $"{user.FirstName} {user.LastName}".Trim();
                return node;
            }

            private static JsonObject DashboardJson(Dashboard dashboard) => new()
            {
                ["id"] = dashboard.Id,
                ["title"] = dashboard.Title,
                ["folder_id"] = dashboard.FolderId,
                ["user_id"] = dashboard.UserId,
                ["deleted"] = dashboard.Deleted,
                ["dashboard_elements"] = new JsonArray(dashboard.Explores
                    .Select(e => (JsonNode)new JsonObject { ["result_maker"] = new JsonObject { ["query"] = new JsonObject { ["view"] = e } } }).ToArray()),
            };

            private static JsonObject RenderTaskJson(RenderTask task) => new()
            {
                ["id"] = task.Id,
                ["dashboard_id"] = task.DashboardId,
                ["status"] = task.Status,
            };

            private Folder AddFolder(string name, string parentId)
            {
                var folder = new Folder { Id = NewId(), Name = name, ParentId = parentId };
                folders.Add(folder);
                return folder;
            }

            private void DeleteFolder(string id)
            {
                foreach (var child in folders.Where(f => f.ParentId == id).ToList()) DeleteFolder(child.Id);
                dashboards.Where(d => d.FolderId == id).ToList().ForEach(d => d.Deleted = true);
                folders.RemoveAll(f => f.Id == id);
            }

            /// <summary>A title is unique among the live dashboards of a folder</summary>
            private IResult Validate(string title, string folderId, string dashboardId)
            {
                if (string.IsNullOrWhiteSpace(title) || !folders.Any(f => f.Id == folderId) || folderId == "lookml")
                {
                    return Error(StatusCodes.Status422UnprocessableEntity, "Validation Failed");
                }
                if (dashboards.Any(d => d.FolderId == folderId && !d.Deleted && d.Id != dashboardId && string.Equals(d.Title, title, StringComparison.OrdinalIgnoreCase)))
                {
                    return Error(StatusCodes.Status422UnprocessableEntity, "Validation Failed: title already exists in the folder");
                }
                return null;
            }

            private IResult AddDashboard(string title, string folderId, string userId, List<string> explores)
            {
                var invalid = Validate(title, folderId, null);
                if (invalid != null) return invalid;
                var dashboard = new Dashboard { Id = NewId(), Title = title, FolderId = folderId, UserId = userId, Explores = explores.ToList() };
                dashboards.Add(dashboard);
                return Json(DashboardJson(dashboard));
            }

            /// <summary>Creates or updates the embed user of the login, with its personal folder and its group's folder</summary>
            private User LoginEmbedUser(JsonObject embed)
            {
                var externalUserId = (string)embed["external_user_id"];
                var user = users.FirstOrDefault(u => u.ExternalUserId == externalUserId);
                if (user == null)
                {
                    user = new User { Id = NewId(), ExternalUserId = externalUserId };
                    user.PersonalFolderId = AddFolder(externalUserId, FolderNamed(EmbedUsersFolder)).Id;
                    users.Add(user);
                }
                // Only the names, time zone, permissions, attributes and external group of the
                // embed login are applied. Embed settings that Looker uses, such as models,
                // group_ids and session_length, are ignored.
                user.FirstName = (string)embed["first_name"];
                user.LastName = (string)embed["last_name"];
                user.TimeZone = (string)embed["user_timezone"];
                user.Permissions = embed["permissions"]?.AsArray().Select(p => (string)p).ToList() ?? new();
                if (embed["user_attributes"] is JsonObject attributes)
                {
                    user.Attributes = attributes.ToDictionary(a => a.Key, a => a.Value?.ToString());
                    user.Email = user.Attributes.GetValueOrDefault("email");
                }

                var externalGroupId = (string)embed["external_group_id"];
                if (!string.IsNullOrEmpty(externalGroupId))
                {
                    if (!groups.Any(g => g.ExternalGroupId == externalGroupId))
                    {
                        groups.Add(new Group { Id = long.Parse(NewId()), Name = externalGroupId, ExternalGroupId = externalGroupId });
                    }
                    var groupFolder = folders.FirstOrDefault(f => f.ParentId == FolderNamed(EmbedGroupsFolder) && f.Name == externalGroupId)
                        ?? AddFolder(externalGroupId, FolderNamed(EmbedGroupsFolder));
                    user.EmbedGroupFolderId = groupFolder.Id;
                }
                return user;
            }

            private string FolderNamed(string name) => folders.First(f => f.Name == name).Id;

            private async Task RenderAsync(RenderTask task, string title)
            {
                await Task.Delay(200);
                lock (gate) task.Status = "rendering";
                var pdf = Pdf(title);
                await Task.Delay(200);
                lock (gate) (task.Result, task.Status) = (pdf, "success");
            }

            /// <summary>A one-page PDF showing the dashboard's title</summary>
            private static byte[] Pdf(string title)
            {
                // The file carries only the title text, whereas Looker renders the dashboard's
                // tiles.
                var text = new string(title.Where(c => c >= ' ' && c < 127 && c != '(' && c != ')' && c != '\\').ToArray());
                var stream = $"BT /F1 24 Tf 72 720 Td ({text}) Tj ET";
                var objects = new[]
                {
                    "<< /Type /Catalog /Pages 2 0 R >>",
                    "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                    "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 612 792] /Contents 4 0 R /Resources << /Font << /F1 5 0 R >> >> >>",
                    $"<< /Length {stream.Length} >>\nstream\n{stream}\nendstream",
                    "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>",
                };
                var pdf = new StringBuilder("%PDF-1.4\n");
                var offsets = new List<int>();
                for (var i = 0; i < objects.Length; i++)
                {
                    offsets.Add(pdf.Length);
                    pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
                }
                var xref = pdf.Length;
                pdf.Append($"xref\n0 {objects.Length + 1}\n0000000000 65535 f \n");
                offsets.ForEach(o => pdf.Append($"{o:D10} 00000 n \n"));
                pdf.Append($"trailer\n<< /Size {objects.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
                return Encoding.ASCII.GetBytes(pdf.ToString());
            }

            /// <summary>Looker's SMTP test: open a connection to the server and read its greeting</summary>
            private static async Task<string> TrySmtpAsync(string address, int port)
            {
                if (string.IsNullOrEmpty(address) || port <= 0)
                {
                    return "SMTP address and port are required";
                }
                try
                {
                    using var client = new TcpClient();
                    using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(5));
                    await client.ConnectAsync(address, port, timeout.Token);
                    var buffer = new byte[512];
                    var read = await client.GetStream().ReadAsync(buffer, timeout.Token);
                    var greeting = Encoding.ASCII.GetString(buffer, 0, read);
                    return greeting.StartsWith("220") ? null : "Unexpected SMTP greeting: " + greeting.Trim();
                }
                catch (Exception ex) when (ex is SocketException or IOException or OperationCanceledException)
                {
                    return $"Unable to connect to {address}:{port}: {ex.Message}";
                }
            }
        }
    }
}
