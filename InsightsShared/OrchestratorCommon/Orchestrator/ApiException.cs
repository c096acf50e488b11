using System;

namespace OrchestratorCommon.Orchestrator
{
    /// <summary>An Orchestrator call that answered with a status other than success.</summary>
    public class ApiException : Exception
    {
        public int StatusCode { get; }

        public string Response { get; }

        public ApiException(string message, int statusCode, string response)
            : base($"{message}\n\nStatus: {statusCode}\nResponse: \n{response}")
        {
            StatusCode = statusCode;
            Response = response;
        }
    }

    /// <summary>Sends the OData requests of the Orchestrator clients and reads their JSON answers.</summary>
    internal static class OrchestratorHttp
    {
        public static async System.Threading.Tasks.Task<T> SendAsync<T>(System.Net.Http.HttpClient httpClient, System.Net.Http.HttpMethod method, string baseUrl, string route, object body, System.Threading.CancellationToken cancellationToken)
        {
            using var request = new System.Net.Http.HttpRequestMessage(method, (baseUrl ?? "").TrimEnd('/') + "/" + route);
            request.Headers.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
            if (body != null)
            {
                request.Content = new System.Net.Http.StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(body), System.Text.Encoding.UTF8, "application/json");
            }

            using var response = await httpClient.SendAsync(request, cancellationToken).ConfigureAwait(false);
            var text = response.Content == null ? null : await response.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
            if (!response.IsSuccessStatusCode)
            {
                throw new ApiException("The HTTP status code of the response was not expected (" + (int)response.StatusCode + ").", (int)response.StatusCode, text);
            }

            return string.IsNullOrEmpty(text) ? default : Newtonsoft.Json.JsonConvert.DeserializeObject<T>(text);
        }

        public static string Query(params (string Name, object Value)[] parameters)
        {
            var pairs = parameters.Where(p => p.Value != null)
                .Select(p => Uri.EscapeDataString(p.Name) + "=" + Uri.EscapeDataString(p.Value is bool b ? (b ? "true" : "false") : Convert.ToString(p.Value, System.Globalization.CultureInfo.InvariantCulture)));
            var query = string.Join("&", pairs);
            return query.Length == 0 ? "" : "?" + query;
        }
    }
}
