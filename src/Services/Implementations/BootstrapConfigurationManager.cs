/*
 * Fetches named settings from the server and stores them in the settings manager, then marks the
 * optional bootstrap data as allowed to continue on an allowed device. The bootstrap data is
 * resolved once in the constructor with ResolveOptional, so when nothing is registered it stays
 * null and that step is skipped.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Autofac;

using Dordenor.Common.Messages;
using Dordenor.Sdk.Abstractions.AppStart;
using Dordenor.Sdk.Abstractions.Data;
using Dordenor.Sdk.Abstractions.Services;
using Plugin.Settings;

namespace Dordenor.Sdk.Portable.Services.Implementations
{
    public class BootstrapConfigurationManager : IBootstrapConfigurationManager
    {
        protected readonly IResponseHandler responseHandler;
        protected readonly ISettingsManager settingsManager;
        protected readonly ICommonApiService commonApiService;
        protected readonly ILifetimeScope scope;
        protected readonly IBootstrapData bootstrapData;

        public BootstrapConfigurationManager(
            IResponseHandler responseHandler, 
            ISettingsManager settingsManager, 
            ICommonApiService commonApiService,
            ILifetimeScope scope)
        {
            this.responseHandler = responseHandler;
            this.settingsManager = settingsManager;
            this.commonApiService = commonApiService;
            this.scope = scope;

            bootstrapData = this.scope.ResolveOptional<IBootstrapData>();
        }

        protected static Plugin.Settings.Abstractions.ISettings AppSettings => CrossSettings.Current;

        public virtual async Task GetAndRegisterConfigurationAsync(List<string> configurationKeys)
        {
            // Blank keys and duplicates are removed first, e.g. ["a", "", "a", "b"] becomes ["a",
            // "b"]; if nothing remains, no request is sent.
            configurationKeys = configurationKeys.Where(s => !string.IsNullOrWhiteSpace(s)).Distinct().ToList();

            if (configurationKeys.Any())
            {
                var response = await commonApiService.GetConfigurationAsync(
                    new GetSettingsArgs
                    {
                        Settings = configurationKeys
                    }).ConfigureAwait(false);

                // Settings are stored only through the callback handed to the response handler,
                // which decides whether it runs for this response.
                await responseHandler.HandleAsync(response, () => settingsManager.SetSettings(response.ApiResponse.Settings));
            }

            if (bootstrapData != null)
            {
                // These flags are set after the fetch step, whether or not any keys were
                // requested.
                bootstrapData.CheckVersionData = new CheckVersionData
                {
                    Action = CheckVersionAction.AllowToContinue
                };

                bootstrapData.IsDeviceAllowed = true;
            }
        }
    }
}
