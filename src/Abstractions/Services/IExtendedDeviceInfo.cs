namespace Dordenor.Sdk.Abstractions.Services
{
    /// <summary>
    /// Device details read at start; the host app implements it.
    /// </summary>
    public interface IExtendedDeviceInfo
    {
        void Initialize();
    }
}
