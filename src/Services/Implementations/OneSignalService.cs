/*
 * Starts the OneSignal push SDK with the given app id through its static Init.
 */
namespace Dordenor.Sdk.Portable.Services.Implementations
{
    using Com.OneSignal;
    using Dordenor.Sdk.Abstractions.Services;

    public class OneSignalService : IOneSignalService
    {
        public void Init(string appId)
        {
            OneSignal.Init(appId);
        }
    }
}
