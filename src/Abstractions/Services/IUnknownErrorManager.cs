/*
 * Takes an exception and an ApiResponseWrapper; unlike IResponseHandler, TOut has no
 * ServiceResponse constraint here.
 */
namespace Dordenor.Sdk.Abstractions.Services
{
    using System;
    using System.Threading.Tasks;

    using Dordenor.Sdk.Abstractions.Data;

    public interface IUnknownErrorManager
    {
        Task HandleAsync<TOut>(Exception exception, ApiResponseWrapper<TOut> response);
    }
}
