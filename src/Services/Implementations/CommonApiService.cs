/*
 * Posts a configuration request to the server's Configuration/GetSettings endpoint through the
 * inherited HTTP client service.
 */
using System.Threading.Tasks;

using Dordenor.Common.Messages;
using Dordenor.Sdk.Abstractions.Data;
using Dordenor.Sdk.Abstractions.Services;

namespace Dordenor.Sdk.Portable.Services.Implementations
{
    public class CommonApiService : DordenorApiService, ICommonApiService
    {
        private readonly IDevicePlatform devicePlatform;

        public CommonApiService(IHttpClientService httpClientService, AppSettings appSettings, IDevicePlatform devicePlatform)
            : base(httpClientService, appSettings)
        {
            this.devicePlatform = devicePlatform;
        }

        public async Task<ApiResponseWrapper<GetSettingsResponse>> GetConfigurationAsync(GetSettingsArgs args)
        {
            // The caller's args object is changed in place to carry the device platform codename,
            // so null args throws here.
            args.PlatformCodename = devicePlatform.PlatformCodename;

            return await httpClientService.DoPostAsync<GetSettingsArgs, GetSettingsResponse>(new ApiRequestData<GetSettingsArgs>
            {
                ApiRequestArgs = args,
                TargetUrl = "Configuration/GetSettings"
            }).ConfigureAwait(false);
        }
    }
}
