/*
 * Builds one Polly policy for outgoing HTTP calls. Each attempt is bounded by a timeout. Attempts
 * that throw HttpRequestException, time out, or return a 5xx or 408 response are retried with
 * exponential backoff, and each retry is traced through the telemetry client. The policy is built
 * once in the constructor, so setting the public properties later does not change what GetPolicy
 * returns.
 */
using System;
using System.Net;
using System.Net.Http;
using Microsoft.ApplicationInsights.DataContracts;
using Polly;
using Polly.Wrap;
using Polly.Timeout;
using Util.Telemetry;

namespace InsightsProvisioning.Common
{
    public class TransientErrorPolicy
    {
        protected readonly ITelemetryClient telemetry;
        private readonly IAsyncPolicy<HttpResponseMessage> policy;

        public int RequestTimeoutSeconds { get; set; }
        public int ExponentialBackoffRetrySec { get; set; }
        public int NumRetries { get; set; }
        
        public TransientErrorPolicy(ITelemetryClient telemetry, int requestTimeoutSeconds = 15, int exponentialBackoffRetrySec = 2, int numRetries = 3)
        {
            this.telemetry = telemetry;
            this.RequestTimeoutSeconds = requestTimeoutSeconds;
            this.ExponentialBackoffRetrySec = exponentialBackoffRetrySec;
            this.NumRetries = numRetries;
            this.policy = this.CreateExecutionPolicy();
        }

        public virtual IAsyncPolicy<HttpResponseMessage> GetPolicy()
        {
            return policy;
        }

        private IAsyncPolicy<HttpResponseMessage> CreateExecutionPolicy()
        {
            // Polly's default optimistic timeout relies on the executed delegate honouring the
            // cancellation token it is given.
            AsyncTimeoutPolicy timeoutPolicy = Policy.TimeoutAsync(this.RequestTimeoutSeconds);
            var retryPolicy = Policy.Handle<HttpRequestException>()
                .OrResult<HttpResponseMessage>(resp => ((int) resp.StatusCode >= 500 || resp.StatusCode == HttpStatusCode.RequestTimeout))
                .Or<TimeoutRejectedException>()
                .WaitAndRetryAsync(
                    NumRetries,
                    retryAttempt => TimeSpan.FromSeconds(Math.Pow(ExponentialBackoffRetrySec, retryAttempt - 1)),
                    (result, retryAfter, retryCount, ctx) =>
                    {
                        // A handled outcome has either a response or an exception, so the trace
                        // names the status code or the exception type.
                        string type = result.Result != null ? result.Result.StatusCode.ToString() : result.Exception.GetType().Name;
                        this.telemetry.TrackTrace(
                            $"[RETRY] Request attempt failed with {type}, next attempt ({retryCount}) in {retryAfter}");
                    });
            // Retry wraps the timeout, so the timeout bounds each attempt separately rather than
            // the whole sequence of retries.
            return retryPolicy.WrapAsync(timeoutPolicy);
        }
    }
}
