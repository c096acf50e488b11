/*
 * Starts the portal host: it builds the host, runs one-time startup work inside a service scope,
 * then blocks in host.Run. When either the ServiceFabric or the Msi feature flag is on, Looker
 * initialization is retried every 30 seconds until it succeeds, so startup waits with no limit.
 * The permissions database then gets EnsureCreated when no SQL connection string is configured,
 * and Migrate otherwise. CreateHostBuilder wires the logging providers and, on Service Fabric,
 * loads configuration from mounted key-per-file directories.
 */
using Common.Telemetry;
using Common.Util;
using InsightsPortal.Services;
using LicenseResourceManager.V1;
using Microsoft.AspNetCore;
using Microsoft.AspNetCore.Hosting;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using PermissionService.Model;
using System;
using System.Threading;

namespace InsightsPortal
{
    /// <summary>
    /// Insights portal
    /// </summary>
    public class Program
    {
        /// <summary>
        /// Delay between Looker initialization attempts, 30000 ms, which is 30 seconds.
        /// </summary>
        private const int RetrySleepTimeoutMilliseconds = 30000;

        /// <summary>
        /// Main entry point.
        /// </summary>
        /// <param name="args">Process arguments.</param>
        public static void Main(string[] args)
        {
            var host = CreateHostBuilder(args).Build();

            using (var scope = host.Services.CreateScope())
            {
                var config = scope.ServiceProvider.GetRequiredService<IConfiguration>();
                var logger = scope.ServiceProvider.GetRequiredService<ILogger<Program>>();

                // ToBooleanWithDefault falls back to false, so if both flags are missing, Looker
                // initialization is skipped here.
                if (ConfigParser.ToBooleanWithDefault(config["FeatureManagement:ServiceFabric"], false) ||
                    ConfigParser.ToBooleanWithDefault(config["FeatureManagement:Msi"], false))
                {
                    IPortalLookerClient client = scope.ServiceProvider.GetRequiredService<IPortalLookerClient>();
                    IInsightsTelemetryClient telemetryClient = scope.ServiceProvider.GetRequiredService<IInsightsTelemetryClient>();

                    // The loop has no attempt limit: each exception is logged and retried after
                    // the sleep, and the host does not run until initialization succeeds.
                    while (true)
                    {
                        try
                        {
                            // The call blocks on the async initialization because Main is
                            // synchronous.
                            LookerConnectionManager.InitializeAsync(config, client, telemetryClient).GetAwaiter().GetResult();
                            break;
                        }
                        catch (Exception ex)
                        {
                            logger.LogError(ex, "Failed to initialize Looker. Retrying");
                            Thread.Sleep(RetrySleepTimeoutMilliseconds);
                        }
                    }
                }

                // The context is resolved from the same scope, so it is disposed together with the
                // scope before host.Run.
                var context = scope.ServiceProvider.GetRequiredService<PermissionsDbContext>();
                //Set the configuration in CloudUtils
                CloudUtils.SetConfiguration(config);

                // An empty connection string selects EnsureCreated, which builds the schema
                // without migrations; with SQL Server configured, pending migrations are applied
                // instead.
                if (string.IsNullOrEmpty(config["sqlServer:connectionString"]))
                {
                    //For testing and functional tests, we use inmemory database
                    context.Database.EnsureCreated();
                }
                else
                {
                    if (!string.IsNullOrEmpty(config["sqlServer:commandTimeoutSeconds"]))
                    {
                        // Int32.Parse throws on a non-numeric value and would stop startup here;
                        // the timeout applies to this context and therefore to the migration
                        // below.
                        context.Database.SetCommandTimeout(Int32.Parse(config["sqlServer:commandTimeoutSeconds"]));
                    }
                    context.Database.Migrate();
                }
            }
            host.Run();
        }

        /// <summary>
        /// Create host builder.
        /// </summary>
        /// <param name="args">Command Line arguments.</param>
        /// <returns></returns>
        public static IHostBuilder CreateHostBuilder(string[] args) =>
            Host.CreateDefaultBuilder(args)
                .ConfigureLogging(logging =>
                {
                    logging.AddConsole();
                    logging.AddDebug();
                    logging.AddApplicationInsights();

                    // Actual instability, avoid on SF at least for now
#pragma warning disable CA1416
                    if (!CloudUtils.IsServiceFabric() && OperatingSystem.IsWindows())
                    {
                        // The event log provider is added only when the app is off Service Fabric
                        // and the operating system is Windows.
                        logging.AddEventLog();
                    }
#pragma warning restore CA1416
                })
                .ConfigureWebHostDefaults(webBuilder =>
                {
                    webBuilder.UseStartup<Startup>()
                        .ConfigureAppConfiguration((hostingContext, config) =>
                        {
                            if (CloudUtils.IsServiceFabric())
                            {
                                // Because optional is false, each of these directories must exist
                                // on Service Fabric or configuration building fails. Each file
                                // name becomes a key and its contents the value, and later sources
                                // override earlier ones for the same key.
                                config.AddKeyPerFile("/config/configmaps", optional: false);
                                config.AddKeyPerFile("/config/app-secrets", optional: false);
                                config.AddKeyPerFile("/config/looker-secrets", optional: false);
                                config.AddKeyPerFile("/config/generated-secrets", optional: false);
                                config.AddKeyPerFile("/config/identity-secrets", optional: false);
                            }
                    });
                });
    }
}
