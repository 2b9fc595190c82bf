/*
 * Supplies a fixed table that pairs each SDK error code with the strings key of the message shown
 * for it. The array is built anew on each call.
 */
namespace Dordenor.Sdk.Portable.Services.Implementations
{
    using System.Collections.Generic;

    using Dordenor.Sdk.Abstractions.Data;
    using Dordenor.Sdk.Abstractions.Definitions;
    using Dordenor.Sdk.Abstractions.Services;

    public class DordenorSdkErrorsProfile : IErrorsProfile
    {
        public IEnumerable<ErrorDefinition> LoadErrorDefinitions()
        {
            // ObjectDisposed, JsonSerializationException and UnknownError share the generic
            // sdk.errorOccurred text. NotSpecified has no entry in this table; ResponseHandler
            // raises that code for a reply without a result.
            return new[]
            {
                new ErrorDefinition(DordenorSdkErrorCode.OperationCancelled, "sdk.operationCancelledException"),
                new ErrorDefinition(DordenorSdkErrorCode.ObjectDisposed, "sdk.errorOccurred"),
                new ErrorDefinition(DordenorSdkErrorCode.TimeoutException, "sdk.timeoutException"),
                new ErrorDefinition(DordenorSdkErrorCode.WebException, "sdk.webException"),
                new ErrorDefinition(DordenorSdkErrorCode.JsonSerializationException, "sdk.errorOccurred"),
                new ErrorDefinition(DordenorSdkErrorCode.NoConnectionException, "sdk.noInternetConnection"),
                new ErrorDefinition(DordenorSdkErrorCode.HttpException, "sdk.httpException"),
                new ErrorDefinition(DordenorSdkErrorCode.UnknownError, "sdk.errorOccurred")
            };
        }
    }
}
