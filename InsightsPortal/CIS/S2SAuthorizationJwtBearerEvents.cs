using Common.S2SAuthZ;
using Microsoft.AspNetCore.Authentication.JwtBearer;

namespace InsightsPortal.CIS;

/// <summary>
/// Events of the service-to-service ("CIS") scheme: a valid token is accepted only from a client that the
/// S2S permission config lets call the service.
/// </summary>
public class S2SAuthorizationJwtBearerEvents : JwtBearerEvents
{
    private readonly IS2SAuthZChecker _checker;

    public S2SAuthorizationJwtBearerEvents(IS2SAuthZChecker checker)
    {
        _checker = checker;
    }

    public override async Task TokenValidated(TokenValidatedContext context)
    {
        var clientId = context.Principal?.FindFirst("client_id")?.Value;
        // A missing or non-GUID client_id fails at once, since TryParse rejects null. The checker
        // is asked only about ids that parse.
        if (!Guid.TryParse(clientId, out var id) || !await _checker.IsAuthorizedAsync(id))
        {
            context.Fail($"Client '{clientId}' may not call this service.");
        }
    }
}
