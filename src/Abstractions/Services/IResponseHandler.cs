/*
 * Takes a wrapped ServiceResponse and an Action named onSuccess, returning a Task.
 */
namespace Dordenor.Sdk.Abstractions.Services
{
    using System;
    using System.Threading.Tasks;

    using Dordenor.Common;
    using Dordenor.Sdk.Abstractions.Data;

    public interface IResponseHandler
    {
        Task HandleAsync<TOut>(ApiResponseWrapper<TOut> response, Action onSuccess) where TOut : ServiceResponse;
    }
}
