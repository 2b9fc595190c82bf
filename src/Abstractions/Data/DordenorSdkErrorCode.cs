namespace Dordenor.Sdk.Abstractions.Data
{
    /// <summary>
    /// The SDK's own error codes; each failed RequestStatusCode has one of the same name.
    /// </summary>
    public enum DordenorSdkErrorCode
    {
        NotSpecified,
        OperationCancelled,
        ObjectDisposed,
        TimeoutException,
        WebException,
        JsonSerializationException,
        NoConnectionException,
        HttpException,
        UnknownError
    }
}
