// Stand-in servers for the outside hosts of the Insights services. Not part of the product:
// each server answers on its own loopback port what the programs' code calls, so that they run on this machine.
namespace StandIns
{
    public static class Program
    {
        /// <summary>Each stand-in: its name (the key of its port under "Ports" in appsettings.json) and its routes.</summary>
        public static readonly (string Name, Action<WebApplication> Map)[] Servers =
        {
            ("Identity", IdentityServer.Map),
            ("Looker", LookerServer.Map),
            ("Orchestrator", OrchestratorServer.Map),
            ("Licensing", LicensingServer.Map),
            ("Oms", OmsServer.Map),
            ("DataFactory", DataFactoryServer.Map),
            ("Snowflake", SnowflakeServer.Map),
            ("SendGrid", SendGridServer.Map),
        };

        public static async Task Main(string[] args)
        {
            var apps = await StartAsync(args);
            var smtp = apps[0].Configuration.GetSection("Smtp");
            var maildir = Path.Combine(Path.GetTempPath(), "insights-smtp");
            using var smtpServer = await SmtpServer.StartAsync(int.Parse(smtp["Port"]), smtp["UserName"], smtp["Password"], maildir);
            Console.WriteLine(smtpServer != null
                ? $"SMTP server on 127.0.0.1:{smtp["Port"]}, messages in {maildir}/new"
                : "SMTP server not started: it needs Debian's python3-aiosmtpd (apt-get install python3-aiosmtpd)");
            Console.WriteLine("Stand-ins running; Ctrl+C stops them.");
            await Task.WhenAll(apps.Select(app => app.WaitForShutdownAsync()));
        }

        /// <summary>Starts every stand-in on its port; tests call this too.</summary>
        public static async Task<List<WebApplication>> StartAsync(string[] args)
        {
            var apps = new List<WebApplication>();
            foreach (var (name, map) in Servers)
            {
                var builder = WebApplication.CreateBuilder(new WebApplicationOptions
                {
                    Args = args,
                    ContentRootPath = AppContext.BaseDirectory,
                });
                builder.Configuration.AddJsonFile(Path.Combine(AppContext.BaseDirectory, "StandIns.appsettings.json"), optional: true)
                    .AddCommandLine(args);
                var port = builder.Configuration[$"Ports:{name}"];
                builder.WebHost.UseUrls($"http://127.0.0.1:{port}");
                var app = builder.Build();
                map(app);
                await app.StartAsync();
                Console.WriteLine($"{name} stand-in on http://127.0.0.1:{port}");
                apps.Add(app);
            }
            return apps;
        }
    }
}
