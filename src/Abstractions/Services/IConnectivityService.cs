/*
 * Gives a network-connected flag and an async internet check against a given host.
 */
namespace Dordenor.Sdk.Abstractions.Services
{
    using System.Threading.Tasks;

    public interface IConnectivityService
    {
        bool IsNetworkConnected { get; }

        Task<bool> IsInternetAvailable(string hostToCheck);
    }
}
