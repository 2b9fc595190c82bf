namespace Dordenor.Sdk.Portable.Tests
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;

    using Autofac;

    using Backend;

    using Dordenor.Sdk.Abstractions.Data;
    using Dordenor.Sdk.Abstractions.Services;
    using Dordenor.Sdk.Portable.AppStart;
    using Dordenor.Sdk.Portable.Infrastructure;

    /// <summary>
    /// The SDK started once for all tests, as an app starts it, against the backend stand-in.
    /// </summary>
    public static class Sdk
    {
        /// <summary>
        /// Lazy runs StartOnceAsync a single time even when tests call it in parallel. A failed
        /// start stays failed for the whole run, because the faulted task is what is cached.
        /// </summary>
        private static readonly Lazy<Task> Started = new Lazy<Task>(StartOnceAsync);

        public static AppSettings Settings { get; } = new AppSettings
        {
            AppName = "Tests",
            AppVersion = "9.9.9",
            Environment = "tests",
            ApiBaseUrl = "http://localhost:5080/",
            ApiVersion = "v1",
            PingHostUrl = "localhost:5080",
            SentryDsn = "http://testkey@localhost:5080/1",
            GoogleAnaliticsTrackId = "UA-APP-1",
            OneSignalAppId = "tests-app-id",
            DefaultCultureInfoLanguage = "en",
            AppConfigurationKeys = new List<string> { "App.WelcomeText", "Ipott.VideoTest.Config.*" }
        };

        public static Bootstrap Bootstrap { get; } = new Bootstrap();

        public static RecordingAlertService Alerts { get; } = new RecordingAlertService();

        public static TestLocalizationService Localization { get; } = new TestLocalizationService();

        public static RecordingModuleErrorHandler ModuleErrors { get; } = new RecordingModuleErrorHandler();

        public static Task StartAsync() => Started.Value;

        public static T Resolve<T>() => AppContainer.Container.Resolve<T>();

        /// <summary>
        /// Runs the action while the ping host does not answer, as when the device is offline.
        /// </summary>
        public static async Task WhileOfflineAsync(Func<Task> action)
        {
            var connection = Resolve<IConnectionStateManager>();
            var pingHost = Settings.PingHostUrl;
            // No listener is expected on port 1 of localhost, so the ping fails. The check is run
            // right away so the offline state is in place before the action starts.
            Settings.PingHostUrl = "localhost:1";
            try
            {
                await connection.CheckInternetConnectionAsync();
                await action();
            }
            finally
            {
                Settings.PingHostUrl = pingHost;
                // Checked again after restoring the host, so that later tests find the manager
                // online.
                await connection.CheckInternetConnectionAsync();
            }
        }

        public static async Task<List<string>> AlertsDuringAsync(Func<Task> action)
        {
            var before = Alerts.Messages.Count;
            await action();
            // Returns only the messages added while the action ran. For example, with 3 messages
            // before and 4 after, it gives the fourth.
            return Alerts.Messages.Skip(before).ToList();
        }

        /// <summary>
        /// An entry of the app's blob cache whose time was up before the start.
        /// </summary>
        public static string ExpiredCacheEntry { get; } = Path.Combine(Path.GetTempPath(), "BlobCache", Settings.AppName, "expired-entry");

        private static async Task StartOnceAsync()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(ExpiredCacheEntry));
            File.WriteAllText(ExpiredCacheEntry, "old");
            // Backdated by one day so the cache vacuum that runs at start finds this entry
            // expired. ServicesTests then waits for the file to disappear.
            File.SetLastWriteTimeUtc(ExpiredCacheEntry, DateTime.UtcNow.AddDays(-1));

            // The server is started before the engine is configured, so any request made during
            // configuration finds it listening.
            await BackendServer.Create(new[] { "--urls", Settings.ApiBaseUrl }).StartAsync();
            await Bootstrap.ConfigureEngineAsync(Settings, new DordenorSdkPortableModule(), new TestHostModule());
        }
    }
}
