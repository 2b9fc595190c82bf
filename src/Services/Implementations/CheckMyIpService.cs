/*
 * Asks an IP-check host about the device's address. The base URL comes from a setting at
 * construction and can be replaced through SetApiBaseUrl or re-read by IsInitializedCorrectly.
 * GetMyIpAsync sends a GET for "checkmyip", relative to that base, through the repeat-action
 * service and deserializes the body. Every failure, including having no connection, yields null.
 * The instance owns its HttpClient and disposes it.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;

using Dordenor.Sdk.Abstractions.Data;
using Dordenor.Sdk.Abstractions.Exceptions;
using Dordenor.Sdk.Abstractions.Services;
using Newtonsoft.Json;

namespace Dordenor.Sdk.Portable.Services.Implementations
{
    public class CheckMyIpService : ICheckMyIpService, IDisposable
    {
        private const string serviceName = "checkmyip";

        private readonly IConnectionStateManager connectionStateManager;
        private readonly IRepeatActionService repeatActionService;
        private readonly ISettingsManager settingsManager;
        private readonly HttpClient httpClient = new HttpClient();

        private bool isDisposed;

        public CheckMyIpService(
            IConnectionStateManager connectionStateManager,
            IRepeatActionService repeatActionService,
            ISettingsManager settingsManager)
        {
            this.connectionStateManager = connectionStateManager;
            this.repeatActionService = repeatActionService;
            this.settingsManager = settingsManager;

            var baseUrl = settingsManager.GetSetting<string>("Ipott.IpRestriction.Common.Config.IpCheckHostUrl");
            SetApiBaseUrl(baseUrl);
        }

        public bool IsInitializedCorrectly
        {
            get
            {
                // A missing base address makes the null-conditional give null, which ?? turns into
                // true, so both a missing and a malformed address trigger a reload from settings.
                if (!httpClient.BaseAddress?.IsWellFormedOriginalString() ?? true)
                {
                    var baseUrl = settingsManager.GetSetting<string>("Ipott.IpRestriction.Common.Config.IpCheckHostUrl");
                    SetApiBaseUrl(baseUrl);
                }

                return httpClient.BaseAddress?.IsWellFormedOriginalString() ?? false;
            }
        }

        public async Task<CheckMyIpResult> GetMyIpAsync()
        {
            // Without a base address the relative path cannot resolve, so no request is made.
            if (httpClient.BaseAddress == null)
            {
                return null;
            }

            try
            {
                if (!connectionStateManager.IsConnectedToInternet)
                {
                    // Thrown inside the try so the catch below turns it into null like any other
                    // failure.
                    throw new NoConnectionException();
                }
                
                // The relative path resolves against the base, e.g. a base ending in "/api/" gives
                // ".../api/checkmyip".
                var response = await repeatActionService
                    .RepeatHttpRequestAsync(httpClient.GetAsync(serviceName), TimeSpan.FromMilliseconds(500), 3)
                    .ConfigureAwait(false);

                // A non-success status returns null without reading the body.
                return response.IsSuccessStatusCode
                    ? JsonConvert.DeserializeObject<CheckMyIpResult>(await response.Content.ReadAsStringAsync().ConfigureAwait(false))
                    : null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public void SetApiBaseUrl(string apiBaseUrl)
        {
            if (string.IsNullOrWhiteSpace(apiBaseUrl))
            {
                return;
            }

            // The trailing slash keeps the last segment: resolving "checkmyip" against ".../api"
            // would replace "api".
            if (!apiBaseUrl.EndsWith("/"))
            {
                apiBaseUrl += "/";
            }

            // Relative or malformed values are ignored and the previous base address stays;
            // HttpClient throws when the base address is changed after a request has been sent.
            if (Uri.TryCreate(apiBaseUrl, UriKind.Absolute, out var addressUri))
            {
                httpClient.BaseAddress = addressUri;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (isDisposed)
            {
                return;
            }

            if (disposing)
            {
                httpClient.Dispose();
            }

            isDisposed = true;
        }
    }
}
