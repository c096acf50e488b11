// Namespaces that the controllers import but use nothing from.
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
