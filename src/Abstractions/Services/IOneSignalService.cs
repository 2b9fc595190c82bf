/*
 * Init takes an app id string, the same type as AppSettings.OneSignalAppId.
 */
namespace Dordenor.Sdk.Abstractions.Services
{
    public interface IOneSignalService
    {
        void Init(string appId);
    }
}
