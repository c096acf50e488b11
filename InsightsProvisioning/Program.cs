/*
 * Builds and runs the web host, first passing the resolved configuration to CloudUtils and
 * applying pending EF Core migrations for TenantInstanceContext when a SQL Server connection
 * string is set. The host builder adds several logging providers. When the IsServiceFabric
 * environment variable equals "true" in any letter case, it also adds key-per-file configuration
 * directories before Startup runs.
 */
using Common.Util;
using InsightsProvisioning.Models;
using Microsoft.EntityFrameworkCore;

namespace InsightsProvisioning;

public class Program
{
    public static void Main(string[] args)
    {
        var host = CreateHostBuilder(args).Build();

        // The scope is needed to resolve the scoped DbContext. It stays open until host.Run
        // returns, because the run call sits inside the using block.
        using (var scope = host.Services.CreateScope())
        {
            var configuration = scope.ServiceProvider.GetRequiredService<IConfiguration>();
            // Called before the migration and before host.Run, so the configuration is handed over
            // before any request is served.
            CloudUtils.SetConfiguration(configuration);

            // Create model database only when an actual database with a connection string is used (i.e. not for tests)
            if (!string.IsNullOrEmpty(configuration["SqlServer:connectionString"]))
            {
                var logger = scope.ServiceProvider.GetRequiredService<ILogger<Program>>();
                var db = scope.ServiceProvider.GetRequiredService<TenantInstanceContext>();
                try
                {
                    db.Database.Migrate();
                }
                catch (Exception e)
                {
                    logger.LogCritical(e, "Failed to create database");
                    // Rethrowing stops Main here, so the host never starts against a database
                    // whose migration failed.
                    throw;
                }
            }

            host.Run();
        }
    }

    public static IHostBuilder CreateHostBuilder(string[] args)
        =>
            Host.CreateDefaultBuilder(args)
                .ConfigureLogging(
                    logging =>
                    {
                        logging.AddAzureWebAppDiagnostics();
                        logging.AddConsole();
                        logging.AddDebug();
                        // AddEventLog is only available on Windows, so the OS check keeps it from
                        // being called on other platforms.
                        if (!CloudUtils.IsServiceFabric() && OperatingSystem.IsWindows())
                        {
                            logging.AddEventLog();
                        }
                        logging.AddApplicationInsights();
                    }
                )
                .ConfigureWebHostDefaults(
                    webBuilder =>
                        webBuilder
                           .ConfigureAppConfiguration(
                                (hostingContext, config) =>
                                {
                                    // Reading environment variables from SF manifest file
                                    var isServiceFabric = string.Equals(
                                        "true",
                                        Environment.GetEnvironmentVariable("IsServiceFabric"),
                                        StringComparison.OrdinalIgnoreCase
                                    );

                                    if (isServiceFabric)
                                    {
                                        // Each file in the directory becomes a key, and its
                                        // contents become the value. Because optional is false,
                                        // building the configuration fails if the directory is
                                        // missing. These sources are added after the defaults, so
                                        // their keys override earlier values.
                                        config.AddKeyPerFile(directoryPath: "/config/configmaps", optional: false);
                                        config.AddKeyPerFile(directoryPath: "/config/app-secrets", optional: false);
                                        config.AddKeyPerFile(directoryPath: "/config/looker-secrets", optional: false);
                                        config.AddKeyPerFile(directoryPath: "/config/identity-secrets", optional: false);
                                    }
                                }
                            )
                           .UseStartup<Startup>()
                );
}
