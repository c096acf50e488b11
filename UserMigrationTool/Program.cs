/*
 * Interactive console tool that migrates users tenant by tenant. It parses command-line options
 * and checks an installation access token against the identity server, prompting until one is
 * accepted. It then asks a `UserMigrator` for candidate users, prints them as a fixed-width table
 * and lets the operator choose to migrate all, only viewers, or none. The same migrator that found
 * the candidates then migrates the dictionary, which may have been filtered in place. The process
 * exit code is 0 on success, 1 on an error or bad arguments, and 2 when the operator stops.
 */
using CommandLine;
using InstallerCommon.Logging;
using Newtonsoft.Json;
using OrchestratorCommon.Orchestrator;
using UiPath.Insights.Setup.Domain.Model;
using UiPath.Insights.Setup.Domain.Model.Identity;
using UiPath.Insights.Setup.ServiceAccess.Service;

namespace UserMigrationTool;

public class Program
{
    /// <summary>
    /// Bound by the command-line parser. The token is optional because a missing or rejected token
    /// is asked for interactively.
    /// </summary>
    public class UserMigrationOptions
    {
        [Option('v', "verbose", Required = false, HelpText = "Set output to verbose messages.")]
        public bool Verbose { get; set; }
		
        [Option('i', "installation-access-token", Required = false, HelpText = "Installation access token from identity.")]
        public string? InstallationAccessToken { get; set; }
    }

    /// <summary>
    /// Menu selections. The range check on input relies on these being the contiguous values 1 to
    /// 3.
    /// </summary>
    private const int MigrateAll = 1;
    private const int MigrateViewers = 2;
    private const int MigrateNone = 3;
		
    /// <summary>
    /// Values returned from Main as the process exit code.
    /// </summary>
    private const int ReturnCodeSuccess = 0;
    private const int ReturnCodeUnexpectedException = 1;
    private const int ReturnCodeUserTerminated = 2;

    private const int TenantNameColumnWidth = 15;
    private const int UserNameColumnWidth = 25;
    private const int ViewerColumnWidth = 9;
    private const int DesignerColumnWidth = 9;
    /// <summary>
    /// 15 + 25 + 9 + 9 + 5 = 63. The extra 5 covers the five '|' characters in the row format
    /// "|{0}|{1}|{2}|{3}|", so the dash rules match the row length.
    /// </summary>
    private const int FullTableWidth = TenantNameColumnWidth + UserNameColumnWidth + ViewerColumnWidth + DesignerColumnWidth + 5;
	
    /// <summary>
    /// A token counts as valid when fetching the S2S client with it completes without throwing. The
    /// fetched client is discarded, and any exception gives false so the caller can re-prompt.
    /// </summary>
    private static async Task<bool> IsValidInstallationAccessTokenAsync(MigrateUsersContext context, string installationAccessToken)
    {
        try
        {
            await new IdentityService(new IdentityConfigModel
            {
                IdentityInstallationToken = installationAccessToken,
                IdentityUrl = context.IdentityServerUrl
            }).GetClientAsync(context.S2SClientId);
			
            Console.WriteLine("Successfully authenticated.");
            return true;
        }
        catch (Exception)
        {
            Console.WriteLine("Unable to validate installation access token.");
            return false;
        }
    }
	
    /// <summary>
    /// Exact, case-sensitive match on the role name. A user holding both roles is both a viewer and
    /// a designer.
    /// </summary>
    private static bool IsViewer(Permission.UserDto user)
    {
        return user.Roles.Any(r => string.Equals("Viewer", r.Name));
    }

    private static bool IsDesigner(Permission.UserDto user)
    {
        return user.Roles.Any(r => string.Equals("Designer", r.Name));
    }

    private static string BoolRepr(bool b)
    {
        return b ? "Y" : "";
    }

    /// <summary>
    /// Keeps the total at `width` by replacing the tail with an ellipsis. For example, a
    /// 20-character tenant name at width 15 becomes its first 12 characters plus "...".
    /// </summary>
    private static string TrimStringToFitWidth(string s, int width)
    {
        if (s.Length > width)
        {
            return s.Substring(0, width - 3) + "...";
        }

        return s;
    }

    /// <summary>
    /// For example, "Y" at length 9 gives center = (8 / 2) + 1 = 5, then PadLeft gives "    Y" and
    /// PadRight gives "    Y    ". An empty string becomes 9 spaces.
    /// </summary>
    private static string PadToCenter(string source, int length)
    {
        var center = ((length - source.Length) / 2) + source.Length;
        return source.PadLeft(center).PadRight(length);
    }

    public static async Task<int> ExecuteMigration(UserMigrationOptions o)
    {
        ICommandLineLogger logger = new CommandLineLogger(o.Verbose, "InsightsUserMigration");
			
        Console.WriteLine("UiPath Insights User Migration Tool v1.0");
        Console.WriteLine("");

        try 
        {
            var context = MigrateUsersContext.FromConfiguration();

            // Short-circuits, so the identity server is only contacted here when a token was
            // supplied.
            var needsToken = string.IsNullOrEmpty(o.InstallationAccessToken)
                || !await IsValidInstallationAccessTokenAsync(context, o.InstallationAccessToken);
            if (needsToken)
            {
                string? token;
                do
                {
                    Console.WriteLine(
                        $"Please enter installation access token (retrieved from {context.IdentityServerUrl}): ");
                    // ReadLine returns null when input has ended, which is treated as the operator
                    // quitting. An empty line is still validated and normally leads to another
                    // prompt.
                    token = Console.ReadLine()?.Trim();
                    if (token is null)
                    {
                        return ReturnCodeUserTerminated;
                    }
                }
                while (!await IsValidInstallationAccessTokenAsync(context, token!));
            }
			
            // Tenant-scoped clients are passed as factories keyed by tenant id, while the tenants
            // and permissions clients are shared across all tenants.
            var migrator = new UserMigrator(
                GetUserClientForTenant: tenantId => ClientHelper.GetUserClientForTenant(context, tenantId),
                GetRolesClientForTenant: tenantId => ClientHelper.GetRolesClientForTenant(context, tenantId),
                tenantsClient: ClientHelper.GetTenantsClient(context),
                permissionsClient: ClientHelper.GetPermissionClient(context),
                logger: logger
            );

            Console.WriteLine("");
            Console.WriteLine("Discovering users to migrate...");
			Console.WriteLine("Full log written to " + logger.GetSink());
            var migrationCandidates = await migrator.FindUsersToMigrate();
            // Flattens the per-tenant lists so the emptiness check and the counts cover every
            // tenant.
            var allMigrationCandidates = migrationCandidates.Values.SelectMany(l => l).ToList();

            if (!allMigrationCandidates.Any())
            {
                Console.WriteLine("No users found to migrate.");
                return ReturnCodeSuccess;
            }

            Console.WriteLine(new string('-', FullTableWidth));
            Console.WriteLine("|{0}|{1}|{2}|{3}|", 
                "Tenant Name".PadRight(TenantNameColumnWidth),
                "Username".PadRight(UserNameColumnWidth),
                "Viewer".PadRight(ViewerColumnWidth),
                "Designer".PadRight(DesignerColumnWidth)
            );
            Console.WriteLine(new string('-', FullTableWidth));
			
            // The dictionary key is ignored. The tenant column comes from each candidate's own
            // TenantName.
            foreach (var (_, candidates) in migrationCandidates)
            {
                foreach (var candidate in candidates)
                {
                    Console.WriteLine("|{0}|{1}|{2}|{3}|",
                        TrimStringToFitWidth(candidate.TenantName, TenantNameColumnWidth).PadRight(TenantNameColumnWidth),
                        TrimStringToFitWidth(candidate.UserName, UserNameColumnWidth).PadRight(UserNameColumnWidth),
                        PadToCenter(BoolRepr(IsViewer(candidate)), ViewerColumnWidth),
                        PadToCenter(BoolRepr(IsDesigner(candidate)), DesignerColumnWidth)
                    );
                }
            }
            Console.WriteLine(new string('-', FullTableWidth));

            // Counted before any filtering, so a user with both roles adds to both counts. The
            // designer count also drives the over-10 confirmation below.
            var designerCount = allMigrationCandidates.Count(IsDesigner);
            var viewerCount = allMigrationCandidates.Count(IsViewer);
            
            Console.WriteLine("");
            Console.WriteLine($"Found {allMigrationCandidates.Count} total users to migrate, with {designerCount} designers and {viewerCount} viewers.");
            Console.WriteLine("");
            
            Console.WriteLine($"The default UiPath Insights 2022.10 license includes unlimited viewer users, but only 10 designer users. If your organization has not purchased the additional user add-on, you may only have 10 designer users across your entire installation. {designerCount} designer users have been found for your organization.");
            Console.WriteLine("");
            Console.WriteLine("NOTES: ");
            Console.WriteLine("  - Users who are migrated will no longer be considered by future runs of this migration tool.");
            Console.WriteLine("  - Insights does not currently support groups. Please individually add those users.");
            Console.WriteLine("");
            Console.WriteLine("Keeping these limitations in mind, do you still want to migrate users?");
            Console.WriteLine("");

            int choice;
            while (true)
            {
                Console.WriteLine($"  [{MigrateAll}] Migrate all users and maintain designer roles");
                Console.WriteLine($"  [{MigrateViewers}] Migrate only users with viewer roles");
                Console.WriteLine($"  [{MigrateNone}] Do not migrate users");
                Console.WriteLine($"Enter selection: [{MigrateAll}-{MigrateNone}]");

                try
                {
                    // End of input is treated as choosing "do not migrate". Non-numeric text
                    // throws FormatException and out-of-range numbers throw ArgumentException.
                    // Both are caught below and the menu is shown again.
                    choice = int.Parse(Console.ReadLine()?.Trim() ?? MigrateNone.ToString());

                    if (choice < MigrateAll || choice > MigrateNone)
                    {
                        throw new ArgumentException();
                    }

                    break;
                }
                catch (Exception)
                {
                    Console.WriteLine("Unable to parse response");
                }
            }

            if (choice == MigrateNone)
            {
                Console.WriteLine("Terminating.");
                return ReturnCodeUserTerminated;
            }

            if (choice == MigrateViewers)
            {
                Console.WriteLine("Removing designers...");
                foreach (var list in migrationCandidates.Values)
                {
                    // Removes any user holding the Designer role, including users who are also
                    // viewers. The lists are changed in place, so MigrateUsers receives the
                    // filtered dictionary.
                    list.RemoveAll(u => u.Roles.Any(r => string.Equals(r.Name, "Designer")));
                };
            }

            // Skipped for the viewers-only choice, because designers have already been removed
            // there.
            if (choice == MigrateAll && designerCount > 10)
            {
                string result = "";
                // Loops until the trimmed input is exactly the uppercase "YES". The only other way
                // out is stopping the process.
                while (result.Trim() != "YES")
                {
                    Console.Write("We have detected that you have more than 10 designers to migrate. Please confirm that you have purchased additional licenses by typing YES (or Ctrl+C to terminate migration): ");
                    result = Console.ReadLine()?.Trim();
                }
            }

            Console.WriteLine("Proceeding with migration.");
            await migrator.MigrateUsers(migrationCandidates);
            Console.WriteLine("Migration complete.");
        }
        catch (Exception ex)
        {
            Console.WriteLine($"Something went wrong: {ex}");
            return ReturnCodeUnexpectedException;
        }
        finally
        {
            // Runs on every exit path, including the early returns. The pause is skipped when
            // input is redirected, so scripted runs don't block waiting for a key.
            if (!Console.IsInputRedirected)
            {
                Console.WriteLine("Press any key to exit...");
                Console.ReadKey();
            }
        }

        return ReturnCodeSuccess;
    }

    public static async Task<int> Main(string[] args)
    {
        // Options that parse successfully run the migration. Any parse failure reported by the
        // library maps to exit code 1.
        return await Parser.Default.ParseArguments<UserMigrationOptions>(args)
            .MapResult(
                async (UserMigrationOptions o) => await ExecuteMigration(o),
                errors => Task.FromResult(ReturnCodeUnexpectedException));
    }
}
