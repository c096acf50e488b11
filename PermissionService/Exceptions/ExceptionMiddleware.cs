/*
 * ASP.NET Core middleware that wraps the rest of the pipeline and turns exceptions into JSON
 * ErrorDetails responses whose status depends on the exception type. InvokeAsync captures any
 * exception thrown downstream. If the response has already started, it rethrows with the original
 * stack. Otherwise HandleExceptionAsync picks the status and message and writes them through the
 * SetResponse overloads. UseExceptionMiddleware registers it, and only middleware added after it
 * is covered.
 */
#region snippet_ExceptionHandlerCodeFull
using System;
using System.Linq;
using System.Net;
using System.Net.Mime;
using System.Runtime.ExceptionServices;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using PermissionService.Directory;
using Util.Telemetry;

namespace PermissionService.Exceptions
{
    public class ExceptionMiddleware
    {
        private readonly RequestDelegate _next;

        public ExceptionMiddleware(RequestDelegate next)
        {
            _next = next;
        }

        /// <summary>
        /// The telemetry client is injected per call rather than through the constructor, because
        /// convention middleware is created once while request services can be scoped.
        /// </summary>
        public async Task InvokeAsync(HttpContext httpContext, ITelemetryClient logger)
        {
            ExceptionDispatchInfo exceptionInfo = null;

            try
            {
                await _next(httpContext);
            }
            catch (Exception ex)
            {
                logger.LogError($"Exception caught: {ex}");
                // Capturing keeps the original stack trace, so the rethrow below does not reset
                // it.
                exceptionInfo = ExceptionDispatchInfo.Capture(ex);
            }

            if (exceptionInfo != null)
            {
                // Once headers are sent, the status code and content type can no longer change, so
                // the exception is handed back to the server instead.
                if (httpContext.Response.HasStarted)
                {
                    exceptionInfo.Throw();
                }
                await HandleExceptionAsync(httpContext, exceptionInfo, logger);
            }
        }

        private async Task HandleExceptionAsync(
            HttpContext context, ExceptionDispatchInfo exceptionInfo, ITelemetryClient logger)
        {
            var exception = exceptionInfo.SourceException;
            // These header values are used only in the log line; a missing header logs as empty.
            var org = context.Request.Headers["X-UiPath-Internal-AccountId"];
            var tenant = context.Request.Headers["X-UiPath-Internal-TenantId"];
            logger.LogError($"Failure during call to '{context.Request.Path}' for organization/tenant '{org}/{tenant}' : {exception.Message}");
            // Branches run from most to least specific. DbUpdateConcurrencyException derives from
            // DbUpdateException, so reversing those two checks would send concurrency conflicts to
            // 500 instead of 503. External errors keep their own code and message:
            // ExternalHttpException("x", 404) gives a 404 whose message is "x".
            if (typeof(ExternalHttpException).IsAssignableFrom(exception.GetType()))
            {
                var externalEx = (ExternalHttpException)exception;
                logger.LogError($"External exception caught : {externalEx.StatusCode} {externalEx.Message}");
                await SetResponse(context, exception.Message, externalEx.StatusCode);
                return;
            }
            else if (typeof(Microsoft.EntityFrameworkCore.DbUpdateConcurrencyException).IsAssignableFrom(exception.GetType()))
            {
                var DbException = (DbUpdateConcurrencyException)exception;
                logger.LogError("Failed DB operation : " + DbException.Message);
                logger.LogError("Entries current values: " + string.Join(',', DbException.Entries.Select(e => e.CurrentValues).ToList()));
                // GetDatabaseValues queries the database again for each conflicting entry while
                // the failure is being handled.
                logger.LogError("Entries Db values: " + string.Join(',', DbException.Entries.Select(e => e.GetDatabaseValues()).ToList()));
                logger.TrackException(DbException);
                // Concurrency conflicts become 503, and the enum name "ServiceUnavailable" is the
                // message.
                await SetResponse(context, HttpStatusCode.ServiceUnavailable);
                return;
            }
            else if (typeof(Microsoft.EntityFrameworkCore.DbUpdateException).IsAssignableFrom(exception.GetType()))
            {
                var DbException = (DbUpdateException)exception;
                logger.LogError("Failed DB operation : " + DbException.Message);
                logger.LogError("Unsaved entries: " + string.Join(',', DbException.Entries));
                logger.TrackException(DbException);
                await SetResponse(context, HttpStatusCode.InternalServerError);
                return;
            }
            // Every other exception type becomes a 500. Its message is only logged, and the body
            // carries the enum name.
            logger.LogError($"Exception of type {exception.GetType()} has no handler; InternalServerError will be reterned");
            logger.TrackException(exception);
            await SetResponse(context, HttpStatusCode.InternalServerError);
        }

        private async Task SetResponse(HttpContext context, HttpStatusCode statusCode)
        {
            // The message defaults to the status enum's name; for example,
            // HttpStatusCode.InternalServerError gives 500 with message "InternalServerError".
            await SetResponse(context, statusCode.ToString(), (int)statusCode);
        }

        private async Task SetResponse(HttpContext context, string message, HttpStatusCode statusCode)
        {
            await SetResponse(context, message, (int)statusCode);
        }
        private async Task SetResponse(HttpContext context, string message, int statusCode)
        {
            context.Response.ContentType = MediaTypeNames.Application.Json;
            context.Response.StatusCode = statusCode;

            // StatusCode is read back from the response just set, so the body's code always equals
            // the HTTP status.
            await context.Response.WriteAsync(new ErrorDetails()
            {
                StatusCode = context.Response.StatusCode,
                Message = message
            }.ToString());
        }
    }

    public static class ExceptionMiddlewareExtensions
    {
        /// <summary>
        /// Returns the same builder so calls can chain; where it sits in the pipeline decides which
        /// exceptions it catches.
        /// </summary>
        public static IApplicationBuilder UseExceptionMiddleware(this IApplicationBuilder app)
        {
            app.UseMiddleware<ExceptionMiddleware>();
            return app;
        }
    }
    #endregion
}
