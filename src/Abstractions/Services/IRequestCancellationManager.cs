/*
 * Declares storage of a CancellationTokenSource per request Guid: add, delete, fetch by id, and
 * cancel all. The Guid matches ApiRequestData.RequestId.
 */
namespace Dordenor.Sdk.Abstractions.Services
{
    using System;
    using System.Threading;

    public interface IRequestCancellationManager
    {
        void AddRequest(Guid requestId, CancellationTokenSource cts);

        void DeleteRequest(Guid requestId);

        void CancelAllRequests();

        CancellationTokenSource GetTokenForRequest(Guid requestId);
    }
}
