namespace Dordenor.Sdk.Portable.AppStart
{
    using System.Threading.Tasks;

    using Autofac;
    using Dordenor.Sdk.Abstractions.AppStart;
    using Dordenor.Sdk.Abstractions.Data;
    using Dordenor.Sdk.Abstractions.Services;
    using Dordenor.Sdk.Portable.Infrastructure;

    /// <summary>
    /// Starts the SDK: the app calls one of the ConfigureEngineAsync overloads once, with the
    /// SDK's module and its own.
    /// </summary>
    public class Bootstrap : BootstrapShared
    {
        public override async Task ConfigureEngineAsync(AppSettings appSettings, params IStartupModule[] modulesToLoad)
        {
            if (this.isConfigured)
            {
                return;
            }

            this.isConfigured = true;

            this.ConfigureCacheProvider(appSettings);

            var builder = new ContainerBuilder();
            builder.Properties["DeviceIdiom"] = this.DeviceIdiom;
            builder.RegisterInstance(appSettings);

            foreach (var module in modulesToLoad)
            {
                builder.RegisterModule(module);
            }

            this.RegisterMappers(builder);

            AppContainer.Container = builder.Build();

            await this.ConfigureUsingScopeAsync(appSettings, modulesToLoad);
        }

        public override Task ConfigureEngineAsync(string appSettingsAssemblyPath, string appSettingsFileName, params IStartupModule[] modulesToLoad)
        {
            return this.LoadAppSettingsFromFile(appSettingsAssemblyPath, appSettingsFileName, modulesToLoad);
        }

        /// <summary>
        /// Registers the modules' strings, checks the connection (requests refuse to go out before
        /// that), then fetches the configuration keys of the app and of the modules.
        /// </summary>
        protected override async Task ConfigureModulesAsync(ILifetimeScope scope, AppSettings appSettings, params IStartupModule[] modules)
        {
            var configurationKeys = this.ConfigureModulesShared(appSettings, scope.Resolve<IStringsService>(), null, modules);

            await scope.Resolve<IConnectionStateManager>().InitializeAsync();

            await this.GetAndRegisterConfigurationAsync(scope, configurationKeys);
        }
    }
}
