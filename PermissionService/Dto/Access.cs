/*
 * Two access outcomes; default(Access) is Allow, whose value is 0.
 */
namespace PermissionService.Dto
{
    public enum Access
    {
        Allow,
        Deny
    }
}
