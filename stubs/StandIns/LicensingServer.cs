// Stand-in for the licence service (Licensing:url); it always refuses. Not part of the product.
// It answers at once: user licensing is enabled for every account, and every other call (a user's licence session,
// an allocation) is refused with 403. The routes are those of the LicenseResourceManager and LicenseAccountant
// replacements in stubs/Libraries, under any prefix (the client factory puts "{organizationId}/{route}" first).
namespace StandIns
{
    public static class LicensingServer
    {
        public static void Map(WebApplication app)
        {
            app.Map("/{**path}", (HttpRequest request, string path) =>
                HttpMethods.IsGet(request.Method) && System.Text.RegularExpressions.Regex.IsMatch(path ?? "", @"(^|/)api/account/[^/]+/user-licensing$")
                    ? Results.Json(new { enabled = true })
                    : Results.Json(new { message = "No Insights licence is available." }, statusCode: StatusCodes.Status403Forbidden));
        }
    }
}
