/*
 * Supplies the host's side of the SDK for the tests. A startup module named "app" declares its
 * string files and registers the Sdk's alert, localization and module-error instances plus
 * TestHost. Fakes record shown alerts and handled errors, or report a chosen language. TestHost
 * gives the platform codename, an empty Initialize and one error definition for TestErrorCode.
 */
namespace Dordenor.Sdk.Portable.Tests
{
    using System.Collections.Generic;
    using System.Threading.Tasks;

    using Autofac;

    using Dordenor.Sdk.Abstractions.Data;
    using Dordenor.Sdk.Abstractions.Definitions;
    using Dordenor.Sdk.Abstractions.Services;
    using Dordenor.Sdk.Portable.AppStart;

    /// <summary>
    /// The host's part for the tests: the app's module with its strings, error profile and services.
    /// </summary>
    public class TestHostModule : StartupModule
    {
        public override string ModuleName => "app";

        /// <summary>
        /// This assembly's Strings directory is registered under the "app" key, the prefix the
        /// string tests look up.
        /// </summary>
        public override StringFileDefinition[] StringFilesDefinitions =>
            new[] { new StringFileDefinition { RegisterKey = "app", AssemblyPathToStringsDir = "Strings" } };

        protected override void RegisterServices(ContainerBuilder builder)
        {
            // The instances held by the static Sdk are registered, so the container hands out the
            // same objects the tests inspect.
            builder.RegisterInstance(Sdk.Alerts).As<IAlertService>();
            builder.RegisterInstance(Sdk.Localization).As<ILocalizationService>();
            // The handler is keyed by the enum type, so a lookup with typeof(TestErrorCode) as the
            // key resolves it.
            builder.RegisterInstance(Sdk.ModuleErrors).Keyed<IModuleErrorHandler>(typeof(TestErrorCode));
            // One type serves as the device platform, extended device info and errors profile.
            builder.RegisterType<TestHost>().As<IDevicePlatform>().As<IExtendedDeviceInfo>().As<IErrorsProfile>();
        }
    }

    public enum TestErrorCode
    {
        NativeFailure = 1
    }

    public class TestHost : IDevicePlatform, IExtendedDeviceInfo, IErrorsProfile
    {
        public string PlatformCodename => "tests";

        public void Initialize()
        {
        }

        /// <summary>
        /// One definition: NativeFailure maps to the string key app.nativeFailure, with separate
        /// Android and iOS native codes.
        /// </summary>
        public IEnumerable<ErrorDefinition> LoadErrorDefinitions() =>
            new[] { new ErrorDefinition(TestErrorCode.NativeFailure, "app.nativeFailure") { AndroidNativeCode = "A-17", IosNativeCode = "I-17" } };
    }

    public class RecordingAlertService : IAlertService
    {
        public List<string> Messages { get; } = new List<string>();

        /// <summary>
        /// While set, each alert stays open until it completes.
        /// </summary>
        public TaskCompletionSource<bool> Dismiss { get; set; }

        public async Task DisplayAlertAsync(string title, string message, string cancel)
        {
            // List<T> is not safe for concurrent adds, so additions are serialized on the list
            // itself.
            lock (this.Messages)
            {
                this.Messages.Add(message);
            }

            // The message is recorded before the wait, so it can be seen while the alert is still
            // open; with Dismiss unset the call completes at once.
            await (this.Dismiss?.Task ?? Task.CompletedTask);
        }
    }

    public class TestLocalizationService : ILocalizationService
    {
        public string Language { get; set; } = "en";

        public string ForcedLanguage { get; private set; }

        public string GetApplicationLanguage() => this.Language;

        /// <summary>
        /// The language is only stored, not applied to any culture, so tests can assert what was
        /// forced.
        /// </summary>
        public void ForceCultureInfo(string language) => this.ForcedLanguage = language;
    }

    public class RecordingModuleErrorHandler : IModuleErrorHandler
    {
        public List<ErrorDefinition> Handled { get; } = new List<ErrorDefinition>();

        public Task HandleAsync(ErrorDefinition errorDefinition, object exception)
        {
            this.Handled.Add(errorDefinition);
            return Task.CompletedTask;
        }
    }
}
