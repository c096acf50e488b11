/*
 * Wraps a RestSharp client that sends JSON requests and turns each response into either the
 * deserialized body or an exception. Services call GetResponse with a relative URL, and the
 * shorter overloads pass null for the body and parameters. A bearer token set through
 * AddAuthenticator applies to every later request on the same client.
 */
using Newtonsoft.Json;
using RestSharp;
using RestSharp.Authenticators;
using RestSharp.Serializers.NewtonsoftJson;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using UiPath.Insights.Setup.Domain.Model;

namespace UiPath.Insights.Setup.ServiceAccess
{
    public class HttpRequestHandler
    {
        private readonly IRestClient _restClient;

        public HttpRequestHandler(IRestClient restClient = null, string baseUrl = null)
        {
            // Adds TLS 1.1 and 1.2 to the process-wide allowed protocols without removing any
            // already enabled. This affects every connection in the process, not only this client.
            System.Net.ServicePointManager.SecurityProtocol |= System.Net.SecurityProtocolType.Tls11 | System.Net.SecurityProtocolType.Tls12;
            // An injected client is used as is, and baseUrl is then ignored.
            _restClient = restClient ?? CreateRestClient(baseUrl);
        }
        /// <summary>
        /// Replaces any earlier authenticator on the shared client and returns this handler, so it
        /// can be chained after construction.
        /// </summary>
        public HttpRequestHandler AddAuthenticator(string token)
        {
            _restClient.Authenticator = new JwtAuthenticator(token);
            return this;
        }
        public async Task<T> GetResponse<T>(
            string url,
            Method method,
            CancellationToken cancellationToken
            ) => await GetResponse<T>(url, method, null, null, cancellationToken);

        public async Task<T> GetResponse<T>(
            string url,
            Method method,
            object body,
            CancellationToken cancellationToken
            ) => await GetResponse<T>(url, method, body, null, cancellationToken);

        /// <summary>
        /// Builds the request, sends it and maps the outcome. Transport errors and incomplete
        /// responses become HttpException without a status. 200, 201 and 204 return the
        /// deserialized data, 401 becomes UnauthorizedAccessException, and any other status becomes
        /// HttpException with that status.
        /// </summary>
        public async Task<T> GetResponse<T>(
            string url,
            Method method,
            object body,
            List<Parameter> parameters,
            CancellationToken cancellationToken
            )
        {
            var request = new RestRequest(url, method);
            if (body != null)
            {
                request.AddJsonBody(body);
            }

            if (parameters != null && parameters.Count > 0)
            {
                parameters.ForEach(param => request.AddParameter(param));
            }
            try
            {
                var response = await _restClient.ExecuteAsync<T>(request, cancellationToken);
                // Cancellation is checked only after the call returns, so a cancelled token
                // surfaces as OperationCanceledException even when a response arrived.
                cancellationToken.ThrowIfCancellationRequested();

                if (response.ErrorException != null)
                {
                    throw new HttpException(response.ErrorMessage, response.ErrorException);
                }

                if (response.ResponseStatus != ResponseStatus.Completed)
                {
                    throw new HttpException(response.ResponseStatus.ToString());
                }

                switch (response.StatusCode)
                {
                    case HttpStatusCode.NoContent:
                    case HttpStatusCode.OK:
                    case HttpStatusCode.Created:
                        return response.Data;
                    case HttpStatusCode.Unauthorized:
                        throw new System.UnauthorizedAccessException();
                }

                {
                    // Handles any other status, such as 404 or 500. The body is read as an error
                    // message if it parses and left null otherwise; both paths throw HttpException
                    // carrying the status, so callers can filter on it.
                    HttpErrorMessage error = null;
                    try
                    {
                        error = JsonConvert.DeserializeObject<HttpErrorMessage>(response.Content);
                    }
                    catch (JsonException)
                    {
                    }

                    if (error != null)
                    {
                        throw new HttpException(error, response.StatusCode);
                    }
                    else
                    {
                        throw new HttpException(error, response.StatusCode);
                    }
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }
        private IRestClient CreateRestClient(string baseUrl)
        {
            var restClient = new RestClient(baseUrl);
            restClient.UseNewtonsoftJson();
            restClient.FailOnDeserializationError = true;

            return restClient;
        }
    }
}
