/*
 * Holds a settable version check result and a device-allowed flag.
 */
namespace Dordenor.Sdk.Abstractions.AppStart
{
    public interface IBootstrapData
    {
        CheckVersionData CheckVersionData { get; set; }

        bool IsDeviceAllowed { get; set; }
    }
}
