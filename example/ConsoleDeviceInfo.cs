namespace Example
{
    using Dordenor.Sdk.Abstractions.Services;

    public class ConsoleDeviceInfo : IExtendedDeviceInfo
    {
        public void Initialize()
        {
            // A console has no device details to read.
        }
    }
}
