/*
 * Names the HttpClient that LicenseClientFactory creates for licensing calls.
 */
namespace PermissionService
{
    public class Constants
    {
        public const string LICENSING_CLIENT_NAME = "Licensing";
    }
}
