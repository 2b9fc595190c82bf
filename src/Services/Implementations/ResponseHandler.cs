namespace Dordenor.Sdk.Portable.Services.Implementations
{
    using System;
    using System.Threading.Tasks;

    using Dordenor.Common;
    using Dordenor.Sdk.Abstractions.Data;
    using Dordenor.Sdk.Abstractions.Services;

    public class ResponseHandler : IResponseHandler
    {
        private readonly IErrorHandler errorHandler;

        public ResponseHandler(IErrorHandler errorHandler)
        {
            this.errorHandler = errorHandler;
        }

        /// <summary>
        /// Runs onSuccess for a request that went through with a successful result. A failed request
        /// goes to the error handler under the SDK error code of its status, a failed result under its
        /// backend code and log id, and a reply without a result as an unknown error.
        /// </summary>
        public async Task HandleAsync<TOut>(ApiResponseWrapper<TOut> response, Action onSuccess) where TOut : ServiceResponse
        {
            var result = response.ApiResponse?.Result;

            if (response.StatusCode != RequestStatusCode.Ok)
            {
                var errorCode = (DordenorSdkErrorCode)Enum.Parse(typeof(DordenorSdkErrorCode), response.StatusCode.ToString());
                await this.errorHandler.HandleAsync(errorCode, response).ConfigureAwait(false);
            }
            else if (result == null)
            {
                await this.errorHandler.HandleAsync(DordenorSdkErrorCode.NotSpecified, response).ConfigureAwait(false);
            }
            else if (result.Success)
            {
                onSuccess();
            }
            else
            {
                await this.errorHandler.HandleBackendErrorAsync(result.Code, response, result.LogId).ConfigureAwait(false);
            }
        }
    }
}
