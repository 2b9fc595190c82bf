/*
 * Runs the same start a host app uses, with settings loaded from a file, then opens one lifetime
 * scope. From that scope it resolves four SDK services and prints a translated string, a formatted
 * currency amount, a server setting and the public IP.
 */
namespace Example
{
    using System;
    using System.Threading.Tasks;

    using Autofac;
    using Dordenor.Sdk.Abstractions.Services;
    using Dordenor.Sdk.Portable.AppStart;
    using Dordenor.Sdk.Portable.Infrastructure;

    /// <summary>
    /// Starts the SDK as a host app does, then prints a few of its results.
    /// </summary>
    public static class Program
    {
        public static async Task Main()
        {
            // "Example" is the assembly path and "appsettings.json" the file name; because this is
            // awaited, nothing below runs until start has finished.
            await new Bootstrap().ConfigureEngineAsync("Example", "appsettings.json", new DordenorSdkPortableModule(), new ExampleModule());

            using (var scope = AppContainer.Container.BeginLifetimeScope())
            {
                Console.WriteLine("Translated string: " + scope.Resolve<IStringsService>().Format("sdk.noInternetConnection"));
                Console.WriteLine("Formatted amount: " + scope.Resolve<ICurrencyFormatter>().Format(1234.5m, "EUR"));
                Console.WriteLine("Setting from the server: " + scope.Resolve<ISettingsManager>().GetSetting<string>("App.WelcomeText"));
                // The null-conditional turns a null result into a null address, so the line prints
                // "Public IP: " with nothing after it rather than throwing.
                Console.WriteLine("Public IP: " + (await scope.Resolve<ICheckMyIpService>().GetMyIpAsync())?.IpAddress);
            }
        }
    }
}
