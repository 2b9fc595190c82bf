namespace Dordenor.Sdk.Portable.Services.Implementations
{
    using Dordenor.Sdk.Abstractions.Data;
    using Dordenor.Sdk.Abstractions.Services;

    /// <summary>
    /// Base of the API services: points their HTTP client at AppSettings.ApiBaseUrl and ApiVersion.
    /// </summary>
    public abstract class DordenorApiService
    {
        protected readonly IHttpClientService httpClientService;

        protected DordenorApiService(IHttpClientService httpClientService, AppSettings appSettings)
        {
            this.httpClientService = httpClientService;
            this.httpClientService.SetApiBaseUrl(appSettings.ApiBaseUrl, appSettings.ApiVersion);
        }
    }
}
