/*
 * Wraps an API result: the deserialized TOut, the SDK's RequestStatusCode with an error message,
 * the raw HTTP status, the response headers and the request message that was sent. AllowRepeat and
 * JsonSerializerSettings mirror ApiRequestData.
 */
namespace Dordenor.Sdk.Abstractions.Data
{
    using System.Net;
    using System.Net.Http;
    using System.Net.Http.Headers;

    using Newtonsoft.Json;

    public class ApiResponseWrapper<TOut>
    {
        public TOut ApiResponse { get; set; }

        public RequestStatusCode StatusCode { get; set; }

        public string StatusErrorMessage { get; set; }

        public HttpStatusCode HttpStatusCode { get; set; }

        public HttpResponseHeaders ResponseHeaders { get; set; }

        public HttpRequestMessage InputRequestMessage { get; set; }

        public bool AllowRepeat { get; set; }

        public JsonSerializerSettings JsonSerializerSettings { get; set; }
    }
}
