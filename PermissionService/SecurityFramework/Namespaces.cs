// Namespaces that callers import but use nothing from (005's controllers; 007's AllDashboardsController: Models).
namespace PermissionService.SecurityFramework
{
    internal static class NamespaceMarker
    {
    }
}

namespace PermissionService.UiPathEntityFramework
{
    internal static class NamespaceMarker
    {
    }
}

namespace PermissionService.Models
{
    internal static class NamespaceMarker
    {
    }
}
