/*
 * Dashboard tests that call the portal through the shared DashboardHost as Admin or Viewer, and
 * check both the portal's answer and Looker's own records. DashboardStandInsCollection names the
 * collection and keeps it from running in parallel with others. DashboardJobTests joins that
 * collection and takes DashboardHost as class fixture, so one portal and one set of servers serve
 * every test of the class. CreateAsync makes a dashboard as Admin and returns its result,
 * LookerUserAsync finds a user's Looker record, and each test creates dashboards under its own
 * titles.
 */
using InsightsPortal;
using LookerCommon;
using Newtonsoft.Json.Linq;
using Xunit;
using static Insights.Tests.Looker.DashboardHost;

namespace Insights.Tests.Looker;

/// <summary>The identity and Orchestrator stand-ins keep their users and tenants in static state: these tests run alone.</summary>
[CollectionDefinition(nameof(DashboardJobTests), DisableParallelization = true)]
public class DashboardStandInsCollection
{
}

// Each dashboard job through the portal's controllers against the Looker stand-in (licence server off).
[Collection(nameof(DashboardJobTests))]
public class DashboardJobTests : IClassFixture<DashboardHost>
{
    private readonly DashboardHost host;

    public DashboardJobTests(DashboardHost host) => this.host = host;

    private async Task<JToken> CreateAsync(string title)
    {
        // Posts the title as Admin and fails the test at once unless the answer is 200.
        var (status, answer) = await host.CallAsync(HttpMethod.Post, "api/CreateDashboard", Admin, new { title });
        Assert.Equal(200, status);
        return answer["result"];
    }

    /// <summary>
    /// Looker users are found by the external id that LookerHelpers derives from the user id and
    /// the Tenant.
    /// </summary>
    private Task<JToken> LookerUserAsync(Guid user) =>
        host.LookerAsync(ApiEndpoints.UserFromExternalUserId(LookerHelpers.GetExternalUserId(user.ToString(), Tenant.ToString())));

    [Fact]
    public async Task Folders_list_the_tenant_and_template_dashboards_without_ROI_for_a_viewer()
    {
        // A viewer's folders hold no personal folder and exactly the two template dashboards, in
        // that order, each with the fixed template owner name.
        var (status, answer) = await host.CallAsync(HttpMethod.Get, "api/AllDashboards/folders", Viewer);

        Assert.Equal(200, status);
        var folders = answer["result"];
        Assert.Equal(JTokenType.Null, folders["personal"].Type);
        Assert.Equal(new[] { "UiPath-Insights::overview", "UiPath-Insights::queues" }, folders["templates"].Select(d => (string)d["id"]));
        Assert.All(folders["templates"], d => Assert.Equal("UiPath", (string)d["ownerName"]));
    }

    [Fact]
    public async Task Embed_link_signs_the_viewer_in_with_view_permissions_locale_and_time_zone()
    {
        // Locale de is expected to arrive in Looker as de_DE.
        var (status, answer) = await host.CallAsync(HttpMethod.Post, "api/DashboardUrl", Viewer, new { dashboardId = "UiPath-Insights::overview", locale = "de" });
        Assert.Equal(200, status);

        Assert.True((await new HttpClient().GetAsync((string)answer["result"]["url"])).IsSuccessStatusCode); // the browser opens it
        var user = await LookerUserAsync(Viewer);
        // The embed login gave the viewer view permissions without save_content.
        Assert.Contains("see_lookml_dashboards", user["permissions"].Values<string>());
        Assert.DoesNotContain("save_content", user["permissions"].Values<string>());
        Assert.Equal("de_DE", (string)user["attributes"]["locale"]);
        Assert.Equal("America/Los_Angeles", (string)user["time_zone"]);
    }

    [Fact]
    public async Task Create_puts_the_dashboard_in_the_personal_folder_and_refuses_a_taken_title()
    {
        var created = await CreateAsync("Costs");

        // The new dashboard's folder is the admin's personal folder in Looker.
        Assert.Equal((string)(await LookerUserAsync(Admin))["personal_folder_id"], (string)(await host.LookerAsync(ApiEndpoints.DashboardWithId((string)created["id"])))["folder_id"]);
        // Creating a second dashboard with the same title is refused with DashboardNameCollision.
        var (status, answer) = await host.CallAsync(HttpMethod.Post, "api/CreateDashboard", Admin, new { title = "Costs" });
        Assert.Equal((400, (int)ClientErrorCode.DashboardNameCollision), (status, (int)answer["error"]["errorCode"]));
    }

    [Fact]
    public async Task A_viewer_may_not_create_dashboards()
    {
        var (status, answer) = await host.CallAsync(HttpMethod.Post, "api/CreateDashboard", Viewer, new { title = "Mine" });

        // The viewer is refused with 403 and PermissionsUserUnauthorized.
        Assert.Equal((403, (int)ClientErrorCode.PermissionsUserUnauthorized), (status, (int)answer["error"]["errorCode"]));
    }

    [Fact]
    public async Task Copy_to_the_tenant_folder_shows_it_there_with_its_owner()
    {
        var created = await CreateAsync("Shared costs");

        // TenantLevelFolder sends the copy to the admin's embed group folder. The viewer then sees
        // it in the tenant list, with the admin's display name as owner.
        var (status, answer) = await host.CallAsync(HttpMethod.Post, "api/CopyDashboard", Admin, new { dashboardId = created["id"], destFolderTabId = "TenantLevelFolder" });

        Assert.Equal(200, status);
        Assert.Equal((string)(await LookerUserAsync(Admin))["embed_group_folder_id"], (string)answer["result"]["folder_id"]);
        var (_, folders) = await host.CallAsync(HttpMethod.Get, "api/AllDashboards/folders", Viewer);
        var copy = folders["result"]["tenant"].Single(d => (string)d["id"] == (string)answer["result"]["id"]);
        Assert.Equal(("Shared costs", "Ada Admin"), ((string)copy["title"], (string)copy["ownerName"]));
    }

    [Fact]
    public async Task Duplicate_renames_the_copy_and_leaves_no_temporary_folder()
    {
        var created = await CreateAsync("Sales");

        // Personal keeps the copy in the original's folder under the new title. The search
        // afterwards shows no TEMP_DO_NOT_SAVE folder left beneath it.
        var (status, answer) = await host.CallAsync(HttpMethod.Post, "api/DuplicateDashboard", Admin, new { dashboardId = created["id"], title = "Sales 2024", destFolderTabId = "Personal" });

        Assert.Equal(200, status);
        Assert.Equal(("Sales 2024", (string)created["folder_id"]), ((string)answer["result"]["title"], (string)answer["result"]["folder_id"]));
        Assert.Empty(await host.LookerAsync(ApiEndpoints.SearchFolderByNameAndParent("TEMP_DO_NOT_SAVE", (string)created["folder_id"])));
    }

    [Fact]
    public async Task Import_of_a_LookML_dashboard_makes_a_titled_copy_in_the_personal_folder()
    {
        // The LookML dashboard is copied under newTitle into the admin's personal folder.
        var (status, answer) = await host.CallAsync(HttpMethod.Post, "api/ImportLookMlDashboard", Admin, new { id = "UiPath-Insights::queues", newTitle = "My queues" });

        Assert.Equal(200, status);
        Assert.Equal(("My queues", (string)(await LookerUserAsync(Admin))["personal_folder_id"]), ((string)answer["result"]["title"], (string)answer["result"]["folder_id"]));
    }

    [Fact]
    public async Task Delete_marks_the_dashboard_deleted()
    {
        var created = await CreateAsync("Old");

        // The delete request carries id and title in its body; Looker keeps the dashboard but
        // marks it deleted.
        var (status, _) = await host.CallAsync(HttpMethod.Delete, "api/DeleteDashboard", Admin, new { id = created["id"], title = "Old" });

        Assert.Equal(200, status);
        Assert.True((bool)(await host.LookerAsync(ApiEndpoints.DashboardWithId((string)created["id"])))["deleted"]);
    }

    [Fact]
    public async Task Download_gives_the_rendered_PDF_and_fails_for_a_dashboard_that_does_not_exist()
    {
        // Uses SendAsync because the body is a PDF, and the first four bytes must be the PDF file
        // signature.
        var response = await host.SendAsync(HttpMethod.Get, "api/DownloadDashboard/UiPath-Insights::overview?locale=en", Viewer);
        var pdf = await response.Content.ReadAsByteArrayAsync();
        Assert.Equal("application/pdf", response.Content.Headers.ContentType.MediaType);
        Assert.Equal("%PDF", System.Text.Encoding.ASCII.GetString(pdf, 0, 4));

        // An id that Looker does not have gives 500 with UnableToDownloadDashboard.
        var (status, answer) = await host.CallAsync(HttpMethod.Get, "api/DownloadDashboard/999?locale=en", Viewer);
        Assert.Equal((500, (int)ClientErrorCode.UnableToDownloadDashboard), (status, (int)answer["error"]["errorCode"]));
    }

    [Fact]
    public async Task Smtp_settings_are_saved_read_and_tested_by_an_admin()
    {
        var settings = new { address = "127.0.0.1", port = 9, from = "insights@insights.local", user_name = "insights", password = "secret" };
        // Custom SMTP settings are saved by an admin.
        Assert.Equal(200, (await host.CallAsync(HttpMethod.Post, "api/LookerConfiguration/smtp", Admin, settings)).Status);

        var (_, read) = await host.CallAsync(HttpMethod.Get, "api/LookerConfiguration/smtp", Admin);
        var (_, test) = await host.CallAsync(HttpMethod.Post, "api/LookerConfiguration/smtp/test", Admin, settings);
        var (refused, _) = await host.CallAsync(HttpMethod.Get, "api/LookerConfiguration/smtp", Viewer);

        // Reading back shows the saved sender and useDefaultMail false, while the viewer's read is
        // refused with 403.
        Assert.Equal(("insights@insights.local", false), ((string)read["result"]["customMailSettings"]["from"], (bool)read["result"]["useDefaultMail"]));
        Assert.False((bool)test["result"]["testSuccess"]); // nothing listens on port 9
        Assert.Equal(403, refused);
    }
}
