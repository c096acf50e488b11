/*
 * Two JWT bearer callbacks for the user scheme. After validation, OnTokenValidated fails
 * authentication when the token has no sub claim. Otherwise it stores the user id and the optional
 * name and email claims in the request items, using null for any that are missing.
 * OnTokenValidationFailed only records a warning trace when authentication failed and leaves the
 * challenge response as it is.
 */
using System.Threading.Tasks;
using Common.Telemetry;
using Microsoft.ApplicationInsights.DataContracts;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.IdentityModel.JsonWebTokens;

namespace InsightsPortal.ValidationMiddlewares
{
    /// <summary>
    /// Events of the user ("Bearer") scheme: the controllers and the policy handler read the signed-in user
    /// from HttpContext.Items (UserId, FirstName, LastName, Email).
    /// </summary>
    public static class JwtAuthEventHandlers
    {
        public static Task OnTokenValidated(TokenValidatedContext context, bool isMsi)
        {
            // The cast requires the handler to produce a JsonWebToken; any other token type throws
            // InvalidCastException here.
            var token = (JsonWebToken)context.SecurityToken;
            if (!token.TryGetPayloadValue("sub", out string userId))
            {
                context.Fail("The token names no user (sub).");
                return Task.CompletedTask;
            }

            var items = context.HttpContext.Items;
            items[RequestConstants.UserId] = userId;
            items["FirstName"] = token.TryGetPayloadValue("first_name", out string firstName) ? firstName : null;
            items["LastName"] = token.TryGetPayloadValue("last_name", out string lastName) ? lastName : null;
            items["Email"] = token.TryGetPayloadValue("email", out string email) ? email : null;
            return Task.CompletedTask;
        }

        public static Task OnTokenValidationFailed(JwtBearerChallengeContext context)
        {
            if (context.AuthenticateFailure != null)
            {
                // GetService returns null when no telemetry client is registered, and the ?. then
                // skips the trace.
                context.HttpContext.RequestServices.GetService<IInsightsTelemetryClient>()?
                    .TrackTrace($"Bearer token refused: {context.AuthenticateFailure.Message}", SeverityLevel.Warning);
            }

            return Task.CompletedTask;
        }
    }
}
