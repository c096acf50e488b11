// Stand-in for the SendGrid mail service. Not part of the product: POST /v3/mail/send takes a message
// from a caller with the API key of "SendGrid:ApiKey" (Bearer), checks what SendGrid requires (a sender, recipients,
// a content or a template), keeps it in Sent and answers 202 with its message id, as SendGrid does.
using System.Collections.Concurrent;
using System.Text.Json.Nodes;

namespace StandIns
{
    public static class SendGridServer
    {
        /// <summary>The messages accepted, as sent (mail/send JSON).</summary>
        public static readonly ConcurrentQueue<JsonObject> Sent = new();

        public static void Map(WebApplication app)
        {
            app.MapPost("/v3/mail/send", async (HttpRequest request, HttpResponse response) =>
            {
                if (request.Headers.Authorization != $"Bearer {app.Configuration["SendGrid:ApiKey"]}")
                {
                    return Error(StatusCodes.Status401Unauthorized, "The provided authorization grant is invalid, expired, or revoked", null);
                }

                var mail = JsonNode.Parse(await new StreamReader(request.Body).ReadToEndAsync()) as JsonObject;
                if (string.IsNullOrEmpty((string)mail?["from"]?["email"]))
                {
                    return Error(StatusCodes.Status400BadRequest, "The from object must be provided for every email send.", "from");
                }
                if (mail["personalizations"] is not JsonArray personalizations || personalizations.Count == 0 ||
                    personalizations.Any(p => p?["to"] is not JsonArray to || to.Count == 0 || to.Any(t => string.IsNullOrEmpty((string)t?["email"]))))
                {
                    return Error(StatusCodes.Status400BadRequest, "Each personalization needs at least one recipient with an email address.", "personalizations");
                }
                if (mail["template_id"] == null && mail["content"] is not JsonArray { Count: > 0 })
                {
                    return Error(StatusCodes.Status400BadRequest, "Unless a valid template_id is provided, the content parameter is required.", "content");
                }

                Sent.Enqueue(mail);
                response.Headers["X-Message-Id"] = Guid.NewGuid().ToString("N");
                return Results.StatusCode(StatusCodes.Status202Accepted);
            });
        }

        private static IResult Error(int status, string message, string field) =>
            Results.Json(new { errors = new[] { new { message, field, help = (string)null } } }, statusCode: status);
    }
}
