/*
 * Every value except Ok has a DordenorSdkErrorCode of the same name and number; Ok is 0 here,
 * where that enum has NotSpecified.
 */
namespace Dordenor.Sdk.Abstractions.Data
{
    public enum RequestStatusCode
    {
        Ok,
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
