/*
 * Declares three kinds of handling. One takes an enum code with an ErrorType that defaults to Sdk.
 * One takes a backend code string with a log id. One takes a native code string. Each kind has a
 * second overload that also takes an additionalData object.
 */
namespace Dordenor.Sdk.Abstractions.Services
{
    using System;
    using System.Threading.Tasks;

    using Dordenor.Sdk.Abstractions.Data;

    public interface IErrorHandler
    {
        Task HandleAsync(Enum code, object exception, ErrorType errorType = ErrorType.Sdk);

        Task HandleAsync(Enum code, object exception, object additionalData, ErrorType errorType = ErrorType.Sdk);

        Task HandleBackendErrorAsync(string backendCode, object exception, string logId);

        Task HandleBackendErrorAsync(string backendCode, object exception, string logId, object additionalData);

        Task HandleNativeErrorAsync(string nativeCode, object exception);

        Task HandleNativeErrorAsync(string nativeCode, object exception, object additionalData);
    }
}
