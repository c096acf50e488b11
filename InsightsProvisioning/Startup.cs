/*
 * Sets up the provisioning service in several parts. MVC is limited to this assembly's controllers
 * and uses Newtonsoft with string enums, and JWT bearer authentication uses the authority at
 * Cis:url. The tenant-instance and permission databases fall back to memory when no connection
 * string is set. The provisioning worker, the ordered feature steps, the outbound clients and,
 * when enabled, the Quartz jobs are also registered. The OMS, permission and Orchestrator clients
 * are named HttpClients whose primary handler is a UiPathHttpMessageHandler built from Cis:url, a
 * scope per client and one shared client credential.
 */
using Common.Util;
using Insights.Data.Snowflake.DataAccess;
using Insights.Data.Snowflake.Helpers;
using InsightsPortal.Permission;
using InsightsProvisioning.Common;
using InsightsProvisioning.Controllers;
using InsightsProvisioning.Features;
using InsightsProvisioning.Jobs;
using InsightsProvisioning.Models;
using InsightsProvisioning.OMS;
using InsightsProvisioning.Services;
using InsightsProvisioning.Workers;
using LookerCommon;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Mvc.ApplicationParts;
using Microsoft.Azure.Management.DataFactory;
using Microsoft.EntityFrameworkCore;
using Microsoft.Rest;
using OrchestratorCommon.Orchestrator;
using Permission;
using PermissionService.Controllers;
using PermissionService.Model;
using Polly;
using Polly.Extensions.Http;
using Quartz;
using UiPath.Services.ClientAuthenticationModule;

namespace InsightsProvisioning;

public class Startup
{
    public Startup(IConfiguration configuration)
    {
        Configuration = configuration;
        // A missing or empty AppSettings:useSsl means true. Any other value must parse as a
        // boolean or bool.Parse throws and startup fails: 'false' gives false, while 'no' throws.
        UseSsl = string.IsNullOrEmpty(Configuration["AppSettings:useSsl"]) || bool.Parse(Configuration["AppSettings:useSsl"]);
    }

    public IConfiguration Configuration { get; }
    public bool UseSsl { get; }

    public void ConfigureServices(IServiceCollection services)
    {
        // The DTOs give their enums as strings with Newtonsoft's StringEnumConverter
        services.AddControllers()
            .AddNewtonsoftJson(options => options.SerializerSettings.Converters.Add(new Newtonsoft.Json.Converters.StringEnumConverter()))
            .ConfigureApplicationPartManager(manager =>
            {
                // only this service's controllers, not those of the permission service library
                foreach (var part in manager.ApplicationParts.OfType<AssemblyPart>().Where(p => p.Assembly != typeof(Startup).Assembly).ToList())
                {
                    // The parts are copied into a list first, because removing items while
                    // enumerating the same collection would throw.
                    manager.ApplicationParts.Remove(part);
                }
            });

        services.AddApplicationInsightsTelemetry();
        services.AddSingleton<Util.Telemetry.ITelemetryClient, Util.Telemetry.AppInsightsTelemetryClient>();
        // The portal's telemetry interface resolves to the same singleton as ITelemetryClient, so
        // both share one instance. This compiles only because ITelemetryClient converts implicitly
        // to IInsightsTelemetryClient.
        services.AddSingleton<global::Common.Telemetry.IInsightsTelemetryClient>(p => p.GetRequiredService<Util.Telemetry.ITelemetryClient>());

        services.AddAuthentication(JwtBearerDefaults.AuthenticationScheme)
            .AddJwtBearer(options =>
            {
                options.Authority = Configuration["Cis:url"];
                // Authority metadata may be fetched over plain HTTP only when UseSsl is false.
                options.RequireHttpsMetadata = UseSsl;
                // With the audience unchecked, a token from this authority passes when its
                // signature, issuer and lifetime are valid, whatever audience it names.
                options.TokenValidationParameters.ValidateAudience = false;
            });

        services.AddDbContext<TenantInstanceContext>(options =>
        {
            if (string.IsNullOrEmpty(Configuration["SqlServer:connectionString"]))
            {
                // Without a connection string, tenant instances live in process memory and are
                // lost on restart.
                options.UseInMemoryDatabase("TenantInstanceDb");
            }
            else
            {
                options.UseSqlServer(Configuration["SqlServer:connectionString"]);
            }
        });

        services.AddScoped<ITenantServiceInstanceManagementController, TenantServiceInstanceManagementController>();
        services.AddSingleton<IProvisioningWorker, AsyncProvisioningWorker>();
        // The hosted service is resolved through the IProvisioningWorker registration, so the
        // background loop and the injected worker are one object. Calling
        // AddHostedService<AsyncProvisioningWorker>() directly would create a second instance.
        services.AddHostedService(p => (AsyncProvisioningWorker)p.GetRequiredService<IProvisioningWorker>());

        // The features run in this order; OMS hears of the new status last, once the others are done
        AddFeature<SnowflakePerTenantFeature>(services);
        AddFeature<SnowflakeFeatureStatusFeature>(services);
        AddFeature<DataFactoryFeature>(services);
        AddFeature<PermissionRoleFeature>(services);
        AddFeature<LookerUserFeature>(services);
        AddFeature<OmsFeature>(services);

        ConfigureClients(services);
        ConfigurePermissions(services);
        ConfigureBackgroundJobs(services);
    }

    public void Configure(IApplicationBuilder app, IWebHostEnvironment env)
    {
        if (env.IsDevelopment())
        {
            app.UseDeveloperExceptionPage();
        }

        app.UseRouting();
        app.UseAuthentication();
        app.UseAuthorization();
        app.UseEndpoints(endpoints => endpoints.MapControllers());
    }

    /// <summary>
    /// Registers T once as a singleton and exposes that same instance under each feature interface
    /// it implements, so a step that both enables and deletes is one object with shared state.
    /// Resolving IEnumerable of a feature interface yields the features in registration order,
    /// which is the order of the calls above.
    /// </summary>
    private static void AddFeature<T>(IServiceCollection services) where T : class
    {
        services.AddSingleton<T>();
        if (typeof(IEnableFeature).IsAssignableFrom(typeof(T)))
        {
            services.AddSingleton(p => (IEnableFeature)p.GetRequiredService<T>());
        }
        if (typeof(IDisableFeature).IsAssignableFrom(typeof(T)))
        {
            services.AddSingleton(p => (IDisableFeature)p.GetRequiredService<T>());
        }
        if (typeof(IDeleteFeature).IsAssignableFrom(typeof(T)))
        {
            services.AddSingleton(p => (IDeleteFeature)p.GetRequiredService<T>());
        }
    }

    private void ConfigureClients(IServiceCollection services)
    {
        // One credential serves every outbound client; only the scope passed to S2SHandler
        // differs.
        var s2sCredentials = new UiPathClientCredentials(Configuration["Cis:S2S:clientId"], Configuration["Cis:S2S:clientSecret"]);
        // Each call builds a new handler with a LoggerFactory of its own, separate from the
        // application's logging setup.
        UiPathHttpMessageHandler S2SHandler(string scope) =>
            new UiPathHttpMessageHandler(new Uri(Configuration["Cis:url"]), scope, s2sCredentials, new Logger<UiPathHttpClient>(new LoggerFactory()));

        // IHttpClientFactory calls the handler factory whenever it builds a new handler chain, so
        // a handler lasts only as long as the factory keeps that chain.
        services.AddHttpClient("Oms", client => client.BaseAddress = new Uri(Configuration["Oms:url"]))
            .ConfigurePrimaryHttpMessageHandler(() => S2SHandler("OMS"));
        // HttpOmsClient receives the factory and the name "Oms" so that it can create the
        // configured client itself, along with the default retry policy.
        services.AddSingleton<IOmsClient>(p => new HttpOmsClient(
            p.GetRequiredService<IHttpClientFactory>(), GetRetryPolicy(), "Oms", p.GetRequiredService<ILogger<HttpOmsClient>>()));

        services.AddSingleton<IDbConnectionProvider>(new SnowflakeDbConnectionProvider(Configuration, Configuration["Snowflake:password"]));
        services.AddSingleton<SnowflakeCommandManager>();
        services.AddSingleton<SnowflakeScriptsProvider>();

        // TokenCredentials asks DataFactoryTokenProvider for a header on each request of the
        // management client.
        services.AddSingleton<IDataFactoryManagementClient>(p => new DataFactoryManagementClient(
            new Uri(Configuration["DataFactory:url"]),
            new TokenCredentials(new DataFactoryTokenProvider(Configuration, p.GetRequiredService<IHttpClientFactory>())))
        {
            SubscriptionId = Configuration["DataFactory:subscriptionId"]
        });

        services.AddSingleton<IPermissionConfiguration, PermissionConfiguration>();
        // Permission calls use the Insights scope. PermissionClient is a singleton, so it keeps
        // the one HttpClient created when it is first resolved.
        services.AddHttpClient("Permission").ConfigurePrimaryHttpMessageHandler(() => S2SHandler("Insights"));
        services.AddSingleton<IPermissionClient>(p => new PermissionClient(
            p.GetRequiredService<IPermissionConfiguration>(), p.GetRequiredService<IHttpClientFactory>().CreateClient("Permission")));

        services.AddSingleton<TransientErrorPolicy>();
        // AddHttpClient registers HttpsLookerClient as a transient typed client that gets its
        // HttpClient from the factory.
        services.AddHttpClient<IHttpsLookerClient, HttpsLookerClient>();

        services.AddHttpClient("Orchestrator").ConfigurePrimaryHttpMessageHandler(() => S2SHandler("OR.Administration"));
        // Transient, so each resolution gets a new client from the factory, with BaseUrl read from
        // configuration at that moment.
        services.AddTransient<ITenantsClient>(p => new TenantsClient(p.GetRequiredService<IHttpClientFactory>().CreateClient("Orchestrator"))
        {
            BaseUrl = Configuration["CloudPlatform:base_url"]
        });
        services.AddTransient<IFeaturesClient>(p => new FeaturesClient(p.GetRequiredService<IHttpClientFactory>().CreateClient("Orchestrator"))
        {
            BaseUrl = Configuration["CloudPlatform:base_url"]
        });
    }

    /// <summary>
    /// Default roles of a new tenant go straight into the portal's permission database (PermissionSqlServer:connectionString)
    /// </summary>
    private void ConfigurePermissions(IServiceCollection services)
    {
        // The features live as long as the worker: each gets its own context
        services.AddDbContext<PermissionsDbContext>(options =>
        {
            if (string.IsNullOrEmpty(Configuration["PermissionSqlServer:connectionString"]))
            {
                // Without PermissionSqlServer:connectionString, roles go to an in-memory store
                // named PermissionDb, separate from TenantInstanceDb.
                options.UseInMemoryDatabase("PermissionDb");
            }
            else
            {
                options.UseSqlServer(Configuration["PermissionSqlServer:connectionString"]);
            }
        }, ServiceLifetime.Transient, ServiceLifetime.Singleton);
        // RoleController comes from the permission service library and is used here as a plain
        // service; the application part filter above keeps it out of routing.
        services.AddTransient<IRoleController, RoleController>();

        // Provisioning only populates the default roles: it has no users to set up nor admins to check
        services.AddTransient(p => new PermissionsSetupHelper(
            p.GetRequiredService<IRoleController>(), null, null, p.GetRequiredService<global::Common.Telemetry.IInsightsTelemetryClient>()));
    }

    private void ConfigureBackgroundJobs(IServiceCollection services)
    {
        // With false as the default, jobs run only when BackgroundJobs:enabled says so.
        if (!ConfigParser.ToBooleanWithDefault(Configuration["BackgroundJobs:enabled"], false))
        {
            return;
        }

        services.AddQuartz(q =>
        {
            AddQuartzJob<RetryFailedProvisioningTasksJob>(q, Configuration["BackgroundJobs:RetryFailedProvisioningTasksJobCron"]);
            AddQuartzJob<TelemetryJob>(q, Configuration["BackgroundJobs:TelemetryJobCron"]);
            AddQuartzJob<OrchestratorTenantJob>(q, Configuration["BackgroundJobs:OrchestratorTenantJobCron"]);
        });
        // On shutdown the host waits for running jobs to finish.
        services.AddQuartzHostedService(q => q.WaitForJobsToComplete = true);
    }

    /// <summary>
    /// A job runs on its cron schedule; a job without one does not run
    /// </summary>
    private static void AddQuartzJob<T>(IServiceCollectionQuartzConfigurator q, string cronString) where T : IJob
    {
        if (string.IsNullOrEmpty(cronString))
        {
            return;
        }

        // The job's class name is its key, so each job type can be added only once. The trigger is
        // named after the key, for example DEFAULT.TelemetryJob-trigger.
        var jobKey = new JobKey(typeof(T).Name);
        q.AddJob<T>(opts => opts.WithIdentity(jobKey));
        // Quartz reads cronString in its own cron format, which includes a seconds field, and an
        // invalid expression throws.
        q.AddTrigger(opts => opts
            .ForJob(jobKey)
            .WithIdentity($"{jobKey}-trigger")
            .WithCronSchedule(cronString));
    }

    private static IAsyncPolicy<HttpResponseMessage> GetRetryPolicy(int retryCount = 3)
    {
        // HandleTransientHttpError covers HttpRequestException and 5xx and 408 replies. Waits are
        // 2^attempt seconds, so the default three retries wait 2, 4 and 8 seconds, for four
        // attempts in all.
        return HttpPolicyExtensions
            .HandleTransientHttpError()
            .WaitAndRetryAsync(retryCount, retryAttempt => TimeSpan.FromSeconds(Math.Pow(2, retryAttempt)));
    }
}
