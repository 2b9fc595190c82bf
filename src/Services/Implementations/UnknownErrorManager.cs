/*
 * Turns an unexpected exception during an API call into a failed response instead of a thrown
 * error.
 */
namespace Dordenor.Sdk.Portable.Services.Implementations
{
    using System;
    using System.Threading.Tasks;

    using Dordenor.Sdk.Abstractions.Data;
    using Dordenor.Sdk.Abstractions.Services;

    public class UnknownErrorManager : IUnknownErrorManager
    {
        private readonly IStringsService stringsService;

        public UnknownErrorManager(IStringsService stringsService)
        {
            this.stringsService = stringsService;
        }

        public Task HandleAsync<TOut>(Exception exception, ApiResponseWrapper<TOut> response)
        {
            // The wrapper is changed in place, so the caller sees UnknownError and the generic
            // message on the object it passed in. The returned task is already complete.
            response.StatusCode = RequestStatusCode.UnknownError;
            response.StatusErrorMessage = this.stringsService.Format("sdk.errorOccurred");

            return Task.CompletedTask;
        }
    }
}
