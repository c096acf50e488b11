using System;
using System.Collections.Generic;

namespace LookerCommon
{
    /// <summary>
    /// Looker API 4.0 routes, relative to the API url (HttpsLookerClient)
    /// </summary>
    public static class ApiEndpoints
    {
        public const string Login = "login";
        public const string Me = "user";
        public const string EmbedSsoUrl = "embed/sso_url";
        public const string Dashboards = "dashboards";
        public const string Folders = "folders";
        public const string UserAttributes = "user_attributes";

        public static readonly Func<string, string> DashboardsInFolder = folderId => $"folders/{Escape(folderId)}/dashboards";

        public static readonly Func<List<string>, string> UsersWithId = userIds => "users?ids=" + Escape(string.Join(",", userIds));

        public static string LoginUser(string userId) => $"login/{Escape(userId)}";

        public static string UserWithId(string userId) => $"users/{Escape(userId)}";

        public static string UserFromExternalUserId(string externalUserId) => $"users/credential/embed/{Escape(externalUserId)}";

        public static string DashboardWithId(string dashboardId) => $"dashboards/{Escape(dashboardId)}";

        public static string CopyDashboard(string dashboardId, string folderId) => $"dashboards/{Escape(dashboardId)}/copy?folder_id={Escape(folderId)}";

        public static string MoveDashboard(string dashboardId, string folderId) => $"dashboards/{Escape(dashboardId)}/move?folder_id={Escape(folderId)}";

        public static string ImportDashboards(string lookmlDashboardId, string folderId) => $"dashboards/{Escape(lookmlDashboardId)}/import/{Escape(folderId)}";

        public static string SearchDashboardByNameAndParent(string title, string folderId) => $"dashboards/search?title={Escape(title)}&folder_id={Escape(folderId)}";

        public static string FolderWithId(string folderId) => $"folders/{Escape(folderId)}";

        public static string SearchFolderByNameAndParent(string name, string parentId) => $"folders/search?name={Escape(name)}&parent_id={Escape(parentId)}";

        public static string RenderDashboardPdf(string dashboardId, int width, int height) => $"render_tasks/dashboards/{Escape(dashboardId)}/pdf?width={width}&height={height}";

        public static string RenderTask(string taskId) => $"render_tasks/{Escape(taskId)}";

        public static string RenderTaskResult(string taskId) => $"render_tasks/{Escape(taskId)}/results";

        public static string GroupsFromExternalGroupId(string externalGroupId) => $"groups/search?external_group_id={Escape(externalGroupId)}";

        public static string GroupUserAttributes(string groupId, string userAttributeId) => $"groups/{Escape(groupId)}/attribute_values/{Escape(userAttributeId)}";

        private static string Escape(string value) => Uri.EscapeDataString(value ?? string.Empty);
    }
}
