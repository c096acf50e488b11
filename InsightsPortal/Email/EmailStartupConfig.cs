/*
 * Builds the email handler used at startup, choosing among an SMTP handler, a SendGrid handler and
 * a NoEmailServerHandler fallback. ConfigEmailHandler pulls the telemetry client and host
 * environment from the service provider and hands them to Config. Config picks SMTP when isOnPrem
 * is set, and SendGrid only when isOnPrem is not set and an API key is present. SMTP settings are
 * read from the SmtpConfig section and validated field by field. Only then are they wired into the
 * SMTP service, template fetcher and content assembler. SMTP validation failures, and exceptions
 * caught in ConfigEmailHandler, end in NoEmailServerHandler.
 */
using InsightsPortal.Email.Exceptions;
using InsightsPortal.Email.Handlers;
using InsightsPortal.Email.Helpers;
using InsightsPortal.Email.Models;
using InsightsPortal.Email.Services;
using MailKit.Net.Smtp;

using SendGrid;

using System;
using System.Net.Mail;

namespace InsightsPortal.Email
{
    using Common.Telemetry;

    using Microsoft.ApplicationInsights.DataContracts;
    using Microsoft.AspNetCore.Hosting;
    using Microsoft.Extensions.Configuration;

    public class EmailStartupConfig
    {
        /// <summary>
        /// Resolve and configure Email Handler during startup.
        /// </summary>
        public static IEmailServiceHandler ConfigEmailHandler(IConfiguration configuration, bool isOnPrem, IServiceProvider provider)
        {
            // The telemetry client is resolved before the try block so the catch below can log
            // with it.
            var telemetryClient = (Common.Telemetry.IInsightsTelemetryClient)
                                  provider.GetService(typeof(Common.Telemetry.IInsightsTelemetryClient));
            try
            {
                var webHostEnvironment = (IWebHostEnvironment)
                                         provider.GetService(typeof(IWebHostEnvironment));

                // Any exception thrown while building a handler, not only SMTP validation errors,
                // is caught below and turned into the fallback handler, so startup continues
                // without a configured email server.
                return Config(configuration, isOnPrem, telemetryClient, webHostEnvironment);
            }
            catch (Exception e)
            {
                telemetryClient.TrackTrace($"[Email Server Config] Failed to initialize. Default to NoEmailServerHandler. Exception: {e}", SeverityLevel.Error);

                return new NoEmailServerHandler(telemetryClient);
            }
        }

        /// <summary>
        /// When Config is called directly, exceptions other than InvalidSmtpConfigException
        /// propagate to its caller.
        /// </summary>
        public static IEmailServiceHandler Config(IConfiguration configuration, bool isOnPrem, IInsightsTelemetryClient telemetryClient, IWebHostEnvironment webHostEnvironment)
        {
            // The SendGrid key is read up front but is only consulted when isOnPrem is false.
            var sendGridApiKey = configuration["SendGrid:ApiKey"];

            // check smtp server configurations exists
            if (isOnPrem)
            {
                // Missing keys come through as null. A missing or non-numeric port becomes 0 via
                // resolvePortNumber, which validation then rejects. TlsVersion is carried along
                // but not validated here.
                var smtpServerConfig = new SmtpServerConfig()
                                           {
                                               Host = configuration["SmtpConfig:host"],
                                               Port = resolvePortNumber(configuration["SmtpConfig:port"]),
                                               FromEmail = configuration["SmtpConfig:from_email"],
                                               UserName = configuration["SmtpConfig:username"],
                                               Password = configuration["SmtpConfig:password"],
                                               TlsVersion = configuration["SmtpConfig:tls_version"],
                                           };

                try
                {
                    ValidateSmtpServerConfig(smtpServerConfig);
                    telemetryClient.TrackTrace("SMTP Config Validation succeeded.");

                    return InitializeSmtpHandler(telemetryClient, smtpServerConfig, webHostEnvironment.ContentRootPath);
                }
                catch (InvalidSmtpConfigException e)
                {
                    // A failed SMTP validation does not fall back to SendGrid: control drops to
                    // the final NoEmailServerHandler return even if a SendGrid key exists.
                    telemetryClient.TrackTrace($"SMTP config Validation failed: {e}", SeverityLevel.Error);
                }
            }

            // check sendgrid apikey exists
            else if (!string.IsNullOrEmpty(sendGridApiKey))
            {
                telemetryClient.TrackTrace("[SendGrid Server Config] SendGridApiKey Exists.");

                var sendGridClient = new SendGridClient(sendGridApiKey, configuration["SendGrid:host"]);
                var emailService = new SendGridEmailService(sendGridClient, telemetryClient);
                var handler = new SendGridEmailServiceHandler(telemetryClient, configuration, emailService);

                telemetryClient.TrackTrace("[SendGrid Server Config] Initialized successfully.");
                return handler;
            }
            else
            {
                telemetryClient.TrackTrace("[SendGrid Server Config] SendGridApiKey is missing, not able to initialize SendGrid Server.", SeverityLevel.Error);
            }
            telemetryClient.TrackTrace("[Email Server Config] No Email Server is configured. Default to NoEmailServerHandler.", SeverityLevel.Error);

            return new NoEmailServerHandler(telemetryClient);
        }

        /// <summary>
        /// Accepts 1 through 65535; the 0 produced for unparsable input fails, and so do negatives.
        /// </summary>
        private static bool IsValidSmtpPort(int port)
        {
            return port <= 65535 && port > 0;
        }

        /// <summary>
        /// "587" gives 587, while null, "" or "abc" give 0, so an unusable value surfaces as a port
        /// error during validation rather than as a parse exception.
        /// </summary>
        private static int resolvePortNumber(string inputedPort)
        {
            if (int.TryParse(inputedPort, out int port))
            {
                return port;
            }

            return 0;
        }

        private static bool IsValidEmail(string email)
        {
            try
            {
                var addr = new MailAddress(email);
                return addr.Address == email;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Checks run in the order host, port, from address, user name, password, and the first
        /// failure throws, so one run reports one problem. Uri.CheckHostName returns Unknown for
        /// null, empty or malformed names, while IPv4 and IPv6 literals pass.
        /// </summary>
        private static void ValidateSmtpServerConfig(SmtpServerConfig config)
        {
            if (Uri.CheckHostName(config.Host) == UriHostNameType.Unknown)
            {
                throw new InvalidSmtpConfigException("Bad host name: " + config.Host);
            }

            if (!IsValidSmtpPort(config.Port))
            {
                throw new InvalidSmtpConfigException($"Bad port number: {config.Port}");
            }

            if (!IsValidEmail(config.FromEmail))
            {
                throw new InvalidSmtpConfigException("Bad fromEmail address: " + config.FromEmail);
            }

            if (string.IsNullOrEmpty(config.UserName))
            {
                throw new InvalidSmtpConfigException("Bad user name: " + config.UserName);
            }

            if (string.IsNullOrEmpty(config.Password))
            {
                throw new InvalidSmtpConfigException("Bad password: " + config.Password);
            }
        }

        /// <summary>
        /// rootPath, the web host's content root, goes only to the template fetcher; the other
        /// collaborators get the telemetry client and, for the SMTP service, the validated config.
        /// </summary>
        private static IEmailServiceHandler InitializeSmtpHandler(IInsightsTelemetryClient telemetryClient, SmtpServerConfig config,
                                   string rootPath)
        {
            // SmtpEmailService receives a factory rather than a client, so each invocation of it
            // yields a fresh MailKit SmtpClient.
            Func<MailKit.Net.Smtp.SmtpClient> clientSetup = () => new MailKit.Net.Smtp.SmtpClient();

            ISmtpEmailService smtpEmailService = new SmtpEmailService(telemetryClient, config, clientSetup);
            IEmailTemplateFetcher emailTemplateFetcher = new EmailTemplateLocalizedFetcher(telemetryClient, rootPath);
            IEmailContentAssembler emailContentAssembler = new EmailContentAssembler(telemetryClient);

            var handler = new SmtpEmailServiceHandler(telemetryClient, smtpEmailService, emailTemplateFetcher, emailContentAssembler);
            telemetryClient.TrackTrace("SmtpEmailServiceHandler Initialized successfully.", SeverityLevel.Information);

            return handler;
        }
    }
}
