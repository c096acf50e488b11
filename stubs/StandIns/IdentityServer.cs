// Stand-in for the identity server (Cis:url): OIDC discovery, signing keys, tokens and the Directory calls. Not part of the product.
// Tokens are RS256 JWTs signed with a key made at start; /connect/token gives client-credentials tokens to the clients
// of "Identity:Clients" (id: secret) and user tokens (grant_type=password) to the users of "Identity:Users".
using System.Collections.Concurrent;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using Microsoft.AspNetCore.WebUtilities;

namespace StandIns
{
    public static class IdentityServer
    {
        private const int TokenLifetimeSeconds = 3600;

        private static readonly RSA SigningKey = RSA.Create(2048);

        private static readonly string KeyId = Base64Url(SHA256.HashData(SigningKey.ExportParameters(false).Modulus)).Substring(0, 16);

        /// <summary>Registered clients: client id and secret.</summary>
        public static ConcurrentDictionary<string, string> Clients { get; } = new(StringComparer.OrdinalIgnoreCase);

        public static void Map(WebApplication app)
        {
            foreach (var client in app.Configuration.GetSection("Identity:Clients").GetChildren())
            {
                Clients[client.Key] = client.Value;
            }
            var userPassword = app.Configuration["Identity:UserPassword"];

            // The discovery document lists only a few fields. OpenID Connect discovery also
            // requires others, such as authorization_endpoint, response_types_supported and
            // subject_types_supported, and they are absent here.
            app.MapGet("/.well-known/openid-configuration", (HttpRequest request) => Results.Json(new Dictionary<string, object>
            {
                ["issuer"] = Issuer(request),
                ["jwks_uri"] = Issuer(request) + ".well-known/openid-configuration/jwks",
                ["token_endpoint"] = Issuer(request) + "connect/token",
                ["grant_types_supported"] = new[] { "client_credentials", "password" },
                ["id_token_signing_alg_values_supported"] = new[] { "RS256" },
            }));

            app.MapGet("/.well-known/openid-configuration/jwks", () =>
            {
                var key = SigningKey.ExportParameters(false);
                return Results.Json(new { keys = new[] { new { kty = "RSA", use = "sig", alg = "RS256", kid = KeyId, n = Base64Url(key.Modulus), e = Base64Url(key.Exponent) } } });
            });

            app.MapPost("/connect/token", async (HttpRequest request) =>
            {
                var form = await request.ReadFormAsync();
                // Any requested scope is granted as asked and is not checked against what the
                // client may request. A real identity server answers invalid_scope in that case.
                var scope = (string)form["scope"] ?? "";
                var claims = new Dictionary<string, object> { ["scope"] = scope };
                switch ((string)form["grant_type"])
                {
                    case "client_credentials":
                        string clientId = form["client_id"];
                        // Only the form's client_id and client_secret are read. OAuth 2.0 servers
                        // must also accept client credentials in an HTTP Basic Authorization
                        // header, and this stub ignores that header.
                        if (clientId == null || !Clients.TryGetValue(clientId, out var secret) || secret != form["client_secret"])
                        {
                            return Results.Json(new { error = "invalid_client" }, statusCode: StatusCodes.Status401Unauthorized);
                        }
                        claims["sub"] = clientId;
                        claims["client_id"] = clientId;
                        break;
                    case "password":
                        var user = IdentityDirectoryApi.Users.FirstOrDefault(u => string.Equals(u.UserName, form["username"], StringComparison.OrdinalIgnoreCase));
                        // Every listed user signs in with the one shared password of
                        // Identity:UserPassword, whereas a real identity server checks each user's
                        // own password.
                        if (user == null || form["password"] != userPassword)
                        {
                            return Results.Json(new { error = "invalid_grant" }, statusCode: StatusCodes.Status400BadRequest);
                        }
                        var names = (user.DisplayName ?? "").Split(' ', 2);
                        claims["sub"] = user.Id.ToString();
                        claims["first_name"] = names[0];
                        claims["last_name"] = names.Length > 1 ? names[1] : "";
                        claims["email"] = user.Email;
                        break;
                    default:
                        return Results.Json(new { error = "unsupported_grant_type" }, statusCode: StatusCodes.Status400BadRequest);
                }

                var scopes = scope.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
                claims["iss"] = Issuer(request);
                claims["aud"] = scopes.Length == 1 ? scopes[0] : scopes;
                claims["iat"] = claims["nbf"] = now;
                claims["exp"] = now + TokenLifetimeSeconds;
                return Results.Json(new { access_token = Sign(claims), token_type = "Bearer", expires_in = TokenLifetimeSeconds, scope });
            });

            IdentityClientsApi.Map(app);
            IdentityDirectoryApi.Map(app);
        }

        /// <summary>Whether an Authorization header holds a Bearer token that this identity server signed and that has not expired.</summary>
        public static bool IsValidBearer(string authorization)
        {
            var parts = authorization?.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) == true ? authorization.Substring(7).Trim().Split('.') : null;
            if (parts?.Length != 3)
            {
                return false;
            }
            try
            {
                var signed = Encoding.ASCII.GetBytes(parts[0] + "." + parts[1]);
                if (!SigningKey.VerifyData(signed, WebEncoders.Base64UrlDecode(parts[2]), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1))
                {
                    return false;
                }
                using var payload = JsonDocument.Parse(WebEncoders.Base64UrlDecode(parts[1]));
                return payload.RootElement.GetProperty("exp").GetInt64() > DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            }
            catch (FormatException)
            {
                return false;
            }
        }

        // The issuer is the address the caller reached this server at, so that a token validates against Cis:url.
        private static string Issuer(HttpRequest request) => $"{request.Scheme}://{request.Host}/";

        private static string Sign(Dictionary<string, object> claims)
        {
            var header = Base64Url(JsonSerializer.SerializeToUtf8Bytes(new { alg = "RS256", typ = "JWT", kid = KeyId }));
            var payload = Base64Url(JsonSerializer.SerializeToUtf8Bytes(claims));
            var signature = SigningKey.SignData(Encoding.ASCII.GetBytes(header + "." + payload), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            return header + "." + payload + "." + Base64Url(signature);
        }

        private static string Base64Url(byte[] bytes) => WebEncoders.Base64UrlEncode(bytes);
    }
}
