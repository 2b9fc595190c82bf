/*
 * Maps an HTTP status code to a message key and returns the text that IStringsService formats for
 * that key. Six status codes map to four specific keys. Every other code gets the generic HTTP
 * message.
 */
namespace Dordenor.Sdk.Portable.Infrastructure
{
    using System.Net;

    using Dordenor.Sdk.Abstractions.Services;

    public static class HttpErrorTranslator
    {
        public static string GetErrorMsgForHttpCode(HttpStatusCode httpStatusCode, IStringsService stringsService)
        {
            switch (httpStatusCode)
            {
                case HttpStatusCode.NotFound:
                    return stringsService.Format("sdk.notFoundException");

                // 401 and 403 share one message.
                case HttpStatusCode.Unauthorized:
                case HttpStatusCode.Forbidden:
                    return stringsService.Format("sdk.unauthorizedException");

                // Both the client timeout (408) and the gateway timeout (504) count as timeouts.
                case HttpStatusCode.RequestTimeout:
                case HttpStatusCode.GatewayTimeout:
                    return stringsService.Format("sdk.timeoutException");

                case HttpStatusCode.InternalServerError:
                    return stringsService.Format("sdk.serverErrorException");

                // Any other status falls back to sdk.httpException, including 400, 502 and even
                // success codes.
                default:
                    return stringsService.Format("sdk.httpException");
            }
        }
    }
}
