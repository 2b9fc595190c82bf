/*
 * Shared startup base for the platform bootstraps. It builds the AutoMapper configuration, sets up
 * the Akavache file cache and runs the engine start sequence inside one lifetime scope of
 * AppContainer.Container. ConfigureUsingScopeAsync drives that sequence: device info and push
 * setup run in the background, Sentry is configured, derived classes configure their modules,
 * error definitions are loaded, expired cache entries are cleared without being awaited, and every
 * module's start action runs. ConfigureTiles and RegisterTagPlugins resolve from the built
 * container, so they can only run after engine configuration. Derived classes supply the wiring
 * from settings to modules through the abstract members.
 */
namespace Dordenor.Sdk.Portable.AppStart
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Threading.Tasks;

    using Akavache;

    using Autofac;

    using AutoMapper;
    using AutoMapper.Mappers;

    using Dordenor.Sdk.Abstractions.AppStart;
    using Dordenor.Sdk.Abstractions.Data;
    using Dordenor.Sdk.Abstractions.Services;
    using Dordenor.Sdk.Portable.Extensions;
    using Dordenor.Sdk.Portable.Infrastructure;
    using Dordenor.Sdk.Portable.Sentry.Logging;

    using Newtonsoft.Json;

    using Plugin.DeviceInfo.Abstractions;

    using Splat;

    public abstract class BootstrapShared : IBootstrap
    {
        /// <summary>
        /// Defaults to Phone. StartupModule.Load reads a builder property named DeviceIdiom and
        /// rejects it when it is missing or Unsupported.
        /// </summary>
        protected Idiom DeviceIdiom { get; set; } = Idiom.Phone;

        /// <summary>
        /// Holds tasks that configuration starts but does not await, such as the expired-cache
        /// clear queued in ConfigureUsingScopeAsync.
        /// </summary>
        protected List<Task> backgroundTasks = new List<Task>();

        protected bool isConfigured;

        public abstract Task ConfigureEngineAsync(AppSettings appSettings, params IStartupModule[] modulesToLoad);

        public abstract Task ConfigureEngineAsync(string appSettingsAssemblyPath, string appSettingsFileName, params IStartupModule[] modulesToLoad);

        protected abstract Task ConfigureModulesAsync(ILifetimeScope scope, AppSettings appSettings, params IStartupModule[] modules);

        public void ConfigureTiles(params ITilesConfiguration[] tilesProfiles)
        {
            // TilesManager is registered as a single instance, so registrations made through this
            // short scope outlive its disposal.
            using (var scope = AppContainer.Container.BeginLifetimeScope())
            {
                var tilesManager = scope.Resolve<ITilesManager>();

                foreach (var tilesProfile in tilesProfiles)
                {
                    tilesManager.RegisterTiles(tilesProfile.LoadTilesDescription());
                    tilesManager.RegisterTilesLayouts(tilesProfile.LoadTilesLayouts());

                    // Only profiles that also implement ITilesMap add a serialization type map;
                    // the others register tiles and layouts only.
                    if (tilesProfile is ITilesMap tilesMapProfile)
                    {
                        tilesManager.RegisterSerializationTypesMap(tilesMapProfile.LoadSerializationTypesMap());
                    }
                }
            }
        }

        protected void RegisterMappers(ContainerBuilder builder)
        {
            // Built lazily on the first resolve and kept as a single instance, so the enum mapping
            // call, the profile setup and EnumerableExtensions.Init run once per container.
            builder.Register(ctx =>
                {
                    EnumToEnumMapper.Map<MemberList, MemberList>(MemberList.Destination);

                    // Yields every IMapperProfile registration, including the types StartupModule
                    // finds in ".Mappers" namespaces.
                    var profiles = ctx.Resolve<IEnumerable<IMapperProfile>>();

                    var mapperConfiguration = new MapperConfiguration(
                        cfg =>
                        {
                            foreach (var profile in profiles)
                            {
                                // Configure runs before the profile is added, so its maps are set
                                // up by the time AutoMapper reads it.
                                profile.Configure();
                                cfg.AddProfile(profile as Profile);
                            }
                        });

                    EnumerableExtensions.Init(mapperConfiguration);
                    return mapperConfiguration;
                }).As<MapperConfiguration>()
                .SingleInstance();

            // Each lifetime scope gets its own Mapper, and all of them share the one
            // MapperConfiguration.
            builder.Register(ctx => new Mapper(ctx.Resolve<MapperConfiguration>()))
                .As<IMapper>()
                .InstancePerLifetimeScope();
        }

        public void RegisterTagPlugins(params Abstractions.Definitions.ITagPlugin[] tagPlugins)
        {
            using (var scope = AppContainer.Container.BeginLifetimeScope())
            {
                // The Sentry client is a single instance, so plugins registered through this scope
                // stay registered after it is disposed.
                var sentryClient = scope.Resolve<Dordenor.Sdk.Portable.Services.ISentryClient>();

                sentryClient.RegisterPlugins(tagPlugins);
            }
        }

        protected async Task ClearExpiredCacheAsync(
            Dordenor.Sdk.Portable.Services.ICacheProvider cacheProvider,
            params IStartupModule[] modules)
        {
            await cacheProvider.ClearExpiredAsync();
        }

        protected virtual async Task ConfigureUsingScopeAsync(AppSettings appSettings, params IStartupModule[] modulesToLoad)
        {
            // Everything awaited here finishes before the using block disposes the scope, because
            // the module start actions receive this scope.
            using (var scope = AppContainer.Container.BeginLifetimeScope())
            {
                var tasks = new List<Task>();

                // Device info initialization runs on the thread pool while configuration
                // continues, and it is awaited with the other tasks at the end.
                tasks.Add(Task.Run(() => scope.Resolve<IExtendedDeviceInfo>().Initialize()));

                var sentryClient = scope.Resolve<Dordenor.Sdk.Portable.Services.ISentryClient>();
                // Sentry is configured synchronously, before modules are configured, so the later
                // startup steps use a client that is already set up.
                SetupSentry(sentryClient, appSettings);

                tasks.Add(
                    Task.Run(
                        () => scope
                              .Resolve<IOneSignalService>()
                              .Init(appSettings.OneSignalAppId)));

                // Awaited before the error manager and the module start actions, so those steps
                // run against modules that are fully configured.
                await ConfigureModulesAsync(scope, appSettings, modulesToLoad);

                RegisterErrorManager(scope);

                var cacheProvider = scope.Resolve<Dordenor.Sdk.Portable.Services.ICacheProvider>();
                // The clear runs on the thread pool and goes into backgroundTasks rather than
                // tasks, so startup does not wait for it.
                var clearExpiredTask =
                    Task.Run(() => this.ClearExpiredCacheAsync(cacheProvider));
                this.backgroundTasks.Add(clearExpiredTask);

                foreach (var module in modulesToLoad)
                {
                    // Each start action is invoked at once, so they all run alongside the device
                    // info and push setup tasks.
                    tasks.Add(module.OnModuleStartActionAsync(scope));
                }

                await Task.WhenAll(tasks).ConfigureAwait(false);
            }
        }

        protected virtual void SetupSentry(Dordenor.Sdk.Portable.Services.ISentryClient sentryClient, AppSettings appSettings)
        {
            sentryClient.Environment = appSettings.Environment;
            sentryClient.Release = appSettings.AppVersion;
            // Platform is fixed, while the other values come from the settings.
            sentryClient.Platform = "csharp";
            sentryClient.IgnoreBreadcrumbs = appSettings.IgnoreBreadcrumbs;
            sentryClient.LogScrubber = new LogScrubber();
        }

        /// <summary>
        /// Collects configuration keys for GetAndRegisterConfigurationAsync and registers each
        /// module's string files. App keys come first, then each module's keys in module order,
        /// with no duplicates removed. For example, app keys ["A"], one module with ["B.*"] and one
        /// with null give ["A", "B.*"].
        /// </summary>
        protected List<string> ConfigureModulesShared(
            AppSettings appSettings,
            IStringsService stringsService,
            Action<Assembly, IStartupModule> additionalModuleAction,
            params IStartupModule[] modules)
        {
            var configurationKeys = new List<string>();

            if (appSettings.AppConfigurationKeys != null && appSettings.AppConfigurationKeys.Any())
            {
                configurationKeys.AddRange(appSettings.AppConfigurationKeys);
            }

            foreach (var module in modules)
            {
                // The module's own assembly is where its string files are read from, and it is
                // also passed to the extra per-module action.
                var moduleAssembly = module.GetType().GetTypeInfo().Assembly;

                if (module.StringFilesDefinitions != null)
                {
                    foreach (var definition in module.StringFilesDefinitions)
                    {
                        stringsService.RegisterStrings(definition.RegisterKey,
                            moduleAssembly,
                            appSettings.ForceCultureInfoLanguage,
                            definition.AssemblyPathToStringsDir);
                    }
                }

                var moduleConfigurationKeys = module.ConfigurationSettingsKeys;

                if (moduleConfigurationKeys != null && moduleConfigurationKeys.Any())
                {
                    configurationKeys.AddRange(moduleConfigurationKeys);
                }

                // Runs last for each module, after its strings and keys are handled; a null action
                // is skipped.
                additionalModuleAction?.Invoke(moduleAssembly, module);
            }

            return configurationKeys;
        }

        protected virtual IEnumerable<IMapperProfile> ResolveMapperProfiles(ILifetimeScope scope)
        {
            return scope.Resolve<IEnumerable<IMapperProfile>>();
        }

        protected async Task GetAndRegisterConfigurationAsync(ILifetimeScope scope, List<string> configurationKeys)
        {
            await scope
                .Resolve<IBootstrapConfigurationManager>()
                .GetAndRegisterConfigurationAsync(configurationKeys)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Returns false without configuring anything when the file yields no settings. Otherwise
        /// it passes them to the abstract ConfigureEngineAsync overload and returns true once that
        /// completes.
        /// </summary>
        protected async Task<bool> LoadAppSettingsFromFile(string appSettingsAssemblyPath, string appSettingsFileName, params IStartupModule[] modulesToLoad)
        {
            var configured = false;

            var assemblyFileService = new Services.Implementations.AssemblyFileService();
            var appSettings = assemblyFileService.LoadFileFromAssembly<AppSettings>(appSettingsAssemblyPath, appSettingsFileName);

            if (appSettings != null)
            {
                await this.ConfigureEngineAsync(appSettings, modulesToLoad);
                configured = true;
            }

            return configured;
        }

        protected void ConfigureCacheProvider(AppSettings appSettings)
        {
            // Initializing file cache (akavache)
            BlobCache.ApplicationName = appSettings.AppName;

            // Registered in Splat's locator, where Akavache looks up its JSON settings.
            // TypeNameHandling.All writes type names, so cached objects read back as their
            // concrete types.
            Locator.CurrentMutable.RegisterConstant(
                new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.All },
                typeof(JsonSerializerSettings));

            // Runs after ApplicationName and the serializer settings are set, so both are in
            // effect when the cache starts.
            BlobCache.EnsureInitialized();
        }
        
        protected void RegisterErrorManager(ILifetimeScope scope)
        {
            // Error definitions from every IErrorsProfile go into the single-instance errors
            // manager, in resolve order.
            var profiles = scope.Resolve<IEnumerable<IErrorsProfile>>();
            var errorsManager = scope.Resolve<IErrorsManager>();

            foreach (var profile in profiles)
            {
                errorsManager.RegisterErrors(profile.LoadErrorDefinitions());
            }
        }
    }
}
