// Stands in for the package RestSharp.Serializers.NewtonsoftJson, which is served only for RestSharp 108:
// RestSharp 106's serializer interface with Newtonsoft.Json.
using Newtonsoft.Json;
using RestSharp.Serialization;

namespace RestSharp.Serializers.NewtonsoftJson
{
    public class JsonNetSerializer : IRestSerializer
    {
        public string[] SupportedContentTypes { get; } = { "application/json", "text/json", "*+json" };
        public DataFormat DataFormat => DataFormat.Json;
        public string ContentType { get; set; } = "application/json";

        public string Serialize(object obj) => JsonConvert.SerializeObject(obj);
        /// <summary>
        /// A parameter is serialized by its value alone; its name and type play no part.
        /// </summary>
        public string Serialize(Parameter parameter) => Serialize(parameter.Value);
        public T Deserialize<T>(IRestResponse response) => JsonConvert.DeserializeObject<T>(response.Content);
    }

    public static class RestClientExtensions
    {
        /// <summary>
        /// Replaces the client's default JSON serializer for request bodies and responses with this
        /// one.
        /// </summary>
        public static IRestClient UseNewtonsoftJson(this IRestClient client) => client.UseSerializer(() => new JsonNetSerializer());
    }
}
