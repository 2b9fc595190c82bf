/*
 * Wraps the connectivity plugin: reports whether a network is connected and whether a given host
 * answers on port 80 within 5000 milliseconds.
 */
using System.Threading.Tasks;
using Dordenor.Sdk.Abstractions.Services;
using Plugin.Connectivity;

namespace Dordenor.Sdk.Portable.Services.Implementations
{
    public class ConnectivityService : IConnectivityService
    {
        public bool IsNetworkConnected => CrossConnectivity.Current.IsConnected;

        public async Task<bool> IsInternetAvailable(string hostToCheck)
        {
            return await CrossConnectivity.Current.IsRemoteReachable(hostToCheck, 80, 5000);
        }
    }
}
