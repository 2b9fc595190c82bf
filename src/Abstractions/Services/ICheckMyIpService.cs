/*
 * Exposes an initialized flag, an async IP lookup and a setter for the API base URL.
 */
namespace Dordenor.Sdk.Abstractions.Services
{
    using System.Threading.Tasks;

    using Dordenor.Sdk.Abstractions.Data;

    public interface ICheckMyIpService
    {
        bool IsInitializedCorrectly { get; }

        Task<CheckMyIpResult> GetMyIpAsync();

        void SetApiBaseUrl(string apiBaseUrl);
    }
}
