namespace Dordenor.Sdk.Portable.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    using Autofac;

    using Backend;

    using Dordenor.Sdk.Abstractions.Data;
    using Dordenor.Sdk.Portable.AppStart;
    using Dordenor.Sdk.Portable.Infrastructure;

    using Xunit;

    /// <summary>
    /// The SDK started once for all tests, as an app starts it, against the backend stand-in.
    /// </summary>
    public static class Sdk
    {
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

        private static async Task StartOnceAsync()
        {
            await BackendServer.Create(new[] { "--urls", Settings.ApiBaseUrl }).StartAsync();
            await Bootstrap.ConfigureEngineAsync(Settings, new DordenorSdkPortableModule(), new TestHostModule());
        }
    }
}
