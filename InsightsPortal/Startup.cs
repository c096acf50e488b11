/*
 * Builds the ASP.NET Core host for the portal: ConfigureServices registers every dependency, and
 * Configure wires the HTTP request pipeline. The constructor reads three configuration flags once:
 * SSL, MSI and Service Fabric. Those flags are then consulted from both phases and from helper
 * methods, so they act as shared startup state. ConfigureServices picks exactly one data backend,
 * sets up two JWT bearer schemes and an authorization policy, then delegates background jobs,
 * permission/licensing and orchestrator registrations to their own methods. Configure orders
 * middleware so that path-base handling, redirects and the API handlers run before the single-page
 * app, which catches whatever GET requests remain.
 */
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.Net.Http;
using System.Threading.Tasks;
using PermissionService;
using PermissionService.AuthZ;
using Microsoft.ApplicationInsights;
using Microsoft.ApplicationInsights.AspNetCore.Extensions;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.ApplicationInsights.Extensibility;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Primitives;
using Microsoft.OpenApi.Models;
using Newtonsoft.Json;
using Swashbuckle.AspNetCore.Swagger;
using Swashbuckle.AspNetCore.SwaggerGen;
using Swashbuckle.AspNetCore.SwaggerUI;
using PermissionService.Exceptions;
using Looker.SDK.API40;
using Looker.SDK.Utils;
using Looker.RTL;
using InsightsPortal.MetadataContext;
using InsightsPortal.MetadataContext.Snowflake;
using InsightsPortal.MetadataContext.SqlServer;
using InsightsPortal.Looker;
using InsightsPortal.DataAccess;
using InsightsPortal.DataAccess.SqlServer;
using InsightsPortal.DataAccess.Snowflake;
using InsightsPortal.Services;
using Microsoft.AspNetCore.Diagnostics;
using System.Security.Claims;
using InsightsPortal.ValidationMiddlewares;
using InsightsPortal.JsonCustomFields;
using Provisioning;
using InsightsPortal.Email;
using InsightsPortal.Email.Handlers;
using System.Net.Mail;
using Microsoft.AspNetCore.SpaServices;
using Polly;
using Polly.Extensions.Http;
using System.Linq;
using Common.S2SAuthZ;
using UiPath.IdentityServer.Client;
using UiPath.Services.ClientAuthenticationModule;
using Microsoft.AspNetCore.Authentication;
using System.Reflection;
using Common.Util;
using Looker.RTL.Session;
using Microsoft.AspNetCore.Rewrite;
using Microsoft.FeatureManagement;
using OrchestratorCommon.Orchestrator;
using OrchestratorCommon.Orchestrator.Services;
using Serilog;
using OrchestratorCommon.Orchestrator.Factory;
using Quartz;
using Microsoft.Extensions.Caching.Memory;
using PermissionService.Directory;
using PermissionService.Jobs;
using PermissionService.Licensing;
using LicenseAccountant;
using LicenseResourceManager;
using PermissionService.Controllers;
using InsightsPortal.CIS;
using InsightsPortal.Permission;
using InsightsPortal.Provisioning;
using InsightsPortal.RestClient;
using LookerCommon;


namespace InsightsPortal
{
    public class Startup
    {
        /// <summary>
        /// Derives the deployment flags once, so every later check in both startup phases sees the
        /// same values.
        /// </summary>
        public Startup(IConfiguration configuration)
        {
            Configuration = configuration;
            // A missing or empty setting means SSL is on. Any other value goes through bool.Parse,
            // so a value other than true/false (case-insensitive) throws at startup.
            UseSsl = string.IsNullOrEmpty(Configuration["AppSettings:useSsl"]) || bool.Parse(Configuration["AppSettings:useSsl"]);
            // Both feature flags default to false when absent; MSI and Service Fabric are treated
            // as on-premises modes further down.
            IsMsi = ConfigParser.ToBooleanWithDefault(Configuration["FeatureManagement:Msi"], false);
            IsServiceFabric = ConfigParser.ToBooleanWithDefault(Configuration["FeatureManagement:ServiceFabric"], false);
        }


        public IConfiguration Configuration { get; }
        /// <summary>
        /// Settable, unlike the other flags; it drives both RequireHttpsMetadata on the JWT schemes
        /// and whether HTTPS redirection runs.
        /// </summary>
        public bool UseSsl { get; set; }
        public bool IsMsi { get; }
        public bool IsServiceFabric { get; }


        // This method gets called by the runtime. Use this method to add services to the container.
        public void ConfigureServices(IServiceCollection services)
        {
            // Serilog is attached only in MSI mode, configured entirely from the configuration
            // sections. dispose: true hands the logger's lifetime to the logging provider.
            if (IsMsi)
            {
                var loggerConfiguration = new LoggerConfiguration()
                    .ReadFrom.Configuration(Configuration)
                    ;
                var serilogLogger = loggerConfiguration.CreateLogger();
                services.AddLogging(builder => builder.AddSerilog(logger: serilogLogger, dispose: true));
            }

            services.AddFeatureManagement();

            // Controllers are resolved from the container, so their constructor dependencies must
            // be registered here. StringEnumConverter makes enums travel as their names rather
            // than numbers.
            services.AddMvc()
                .AddControllersAsServices()
                .AddNewtonsoftJson(options =>
                {
                    options.SerializerSettings.Converters.Add(new Newtonsoft.Json.Converters.StringEnumConverter());
                });

            services.AddApplicationInsightsTelemetry(aiOptions =>
            {
                // By default, Application Insights uses adaptive sampling to preserve the amount of exceptions and server diagnostics included in log messages. 
                // That means not every log message generated on the backend will be written to AI. 
                aiOptions.EnableAdaptiveSampling = false;
            });

            // Two separate AddSingleton calls for ClientSettings yield one instance per interface,
            // not a shared one.
            services.AddSingleton<IApiSettings, ClientSettings>();
            services.AddSingleton<ITransportSettings, ClientSettings>();
            services.AddSingleton<ITransport, Transport>();
            services.AddSingleton<IAuthSession, AuthSession>();
            services.AddSingleton<Looker40SDK>();
            services.AddSingleton<IMetadataHandler, MetadataHandler>();

            // Captured by the LookerAttributesHandler factory below. That factory runs lazily, so
            // the value it sees is whatever the backend selection leaves here.
            bool enableJsonCustomFieldsInBackground = false;

            // Backend selection is exclusive and ordered: the Snowflake flag wins even when a SQL
            // Server data connection string is also present.
            if (ConfigParser.ToBooleanWithDefault(Configuration["Snowflake:enabled"], false))
            {
                services.AddSingleton<IDataAccessor, SnowflakeAccessor>();
                services.AddSingleton<IQueryCommandFactory, SnowflakeQueryCommandFactory>(p => new SnowflakeQueryCommandFactory());
                services.AddSingleton<IInsightsQuery, SnowflakeInsightsQuery>();
                services.AddSingleton<RoiInsightsQuery, SnowflakeRoiInsightsQuery>();
                // Registered only on this branch, so anything that depends on it can resolve only
                // when the Snowflake flag is on.
                services.AddSingleton<IStartSnowflakeWarehouse, StartSnowflakeWarehouse>();
            }
            else if (!string.IsNullOrEmpty(Configuration["dataSqlServer:connectionString"]))
            {
                services.AddSingleton<IDataAccessor, SqlServerAccessor>();
                services.AddSingleton<IQueryCommandFactory, SqlServerQueryCommandFactory>(p => new SqlServerQueryCommandFactory());
                services.AddSingleton<IInsightsQuery, SqlInsightsQuery>();
                services.AddSingleton<RoiInsightsQuery, SqlRoiInsightsQuery>();

                // Only the SQL Server branch enables background JSON custom-field handling.
                enableJsonCustomFieldsInBackground = true;
                // A static assignment, so it applies process-wide; the Snowflake branch leaves the
                // static at its existing value.
                JsonCustomField.SchemaType = DataAccess.SchemaType.SqlServer;
            }
            else
            {
                // Fails startup instead of running with no data accessor registered.
                throw new Exception("Neither Snowflake:enabled nor dataSqlServer:connectionString are set. Portal cannot start, please check configuration.");
            }

            // A factory is used because the constructor takes the backend-dependent boolean, which
            // the container could not supply by itself.
            services.AddSingleton<ILookerAttributesHandler, LookerAttributesHandler>(x =>
            {
                return new LookerAttributesHandler(
                    x.GetRequiredService<IPortalLookerClient>(),
                    x.GetRequiredService<Common.Telemetry.IInsightsTelemetryClient>(),
                    enableJsonCustomFieldsInBackground);
            });

            services.AddSingleton<IJsonCustomFieldsHandler, JsonCustomFieldsHandler>();
            services.AddSingleton<IJsonCustomFieldsDB, JsonCustomFieldsDB>();

            services.AddSingleton<ITelemetryInitializer, Util.Telemetry.CustomDimensionTelemetryInitializer>();
            services.AddSingleton<Util.Telemetry.ITelemetryClient, Util.Telemetry.AppInsightsTelemetryClient>();
            // Each interface gets its own AppInsightsTelemetryClient singleton, because the two
            // registrations are independent.
            services.AddSingleton<Common.Telemetry.IInsightsTelemetryClient, Util.Telemetry.AppInsightsTelemetryClient>();

            services.AddSingleton<InsightsProvisioning.Common.TransientErrorPolicy>();

            services.AddScoped<ApiHelpers>();
            services.AddScoped<AuthorizationHelper>();

            services.AddHttpContextAccessor();

            // Round-tripping through Uri normalizes the URL; for instance, a host-only address
            // gains a trailing slash. It also throws if Cis:url is missing or malformed. The
            // result is later used as both Authority and ValidIssuer, so it must match the token's
            // iss claim exactly.
            string identityEndpoint = new Uri(Configuration["Cis:url"]).ToString();
            // Must be in the container because the CIS scheme below names this type through
            // EventsType, and the handler resolves it from DI per request.
            services.AddTransient<S2SAuthorizationJwtBearerEvents>();

            var s2sCredentials = new UiPathClientCredentials(Configuration["Cis:S2S:clientId"], Configuration["Cis:S2S:clientSecret"]);
            // The named client's primary handler is built with the S2S client credentials, so
            // calls made through it are authenticated service-to-service.
            services.AddHttpClient("IdentityServerClient").ConfigurePrimaryHttpMessageHandler(() =>
                new UiPathHttpMessageHandler(new Uri(identityEndpoint), "IdentityServerApi Directory", s2sCredentials, new Microsoft.Extensions.Logging.Logger<UiPathHttpClient>(new Microsoft.Extensions.Logging.LoggerFactory()))
            );

            // Creates the client from the named registration above so it inherits that handler;
            // BaseUri is pinned to the same normalized identity endpoint.
            services.AddSingleton<IIdentityServerApi, IdentityServerApi>(p =>
            {
                HttpClient httpClient = p.GetRequiredService<IHttpClientFactory>().CreateClient("IdentityServerClient");

                return new IdentityServerApi(httpClient, false)
                {
                    BaseUri = new Uri(identityEndpoint)
                };
            });

            if (IsMsi)
            {
                // AddHttpClient<IProvisioningClient>() and the typed registration two lines down
                // share one client name, derived from the interface type. Their settings therefore
                // combine: the credential handler from here plus the retry policy from below.
                services.AddHttpClient<global::Provisioning.IProvisioningClient>().ConfigurePrimaryHttpMessageHandler(() =>
                    new UiPathHttpMessageHandler(new Uri(Configuration["Cis:url"]), "Insights", s2sCredentials, new Microsoft.Extensions.Logging.Logger<UiPathHttpClient>(new Microsoft.Extensions.Logging.LoggerFactory()))
                );
                services.AddSingleton<global::Provisioning.IProvisioningConfiguration>(new global::Provisioning.ProvisioningConfiguration(() => Configuration["Provisioning:url"]));
                services.AddHttpClient<global::Provisioning.IProvisioningClient, global::Provisioning.ProvisioningClient>().AddPolicyHandler(GetRetryPolicy());
            }
			else
            {
                // Outside MSI, provisioning calls go to NoOpProvisioningClient instead.
                services.AddHttpClient<global::Provisioning.IProvisioningClient, NoOpProvisioningClient>();
            }

            // Email handling treats MSI and Service Fabric alike as on-premises.
            var IsOnPrem = IsMsi || IsServiceFabric;
            services.AddSingleton<IEmailServiceHandler>(provider =>
            {
                return EmailStartupConfig.ConfigEmailHandler(Configuration, IsOnPrem, provider);
            });

			services.AddSingleton<IAuthorizationChecker, CisAuthorizationChecker>();

			services.AddScoped<IRoleController, RoleController>();
            services.AddScoped<IUserController, UserController>();

            services.AddScoped<PermissionsSetupHelper>();

			// Bearer is the default scheme, so endpoints without an explicit scheme authenticate
			// against the first handler below.
			var authenticationBuilder = services.AddAuthentication("Bearer");

            // Registered under the default name Bearer. It checks lifetime, signature, issuer and
            // audience, using the same values as Authority and Audience so all of them stay
            // consistent.
            authenticationBuilder.AddJwtBearer(options =>
            {
                options.Authority = identityEndpoint;
                options.Audience = Configuration["Cis:Implicit:scope"];
                options.RequireHttpsMetadata = UseSsl;
                options.TokenValidationParameters = new Microsoft.IdentityModel.Tokens.TokenValidationParameters
                {
                    ValidateLifetime = true,
                    ValidateAudience = true,
                    ValidateIssuerSigningKey = true,
                    ValidateIssuer = true,
                    ValidIssuer = options.Authority,
                    ValidAudience = options.Audience,
                };

                // Successful validation hands off to a shared handler that also receives the MSI
                // flag; challenges go to the failure handler.
                options.Events = new JwtBearerEvents
                {
                    OnTokenValidated = context => JwtAuthEventHandlers.OnTokenValidated(context, IsMsi),
                    OnChallenge = context => JwtAuthEventHandlers.OnTokenValidationFailed(context),
                };
            });

            // A second scheme, CIS, trusts the same authority but skips audience validation. Its
            // events come from S2SAuthorizationJwtBearerEvents, resolved from DI.
            authenticationBuilder.AddJwtBearer(authenticationScheme: "CIS",
                (options) =>
                {
                    options.Authority = identityEndpoint;
                    options.RequireHttpsMetadata = UseSsl;
                    options.TokenValidationParameters = new Microsoft.IdentityModel.Tokens.TokenValidationParameters()
                    {
                        ValidateAudience = false
                    };

                    // Produces a WWW-Authenticate value of the form Bearer realm="<identity
                    // endpoint>".
                    options.Challenge = @"Bearer realm=""" + identityEndpoint + @"""";
                    options.EventsType = typeof(S2SAuthorizationJwtBearerEvents);
                });

            services.AddAuthorization(options =>
            {
                // The default policy name carries one PolicyResourceRequirement for the insights
                // resource. It is satisfied by whichever registered IAuthorizationHandler services
                // handle that requirement.
                options.AddPolicy(name: PolicyAuthorizeAttribute.DefaultPolicyName, policy:
                new AuthorizationPolicyBuilder()
                    .AddRequirements(new PolicyResourceRequirement("insights"))
                    .Build());
            });

            // Both checkers are registered under one interface. Resolving
            // IEnumerable<IPermissionChecker> yields both in this order, while resolving a single
            // IPermissionChecker yields the last one, LicenseChecker.
            services.AddScoped<IPermissionChecker, PermissionChecker>();
            services.AddScoped<IPermissionChecker, LicenseChecker>();
            services.AddScoped<IAuthorizationHandler, PolicyAuthorizationHandler>();

            services.AddSingleton<IS2SAuthZPermissionConfigReader, InsightsPortalS2SAuthZPermissionConfigReader>();
            services.AddSingleton<IS2SAuthZChecker, S2SAuthZChecker>();

            // These helpers only add registrations, so their order relative to each other does not
            // matter. They do read the same Configuration and GetRetryPolicy.
            ConfigureBackgroundJobs(services);
            ConfigurePermissionService(services);
            ConfigureOrchestratorRelated(services);

            // Adds the assembly that holds RoleController as an application part, so its
            // controllers are discovered alongside the portal's own.
            var assembly = typeof(RoleController).Assembly;
            services.AddControllersWithViews().AddApplicationPart(assembly);

            services.AddHttpClient<IHttpsLookerClient, HttpsLookerClient>();
            services.AddSingleton<IPortalLookerClient, PortalLookerClient>();
            // A cookie-enabled primary handler keeps cookies in that pooled handler instance.
            // Clients created from the same handler share them, and they are lost when the factory
            // recycles it.
            services.AddHttpClient<ILookerInternalClient, LookerInternalClient>().
                ConfigurePrimaryHttpMessageHandler(() =>
                {
                    return new HttpClientHandler() { UseCookies = true };
                });

            services.AddSpaStaticFiles(configuration =>
            {
                // Compiled React assets are served from ClientApp/build; the SPA middleware at the
                // end of the pipeline falls back to them.
                configuration.RootPath = "ClientApp/build";
            });

            services.AddSwaggerGen(swaggerOption =>
            {
                swaggerOption.SwaggerDoc("v1", new OpenApiInfo { Title = "Insights Service Apis", Version = "v1" });
                swaggerOption.SwaggerDoc("Portal", new OpenApiInfo { Title = "Insights Portal Service Apis", Version = "Portal" });
                swaggerOption.SwaggerDoc("Permissions", new OpenApiInfo { Title = "Insights Permissions S2S Apis", Version = "Permissions" });
                swaggerOption.SwaggerDoc("PermissionsJwt", new OpenApiInfo { Title = "Insights Permissions Client Apis", Version = "PermissionsJwt" });
                // The security definition and the global requirement referencing bearerAuth make
                // Swagger UI send the entered JWT with every operation.
                swaggerOption.AddSecurityDefinition("bearerAuth", new OpenApiSecurityScheme
                {
                    Name = "bearerAuth",
                    Scheme = "bearer",
                    Type = SecuritySchemeType.Http,
                    BearerFormat = "JWT",
                    In = ParameterLocation.Header
                });
                swaggerOption.AddSecurityRequirement(new OpenApiSecurityRequirement
                {
                    {
                        new OpenApiSecurityScheme
                        {
                            Reference = new OpenApiReference
                            {
                                Type = ReferenceType.SecurityScheme,
                                Id = "bearerAuth"
                            }
                        },
                        Array.Empty<string>()
                    }
                });
                swaggerOption.DescribeAllParametersInCamelCase();
                // Full type names as schema ids avoid collisions between same-named DTOs in
                // different namespaces.
                swaggerOption.CustomSchemaIds(x => x.FullName);
            });

            services.AddHealthChecks();
		}

        // This method gets called by the runtime. Use this method to configure the HTTP request pipeline.
        public void Configure(IApplicationBuilder app, IWebHostEnvironment env)
        {
            // In MSI mode a /insights prefix is stripped from incoming paths and moved into
            // PathBase; the rewrite rule below depends on that.
            if (IsMsi)
            {
                app.UsePathBase("/insights");
            }

            if (env.IsDevelopment())
            {
                // For local testing, to resemble the url behind cloud
                var accountName = Configuration["RequestHeaders:accountName"];
                var tenantName = Configuration["RequestHeaders:tenantName"];
                // In development the cloud-style /{account}/{tenant}/insights_ prefix is stripped
                // the same way, using the same configured names the header middleware injects.
                app.UsePathBase($"/{accountName}/{tenantName}/insights_");
                app.UseDeveloperExceptionPage();
            }
            else
            {
                // Production errors re-execute the /error route. HSTS is added only outside
                // development.
                app.UseExceptionHandler("/error");
                app.UseHsts();
            }

            app.UseSwagger();

            // Swagger UI configuration
            // Inspired from https://learn.microsoft.com/en-us/aspnet/core/tutorials/getting-started-with-swashbuckle?view=aspnetcore-7.0&tabs=netcore-cli#customize-the-swagger-ui-page
            app.UseSwaggerUI(c =>
            {
                // .PathBase is the equivalent to X-UiPath-Internal-TenantName, the path url after the domain,
                // e.g. the `/:accountName/:tenantName/insights_` part of the url,
                // which needs to be attached to the swagger endpoints to make the APIs accessible from the browser
                var pathBase = Configuration["WebServer:PathBase"] ?? string.Empty;
                // Only these three documents appear in the UI, even though a v1 document is also
                // generated.
                c.SwaggerEndpoint($"{pathBase}/swagger/Portal/swagger.json", "Insights Portal Service");
                c.SwaggerEndpoint($"{pathBase}/swagger/Permissions/swagger.json", "Insights Permissions S2S Apis");
                c.SwaggerEndpoint($"{pathBase}/swagger/PermissionsJwt/swagger.json", "Insights Permissions Client Apis");
            });

            // UseWhen branches for the user, role and authorization APIs and then rejoins the main
            // pipeline. Only those requests get the custom exception middleware wrapped around
            // everything after it.
            app.UseWhen(context => context.Request.Path.StartsWithSegments("/api/User")
            || context.Request.Path.StartsWithSegments("/api/Role")
            || context.Request.Path.StartsWithSegments("/api/Authorization"),
            appBuilder =>
                {
                    appBuilder.UseExceptionMiddleware();
                });

            // Runs before the rewriter, so in development the cloud headers the redirect logic
            // requires are already present.
            app.Use(async (context, next) =>
            {
                if (env.IsDevelopment())
                {
                    context.Request.Headers["X-UiPath-Internal-AccountName"] = Configuration["RequestHeaders:accountName"];
                    context.Request.Headers["X-UiPath-Internal-AccountId"] = Configuration["RequestHeaders:accountId"];
                    context.Request.Headers["X-UiPath-Internal-TenantName"] = Configuration["RequestHeaders:tenantName"];
                    context.Request.Headers["X-UiPath-Internal-TenantId"] = Configuration["RequestHeaders:tenantId"];
                }

                await next();
            });

            // The rewrite rule runs before static files and routing. It only acts on the root path
            // or on /static/ paths when no CDN is configured, and everything else passes through
            // untouched.
            app.UseRewriter(new RewriteOptions().Add(async (rewriteContext) =>
            {
                var request = rewriteContext.HttpContext.Request;
                const string staticPath = "/static/";
                bool isEmptyPath = request.Path == "/" || request.Path == string.Empty;
                // The && short-circuits, so cdnEnabled is parsed only for paths containing
                // /static/. On those requests it must hold a valid boolean.
                bool isStaticPath = request.Path.Value.Contains(staticPath) && !bool.Parse(Configuration["AppSettings:cdnEnabled"]);

                if (isEmptyPath || isStaticPath)
                {
                    var redirectUrl = "";
                    var tenantNameBasePath = "";
                    StringValues accountName = string.Empty;
                    StringValues tenantName = string.Empty;

                    if (!IsMsi)
                    {
                        // Cloud mode needs both the account-name and tenant-name headers to
                        // rebuild the tenant prefix.
                        request.Headers.TryGetValue("X-UiPath-Internal-AccountName", out accountName);
                        request.Headers.TryGetValue("X-UiPath-Internal-TenantName", out tenantName);

                        // If either header is absent, the request ends with 400 and a message
                        // naming both values, and no redirect is attempted.
                        if (string.IsNullOrEmpty(accountName) || string.IsNullOrEmpty(tenantName))
                        {
                            rewriteContext.HttpContext.Response.StatusCode = StatusCodes.Status400BadRequest;
                            await rewriteContext.HttpContext.Response.Body.WriteAsync(System.Text.Encoding.UTF8.GetBytes($"One of the required headers is missing. X-UiPath-Internal-AccountName: {accountName}, X-UiPath-Internal-TenantName: {tenantName}"));
                            rewriteContext.Result = RuleResult.EndResponse;
                            return;
                        }

                        tenantNameBasePath = $"/{accountName}/{tenantName}/insights_";
                    }
                    else
                    {
                        // In MSI mode the prefix is normally already in PathBase from UsePathBase.
                        // When it is absent, /insights is added to the redirect so the client
                        // still lands under it.
                        if (request.PathBase == string.Empty)
                        {
                            tenantNameBasePath = $"/insights";
                        }
                    }

                    if (isEmptyPath)
                    {
                        // A missing Service Fabric flag falls back to "False"; a non-boolean value
                        // makes Convert.ToBoolean throw.
                        if (Convert.ToBoolean(Configuration["FeatureManagement:ServiceFabric"] ?? false.ToString()))
                        {
                            // For example, with the account and tenant headers set to acme and
                            // prod, the redirect goes to the embed URL's AbsoluteUri followed by
                            // acme/prod/routing-frontdoor.
                            Uri baseUri = new(Configuration["Looker:embed_url"]);
                            rewriteContext.HttpContext.Response.Redirect(
                                baseUri.AbsoluteUri + $"{accountName}/{tenantName}/routing-frontdoor", permanent: true);
                            rewriteContext.Result = RuleResult.EndResponse;
                            return;
                        }
                        else
                        {
                            // For example, in cloud mode with account acme and tenant prod, "/"
                            // becomes /acme/prod/insights_/home, prefixed by any PathBase.
                            redirectUrl = tenantNameBasePath + "/home";
                        }
                    }
                    else if (isStaticPath)
                    {
                        // For example, /x/static/js/a.js splits into "/x" and "js/a.js" and is
                        // redirected to the tenant prefix + /static/js/a.js. A path that starts
                        // with /static/ has an empty first part and gets no redirect, so the asset
                        // is served as requested.
                        var splitUrlPath = request.Path.Value.Split(staticPath);
                        redirectUrl = splitUrlPath[0] != string.Empty ? (tenantNameBasePath + staticPath + splitUrlPath[1]) : "";
                    }

                    if (redirectUrl != string.Empty)
                    {
                        // PathBase is prepended because the redirect is absolute from the host.
                        // The 301 status lets browsers cache the move.
                        rewriteContext.HttpContext.Response.Redirect(request.PathBase + redirectUrl, permanent: true);
                        rewriteContext.Result = RuleResult.EndResponse;
                    }
                }
            }));

            if (UseSsl)
            {
                app.UseHttpsRedirection();
            }

            // UseStaticFiles serves wwwroot and UseSpaStaticFiles serves the React build. Both sit
            // before routing, so asset requests never reach authentication.
            app.UseStaticFiles();
            app.UseSpaStaticFiles();
            app.UseRouting();
            // Authentication and authorization sit between routing and the endpoints, so the
            // default Bearer scheme and the insights policy apply to matched controller actions.
            app.UseAuthentication();
            app.UseAuthorization();

            app.UseEndpoints(endpoints =>
            {
                // The health probe and the controllers are mapped in separate UseEndpoints calls;
                // each call ends the request when it matches an endpoint.
                endpoints.MapHealthChecks("/health");
            });

            app.UseEndpoints(endpoints =>
            {
                endpoints.MapControllers();
            });

            // Requests for any path ending in /env.js that no controller matched get a generated
            // script. It exposes runtime configuration to the React app instead of baking it into
            // the build.
            app.Use(async (context, next) =>
            {
                if (context.Request.Path.ToString().EndsWith("/env.js"))
                {
                    // Disables caching so configuration changes reach browsers on the next load.
                    context.Response.Headers.Add("Cache-Control", "no-store, no-cache, must-revalidate, proxy-revalidate, max-age=0");
                    context.Response.Headers.Add("Content-Type", "application/javascript");

                    var reactAppVariables = new Dictionary<string, string>
                    {
                        { "APPLICATION_INSIGHTS_INSTRUMENTATION_KEY", Configuration["APPINSIGHTS_INSTRUMENTATIONKEY"] },
                        { "IDENTITY_CLIENT_ID", Configuration["Cis:Implicit:clientId"] },
                        { "IDENTITY_URL", Configuration["Cis:url"] },
                        { "LOOKER_URL", Configuration["Looker:base_url"] },
                        { "RUNTIME_ENV", ResolveRuntimeEnv() }
                    };

                    // The output looks like window.env =
                    // {"IDENTITY_URL":"…","RUNTIME_ENV":"cloud",…}; settings missing from
                    // configuration serialize as null.
                    var serializedData = Newtonsoft.Json.JsonConvert.SerializeObject(reactAppVariables);

                    context.Response.StatusCode = StatusCodes.Status200OK;
                    await context.Response.WriteAsync("window.env = " + serializedData + ";");

                    return;
                }

                await next();
            });

            // Any /api request that no controller handled stops here with 404. Without this, the
            // SPA fallback would answer it with index.html.
            app.Use((context, next) =>
            {
                if (context.Request.Path.StartsWithSegments("/api"))
                {
                    context.Response.StatusCode = StatusCodes.Status404NotFound;
                    return Task.CompletedTask;
                }
                else
                {
                    return next();
                }
            });

            app.Use((context, next) =>
            {
                // Any non-GET request to /index.html is turned into a GET so it passes the
                // GET-only SPA branch below.
                if (context.Request.Path == "/index.html" && !HttpMethods.IsGet(context.Request.Method))
                {
                    context.Request.Method = HttpMethods.Get; // switches a POST back to a GET only for the React App which has no server API
                }
                return next();
            });

            // Only GET requests reach the SPA, which serves index.html for unmatched routes. Other
            // unmatched methods run off the end of the pipeline and receive the default 404.
            app.UseWhen(context => HttpMethods.IsGet(context.Request.Method), builder =>
            {
                builder.UseSpa(spa =>
                {
                    spa.Options.SourcePath = "ClientApp";
                    if (env.IsDevelopment())
                    {
                        // In development, SPA requests are proxied to the React dev server instead
                        // of being served from ClientApp/build.
                        spa.UseProxyToSpaDevelopmentServer("http://localhost:3000");
                    }
                });
            });         
        }

        /// <summary>
        /// Registers the Orchestrator named client and the factory and client that use it;
        /// ConfigureServices calls this after background jobs and the permission service.
        /// </summary>
        public void ConfigureOrchestratorRelated(IServiceCollection services)
        {
            var s2sCredentials = new UiPathClientCredentials(Configuration["Cis:S2S:clientId"], Configuration["Cis:S2S:clientSecret"]);

            // The named client retries transient failures through GetRetryPolicy, and its primary
            // handler carries the S2S credentials under the Orchestrator name.
            services.AddHttpClient("Orchestrator").AddPolicyHandler(GetRetryPolicy()).ConfigurePrimaryHttpMessageHandler(() =>
                    new UiPathHttpMessageHandler(new Uri(Configuration["Cis:url"]), "Orchestrator", s2sCredentials, new Microsoft.Extensions.Logging.Logger<UiPathHttpClient>(new Microsoft.Extensions.Logging.LoggerFactory()))
                );
            // A factory lambda supplies the HTTP client factory, configuration and telemetry
            // client explicitly to OrchClientFactory.
            services.AddSingleton<IOrchClientFactory, OrchClientFactory>(p =>
            {
                return new OrchClientFactory(
                    p.GetRequiredService<IHttpClientFactory>(),
                    p.GetRequiredService<IConfiguration>(),
                    p.GetRequiredService<Util.Telemetry.ITelemetryClient>());
            });
            services.AddSingleton<IOrchestratorClient, OrchestratorCommon.Orchestrator.OrchestratorClient>();
        }

        /// <summary>
        /// Registers the permissions database, the shared cache and the licensing clients used by
        /// the permission and user controllers.
        /// </summary>
        public void ConfigurePermissionService(IServiceCollection services)
        {
            services.AddDbContext<PermissionService.Model.PermissionsDbContext>(
                opt =>
                {
                    // An empty or missing connection string switches to an in-memory database
                    // named PermissionDb, so permission data then lasts only as long as the
                    // process. Configuration keys are case-insensitive, so sqlServer and SqlServer
                    // name the same setting.
                    if (string.IsNullOrEmpty(Configuration["sqlServer:connectionString"]))
                    {
                        opt.UseInMemoryDatabase("PermissionDb");
                    }
                    else
                    {
                        opt.UseSqlServer(
                            Configuration["SqlServer:connectionString"],
                            b => b.MigrationsAssembly("InsightsPortal")); // `b` is the type SqlServerDbContextOptionsBuilder.
                                                                         // That's why we need to pass b.MigrationsAssembly("InsightsPortal").
                                                                         // Otherwise, the migrations project is not found.

                    }
                }
                );

            // With SizeLimit set, every cache entry must declare a size. The shared entry options
            // below give each entry size 1, so the limit is simply a maximum entry count.
            services.AddSingleton<IMemoryCache>(p => new MemoryCache(new MemoryCacheOptions()
            {
                SizeLimit = int.Parse(Configuration["PortalCache:concurrent_entries"])
            }));

            // For example, with TTL_seconds set to 300, each cached entry expires five minutes
            // after being written, however often it is read. This parse runs during
            // ConfigureServices, so a missing value fails startup.
            services.AddSingleton(new MemoryCacheEntryOptions()
                .SetSize(1)
                .SetAbsoluteExpiration(TimeSpan.FromSeconds(int.Parse(Configuration["PortalCache:TTL_seconds"]))));

            services.AddScoped<IDirectoryUserHelper, DirectoryUserHelper>();

            // Both licensing configurations point at the same Licensing:url; the two services are
            // told apart by the route settings passed to LicenseClientFactory.
            services.AddSingleton<ILicenseAccountantConfiguration, LicenseAccountantConfiguration>(s => new LicenseAccountantConfiguration(Configuration["Licensing:url"]));
            services.AddSingleton<ILicenseResourceManagerConfiguration, LicenseResourceManagerConfiguration>(s => new LicenseResourceManagerConfiguration(Configuration["Licensing:url"]));
            // The Licensing named client carries only the retry policy and no credential handler.
            services.AddHttpClient("Licensing").AddPolicyHandler(GetRetryPolicy());
            services.AddSingleton<ILicenseClientFactory, LicenseClientFactory>(p =>
            {
                return new LicenseClientFactory(
                    p.GetRequiredService<IHttpClientFactory>(),
                    Configuration["Licensing:url"],
                    Configuration["Licensing:LicenseAccountantRoute"],
                    Configuration["Licensing:LicenseResourceManagerRoute"],
                    p.GetRequiredService<Util.Telemetry.ITelemetryClient>());
            });

        }

        /// <summary>
        /// Nothing is scheduled unless BackgroundJobs:enabled is present and true. Each job then
        /// needs its own enabled flag and cron setting, and a non-boolean flag value makes
        /// bool.Parse throw.
        /// </summary>
        public void ConfigureBackgroundJobs(IServiceCollection services)
        {
            if (!Configuration["BackgroundJobs:enabled"].IsNullOrEmpty() && bool.Parse(Configuration["BackgroundJobs:enabled"]))
            {
                services.AddQuartz(q =>
                {
                    if (!Configuration["BackgroundJobs:TelemetryJobEnabled"].IsNullOrEmpty() && bool.Parse(Configuration["BackgroundJobs:TelemetryJobEnabled"]))
                    {
                        AddQuartzJob<TelemetryJob>(q, "TelemetryJob", Configuration["BackgroundJobs:TelemetryJobCron"]);
                    }

                    if (!Configuration["BackgroundJobs:TenantUserCleanupJobEnabled"].IsNullOrEmpty() && bool.Parse(Configuration["BackgroundJobs:TenantUserCleanupJobEnabled"]))
                    {
                        AddQuartzJob<TenantUserCleanupJob>(q, "TenantUserCleanupJob", Configuration["BackgroundJobs:TenantUserCleanupJobCron"]);
                    }

                    if (!Configuration["BackgroundJobs:JsonCustomFieldsVisibilityJobEnabled"].IsNullOrEmpty() && bool.Parse(Configuration["BackgroundJobs:JsonCustomFieldsVisibilityJobEnabled"]))
                    {
                        AddQuartzJob<JsonCustomFieldsVisibilityJob>(q, "JsonCustomFieldsVisibilityJob", Configuration["BackgroundJobs:JsonCustomFieldsVisibilityJobCron"]);
                    }
                });

                // On shutdown the hosted service waits for running jobs to finish instead of
                // interrupting them.
                services.AddQuartzHostedService(q => q.WaitForJobsToComplete = true);
            }
        }

        /// <summary>
        /// Each job gets exactly one cron trigger. The cron string must be a valid Quartz cron
        /// expression, since it is parsed when the trigger is built.
        /// </summary>
        private void AddQuartzJob<T>(IServiceCollectionQuartzConfigurator q, string jobName, string cronString) where T : IJob
        {
            var jobKey = new JobKey(jobName);
            q.AddJob<T>(opts => opts.WithIdentity(jobKey));
            q.AddTrigger(opts => opts
                .ForJob(jobKey)
                .WithIdentity($"{jobKey}-trigger")
                .WithCronSchedule(cronString));
        }


        /// <summary>
        /// The policy handles network failures, 5xx responses and 408 by waiting 2^attempt seconds
        /// before each retry. With the default of 6 retries the waits are 2, 4, 8, 16, 32 and 64
        /// seconds, up to 126 seconds in total before the last failure is returned.
        /// </summary>
        static IAsyncPolicy<HttpResponseMessage> GetRetryPolicy(int retryCount = 6)
        {
            return HttpPolicyExtensions
                .HandleTransientHttpError()
                .WaitAndRetryAsync(retryCount, retryAttempt => TimeSpan.FromSeconds(Math.Pow(2, retryAttempt)));
        }

        /// <summary>
        /// MSI takes precedence when both flags are set; with neither flag the value is cloud. The
        /// React app receives this through env.js.
        /// </summary>
        private string ResolveRuntimeEnv()
        {
            if (IsMsi)
            {
                return "msi";
            }
            else if(IsServiceFabric)
            {
                return "servicefabric";
            }
            return "cloud";
        }
    }
}
