/*
 * Builds its message from the code and message codename: for code "E1" and codename
 * "login.failed", the message is "Backend result E1: login.failed".
 */
namespace Dordenor.Sdk.Abstractions.Exceptions
{
    using System;

    public class BackendApiException : Exception
    {
        public BackendApiException(string code, string messageCodename)
            : base($"Backend result {code}: {messageCodename}")
        {
        }
    }
}
