namespace Dordenor.Sdk.Abstractions.Services
{
    /// <summary>
    /// Names the platform the app runs on; the host app implements it.
    /// </summary>
    public interface IDevicePlatform
    {
        string PlatformCodename { get; }
    }
}
