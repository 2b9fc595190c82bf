/*
 * Declares the HTTP layer, which holds a settable base URL and version and a timeout. Every
 * request method constrains TOut to ServiceResponse and returns it in an ApiResponseWrapper. It
 * extends IDisposable.
 */
namespace Dordenor.Sdk.Abstractions.Services
{
    using System;
    using System.Net.Http;
    using System.Threading.Tasks;

    using Dordenor.Common;
    using Dordenor.Sdk.Abstractions.Data;
    using Newtonsoft.Json;

    public interface IHttpClientService : IDisposable
    {
        string ApiBaseUrl { get; }

        string ApiVersion { get; }

        void SetApiBaseUrl(string apiBaseUrl, string apiVersion);

        void SetTimeout(TimeSpan timeout);

        /// <summary>
        /// DoPostAsync and DoGetAsync read the target, arguments, request id, repeat flag and JSON
        /// settings from one ApiRequestData.
        /// </summary>
        Task<ApiResponseWrapper<TOut>> DoPostAsync<TArgs, TOut>(ApiRequestData<TArgs> requestData) where TOut : ServiceResponse;

        Task<ApiResponseWrapper<TOut>> DoGetAsync<TArgs, TOut>(ApiRequestData<TArgs> requestData) where TOut : ServiceResponse;

        /// <summary>
        /// DoSendRequestAsync takes a prepared HttpRequestMessage with the id and repeat flag given
        /// separately; its second overload also takes JSON settings.
        /// </summary>
        Task<ApiResponseWrapper<TOut>> DoSendRequestAsync<TOut>(HttpRequestMessage reqMsg, Guid requestId, bool allowRepeat) where TOut : ServiceResponse;

        Task<ApiResponseWrapper<TOut>> DoSendRequestAsync<TOut>(HttpRequestMessage reqMsg, Guid requestId, bool allowRepeat, JsonSerializerSettings jsonSerializerSettings) where TOut : ServiceResponse;
    }
}
