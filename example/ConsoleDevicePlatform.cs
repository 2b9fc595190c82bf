/*
 * Reports the fixed platform codename "console" on every read.
 */
namespace Example
{
    using Dordenor.Sdk.Abstractions.Services;

    public class ConsoleDevicePlatform : IDevicePlatform
    {
        public string PlatformCodename => "console";
    }
}
