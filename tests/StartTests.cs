/*
 * Checks that a started SDK exposes the app and module settings and the app strings through its
 * resolved services. Test parallelization is off for the whole assembly because many tests start
 * and use the same static Sdk.
 */
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Dordenor.Sdk.Portable.Tests
{
    using System.Threading.Tasks;

    using Dordenor.Sdk.Abstractions.Services;

    using Xunit;

    public class StartTests
    {
        [Fact]
        public async Task Bootstrap_starts_the_sdk_and_fetches_the_app_and_module_settings_from_the_server()
        {
            await Sdk.StartAsync();

            var settings = Sdk.Resolve<ISettingsManager>();
            Assert.Equal("Hello from the backend stand-in", settings.GetSetting<string>("App.WelcomeText"));
            Assert.Equal("wide", settings.GetSetting<string>("Ipott.Tiles.DefaultLayout"));
            // The {Name} placeholder is filled from the anonymous object's Name property.
            Assert.Equal("Welcome, Ada!", Sdk.Resolve<IStringsService>().Format("app.welcome", new { Name = "Ada" }));
        }
    }
}
