/*
 * Sends GetSettingsArgs, a key list with a platform codename, and returns GetSettingsResponse
 * wrapped in ApiResponseWrapper.
 */
namespace Dordenor.Sdk.Abstractions.Services
{
    using System.Threading.Tasks;

    using Dordenor.Common.Messages;
    using Dordenor.Sdk.Abstractions.Data;

    public interface ICommonApiService
    {
        Task<ApiResponseWrapper<GetSettingsResponse>> GetConfigurationAsync(GetSettingsArgs args);
    }
}
