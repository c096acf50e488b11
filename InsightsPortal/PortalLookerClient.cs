/*
 * Turns Looker HTTP responses into InsightsResponse envelopes that carry either a typed result or
 * an error code and message. The PortalLookerClient verb methods all funnel into GetResponseAsync,
 * which sends the request through the injected looker client and hands the response to
 * InsightsResponseHandler.GetHttpResponseAsync. Exceptions thrown on the way are mapped by
 * GetExceptionResponse. Every failure path ends in BuildAndLogControllerErrorResponse, which
 * writes a trace and then either throws LookerRequestException, when the caller asked for
 * throwOnFailure, or returns an error envelope. The client helpers serialize the same envelope to
 * JSON.
 */
using Common.Telemetry;
using LookerCommon;

using Microsoft.ApplicationInsights.DataContracts;

using Newtonsoft.Json;

using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace InsightsPortal
{

    /// <summary>
    /// helper for handling looker responses within the portal
    /// </summary>
    public static class InsightsResponseHandler
    {
        /// <summary>
        /// Shared message text for responses where required user parameters are absent.
        /// </summary>
        public const string RequiredUserFieldsMissing = "Required user parameters are missing";

        /// <summary>
        /// check for failure codes from looker, handles parsing and error handling 
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="response"></param>
        /// <param name="telemetryClient"></param>
        /// <param name="throwOnFailure"></param>
        /// <param name="throwOnFailureReason"></param>
        /// <param name="contentTransformer"></param>
        /// <returns></returns>
        public static async Task<InsightsResponse<T>> GetHttpResponseAsync<T>(
            HttpResponseMessage response, 
            IInsightsTelemetryClient telemetryClient, 
            bool throwOnFailure, 
            string throwOnFailureReason,
            Func<string, string> contentTransformer = null)
        {
            // A null response is reported as an internal server error before anything else, so the
            // steps below can read Content and StatusCode without further checks.
            if (response == null)
            {
                return BuildAndLogControllerErrorResponse<T>(ControllerErrorCode.InternalServerError,
                      "Looker request returned null HttpResponseMessage", telemetryClient, throwOnFailure, throwOnFailureReason);
            }

            // A successful binary body skips string reading, the content transformer and JSON
            // entirely and is returned as-is; a failed response with T = byte[] falls through to
            // the string path so the error body can be logged.
            if (typeof(T) == typeof(byte[]) && response.IsSuccessStatusCode)
            {
                var byteArrayContent = await response.Content.ReadAsByteArrayAsync();
                // The cast goes through object because byte[] cannot be converted to an open T
                // directly; it is valid only because T was just checked to be byte[].
                var byteArrayResult = (T)(object)byteArrayContent;
                return BuildSuccessResponse<T>(byteArrayResult);
            }

            // The body is read before the status check so that the error branches can put Looker's
            // message into the trace.
            var content = await response.Content.ReadAsStringAsync();
            if (!response.IsSuccessStatusCode)
            {
                // Error statuses are classified by HandleLookerErrorResponse, and the content
                // transformer is never applied to error bodies.
                return HandleLookerErrorResponse<T>(response.StatusCode, response.RequestMessage.RequestUri.AbsoluteUri, content, telemetryClient, throwOnFailure, throwOnFailureReason);
            }

            // 204 No Content yields success with default(T), for example null for reference types,
            // so an empty body never reaches the deserializer or the null-result check below.
            if (response.StatusCode == HttpStatusCode.NoContent)
            {
                return BuildSuccessResponse<T>(default);
            }

            // The transformer runs only on successful non-binary bodies and before both the string
            // and JSON paths, so callers can reshape the payload before it is typed.
            if (contentTransformer != null)
            {
                content = contentTransformer(content);
            }

            // If T is a string, looker returned a structure that is not strongly typed.
            if (typeof(T) == typeof(string))
            {
                // The body is returned unparsed, so a string T receives the exact body text, after
                // any transformation.
                return BuildSuccessResponse<T>((T)(object)content);
            }

            // Object deserialization
            var serializationErrors = new List<string>();
            // Errors are collected instead of thrown. The handler records each message and marks
            // it handled so deserialization continues, and a partially filled object is then
            // discarded below if any error occurred.
            var result = JsonConvert.DeserializeObject<T>(content, new JsonSerializerSettings
            {
                Error = (sender, args) =>
                {
                    // Capture and track serialization errors 
                    serializationErrors.Add(args.ErrorContext.Error.Message);
                    args.ErrorContext.Handled = true;
                }
            });

            // The full body goes into the trace message, and also into the exception text when
            // throwOnFailure is set.
            if (serializationErrors.Count > 0)
            {
                // Failed serializations are treated as internal error, as they may indicate a problem in the code
                return BuildAndLogControllerErrorResponse<T>(ControllerErrorCode.InternalServerError, "Error deserializing " + content + " with " + string.Join(",", serializationErrors), 
                    telemetryClient, throwOnFailure, throwOnFailureReason);
            }

            // A body such as the JSON literal null deserializes without errors but gives null, and
            // that is treated as an unrecognized Looker reply rather than success; for a
            // value-type T this check never fires.
            if (result == null)
            {
                return BuildAndLogControllerErrorResponse<T>(ControllerErrorCode.Looker_UnrecognizedError, "Response object is null", telemetryClient, throwOnFailure, throwOnFailureReason);
            }

            return BuildSuccessResponse(result);
        }

        /// <summary>
        /// Maps an HTTP failure status to a ControllerErrorCode and a trace message containing the
        /// request URI and Looker's body. Both are routed through
        /// BuildAndLogControllerErrorResponse, so logging and throwOnFailure behave as for every
        /// other failure.
        /// </summary>
        public static InsightsResponse<T> HandleLookerErrorResponse<T>(HttpStatusCode statusCode,String requestUri, string returnedMessage, IInsightsTelemetryClient telemetryClient, bool throwOnFailure, string throwOnFailureReason)
        {
            ControllerErrorCode errorCode;
            string message;

            switch (statusCode)
            {
                case HttpStatusCode.BadRequest:
                    message = $"Looker request {requestUri} with message {returnedMessage} returned bad-request";
                    errorCode = ControllerErrorCode.Looker_BadRequest;
                    break;
                case HttpStatusCode.NotFound:
                    message = $"Looker request {requestUri} returned not-found with message {returnedMessage}";
                    errorCode = ControllerErrorCode.Looker_NotFound;
                    break;
                case HttpStatusCode.UnprocessableEntity:
                    message = $"Looker request {requestUri} with message {returnedMessage} returned validation error";
                    errorCode = ControllerErrorCode.Looker_ValidationError;
                    break;
                case HttpStatusCode.Conflict:
                    message = $"Looker request {requestUri} with message {returnedMessage} returned Resource Already Exists";
                    errorCode = ControllerErrorCode.Looker_Resource_Already_Exists;
                    break;
                default:
                    // Any 5xx status, plus 408 Request Timeout, counts as Looker being
                    // unavailable: 503 maps to Looker_UnavailableError, while 401 or 403 fall
                    // through to Looker_UnrecognizedError.
                    if (statusCode >= HttpStatusCode.InternalServerError || statusCode == HttpStatusCode.RequestTimeout)
                    {
                        message = $"Looker request {requestUri} returned server failure with message {returnedMessage}";
                        errorCode = ControllerErrorCode.Looker_UnavailableError;
                        break;
                    }
                    message = $"Looker request {requestUri} returned unsuccessful response with code {statusCode} and message {returnedMessage}";
                    errorCode = ControllerErrorCode.Looker_UnrecognizedError;
                    break;
            }
            return BuildAndLogControllerErrorResponse<T>(errorCode, message, telemetryClient, throwOnFailure, throwOnFailureReason);
        }

        /// <summary>
        /// Converts an exception raised while calling Looker into an error envelope. A Polly
        /// timeout rejection is reported as unavailable; anything else becomes a generic internal
        /// error, and its details reach telemetry only, not the returned message.
        /// </summary>
        public static InsightsResponse<T> GetExceptionResponse<T>(Exception exception, IInsightsTelemetryClient telemetryClient, bool throwOnFailure, string throwOnFailureReason)
        {
            ControllerErrorCode errorCode;
            string message;
            if (exception is Polly.Timeout.TimeoutRejectedException)
            {
                message = "Looker request was timed out by server";
                errorCode = ControllerErrorCode.Looker_UnavailableError;
            }
            else
            {
                message = "Internal server error occurred";
                errorCode = ControllerErrorCode.InternalServerError;
            }

            // The exception is tracked separately from the trace that
            // BuildAndLogControllerErrorResponse writes, so both appear in telemetry.
            telemetryClient.TrackException(exception);
            return BuildAndLogControllerErrorResponse<T>(errorCode, message, telemetryClient, throwOnFailure, throwOnFailureReason);
        }

        public static InsightsResponse<T> BuildSuccessResponse<T>(T result)
        {
            return new InsightsResponse<T>()
            {
                IsSuccess = true,
                Error = null,
                Result = result
            };
        }


        /// <summary>
        /// Common sink for every failure: it logs the message, then either throws or returns an
        /// error envelope whose numeric code is the ControllerErrorCode value.
        /// </summary>
        public static InsightsResponse<T> BuildAndLogControllerErrorResponse<T>(
           ControllerErrorCode errorCode,
           string message,
           IInsightsTelemetryClient telemetryClient,
           bool throwOnFailure,
           string throwOnFailureReason)
        {
            var severityLevel = SeverityLevel.Error;
            // Looker validation errors are traced at Verbose, and every other code is traced at
            // Error.
            if (errorCode == ControllerErrorCode.Looker_ValidationError)
            {
                severityLevel = SeverityLevel.Verbose;
            }

            telemetryClient.TrackTrace(message, severityLevel);

            // The trace is already written when this throws. The caller's reason is prefixed to
            // the message, so reason "Load dashboard" with message "Response object is null" gives
            // "Load dashboard. Response object is null".
            if (throwOnFailure)
            {
                throw new LookerRequestException(throwOnFailureReason + ". " + message);
            }

            return ErrorResponse<T>((int)errorCode, message);
        }

        /// <summary>
        /// For Client 
        /// </summary>
        public static string BuildClientSuccessResponse<T>(T result)
        {
            // Wraps the result in a success envelope and serializes it, so the JSON uses the
            // isSuccess, error and result names set by the JsonProperty attributes.
            return JsonConvert.SerializeObject(BuildSuccessResponse(result));
        }

        /// <summary>
        /// For Client 
        /// </summary>
        public static string BuildClientErrorResponse(ClientErrorCode clientErrorCode, string errorDetail = null)
        {
            // The envelope is typed as string so that result serializes as null; the code is the
            // integer value of the ClientErrorCode and the message is the optional detail.
            return JsonConvert.SerializeObject(ErrorResponse<string>((int)clientErrorCode, errorDetail));
        }

        /// <summary>
        /// Builds a failed envelope with Result set to default(T), so callers must check IsSuccess
        /// before they use Result.
        /// </summary>
        public static InsightsResponse<T> ErrorResponse<T>(int errorCode, string message = null)
        {
            return new InsightsResponse<T>()
            {
                IsSuccess = false,
                Error = new ErrorObject() { ErrorCode = errorCode, Message = message },
                Result = default(T)
            };
        }

    }

    /// <summary>
    /// Error part of an envelope; the JsonProperty attributes fix the camel-case names on the wire.
    /// </summary>
    public class ErrorObject
    {
        [JsonProperty("errorCode")]
        public int ErrorCode { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }
    }

    /// <summary>
    /// Envelope returned by every handler path: on success IsSuccess is true and Error is null; on
    /// failure IsSuccess is false, Error is set and Result is default.
    /// </summary>
    public class InsightsResponse<T>
    {
        [JsonProperty("isSuccess")]
        public bool IsSuccess { get; set; }

        [JsonProperty("error")]
        public ErrorObject Error { get; set; }

        [JsonProperty("result")]
        public T Result { get; set; }
    }

    /// <summary>
    /// portal wrapper around lookerproxy to handle looker response containers
    /// </summary>
    public class PortalLookerClient : IPortalLookerClient
    {
        private readonly IInsightsTelemetryClient _telemetryClient;
        private readonly IHttpsLookerClient _lookerClient;
        public static readonly string CONTENT_TYPE = "application/json; charset=utf-8";

        public PortalLookerClient(IInsightsTelemetryClient telemetryClient, IHttpsLookerClient lookerClient)
        {
            _telemetryClient = telemetryClient;
            _lookerClient = lookerClient;
        }

        /// <summary>
        /// check response status code for failures and return appropriate response
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="apiEndpoint"></param>
        /// <param name="cancellationToken"></param>
        /// <param name="contentTransformer"></param>
        /// <param name="throwOnFailure"></param>
        /// <param name="throwOnFailureReason"></param>
        /// <returns></returns>
        public async Task<InsightsResponse<T>> GetAsync<T>(
            string apiEndpoint,
            CancellationToken cancellationToken = default(CancellationToken),
            Func<string, string> contentTransformer = null,
            bool throwOnFailure = false,
            string throwOnFailureReason = null
            )
        {
            // GET sends no payload or access token; only the endpoint, the cancellation token and
            // the transformer are passed through.
            return await GetResponseAsync<T>(apiEndpoint, HttpMethod.Get, throwOnFailure, throwOnFailureReason, cancellationToken: cancellationToken, contentTransformer: contentTransformer);
        }

        /// <summary>
        /// check response status code for failures and return appropriate response
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="payload"></param>
        /// <param name="apiEndpoint"></param>
        /// <param name="accessToken"></param>
        /// <param name="cancellationToken"></param>
        /// <param name="contentTransformer"></param>
        /// <param name="throwOnFailure"></param>
        /// <param name="throwOnFailureReason"></param>
        /// <returns></returns>
        public async Task<InsightsResponse<T>> PostAsync<T>(
            string apiEndpoint,
            object payload = null,
            string accessToken = null,
            CancellationToken cancellationToken = default(CancellationToken),
            Func<string, string> contentTransformer = null,
            bool throwOnFailure = false,
            string throwOnFailureReason = null
            )
        {
            // The positional arguments follow the parameter order of GetResponseAsync, where
            // throwOnFailure and its reason come before payload, which differs from this method's
            // own signature order.
            return await GetResponseAsync<T>(apiEndpoint, HttpMethod.Post, throwOnFailure, throwOnFailureReason, payload, accessToken, cancellationToken, contentTransformer);
        }
        /// <summary>
        /// check response status code for failures and return appropriate response
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="payload"></param>
        /// <param name="apiEndpoint"></param>
        /// <param name="accessToken"></param>
        /// <param name="cancellationToken"></param>
        /// <param name="contentTransformer"></param>
        /// <param name="throwOnFailure"></param>
        /// <param name="throwOnFailureReason"></param>
        /// <returns></returns>
        public async Task<InsightsResponse<T>> PatchAsync<T>(
            string apiEndpoint,
            object payload = null,
            string accessToken = null,
            CancellationToken cancellationToken = default(CancellationToken),
            Func<string, string> contentTransformer = null,
            bool throwOnFailure = false,
            string throwOnFailureReason = null
            )
        {
            return await GetResponseAsync<T>(apiEndpoint, HttpMethod.Patch, throwOnFailure, throwOnFailureReason, payload, accessToken, cancellationToken, contentTransformer);
        }
        /// <summary>
        /// check response status code for failures and return appropriate response
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="payload"></param>
        /// <param name="apiEndpoint"></param>
        /// <param name="accessToken"></param>
        /// <param name="cancellationToken"></param>
        /// <param name="contentTransformer"></param>
        /// <param name="throwOnFailure"></param>
        /// <param name="throwOnFailureReason"></param>
        /// <returns></returns>
        public async Task<InsightsResponse<T>> DeleteAsync<T>(
            string apiEndpoint,
            object payload = null,
            string accessToken = null,
            CancellationToken cancellationToken = default(CancellationToken),
            Func<string, string> contentTransformer = null,
            bool throwOnFailure = false,
            string throwOnFailureReason = null
            )
        {
            return await GetResponseAsync<T>(apiEndpoint, HttpMethod.Delete, throwOnFailure, throwOnFailureReason, payload, accessToken, cancellationToken, contentTransformer);
        }


        /// <summary>
        /// Main looker request caller
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="method"></param>
        /// <param name="payload"></param>
        /// <param name="accessToken"></param>
        /// <param name="apiEndpoint"></param>
        /// <param name="cancellationToken"></param>
        /// <param name="contentTransformer"></param>
        /// <param name="throwOnFailure"></param>
        /// <param name="throwOnFailureReason"></param>
        /// <returns></returns>
        private async Task<InsightsResponse<T>> GetResponseAsync<T>(
            string apiEndpoint,
            HttpMethod method,
            bool throwOnFailure,
            string throwOnFailureReason,
            object payload = null,
            string accessToken = null,
            CancellationToken cancellationToken = default(CancellationToken),
            Func<string, string> contentTransformer = null)
        {
            try
            {
                // The using declaration disposes the response when this method returns, so
                // GetHttpResponseAsync must finish reading the content before then, which the
                // await here ensures.
                using var response = await _lookerClient.GetResponseAsync(apiEndpoint, method, payload, accessToken, cancellationToken);
                return await InsightsResponseHandler.GetHttpResponseAsync<T>(response, _telemetryClient, throwOnFailure, throwOnFailureReason, contentTransformer);
            }
            catch (Exception e) when (!(throwOnFailure && e is LookerRequestException) && !cancellationToken.IsCancellationRequested)
            {
                // The filter lets two cases propagate: a LookerRequestException raised by the
                // handler when throwOnFailure is set, and any exception after cancellation was
                // requested, so cancelled calls surface as exceptions rather than envelopes. Other
                // exceptions become error responses, and with throwOnFailure set,
                // GetExceptionResponse throws a new LookerRequestException.
                return InsightsResponseHandler.GetExceptionResponse<T>(e, _telemetryClient, throwOnFailure, throwOnFailureReason);
            }
        }

    }
}
