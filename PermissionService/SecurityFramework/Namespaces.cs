// A namespace that the portal's AllDashboardsController imports but uses nothing from.
namespace PermissionService.Models
{
    internal static class NamespaceMarker
    {
    }
}
