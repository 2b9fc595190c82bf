/*
 * Tests string lookup and formatting: named values filled from anonymous objects, plural forms
 * chosen per language, the device language layered over the default, a forced language, fallbacks
 * for missing or blank keys, and currency amounts per culture. StringsFor builds a container from
 * the SDK module alone, with a fake localization service, so each test picks the device language
 * itself. The other tests go through the started static Sdk. Files formats the plural key for
 * several counts in one call.
 */
namespace Dordenor.Sdk.Portable.Tests
{
    using System.Globalization;
    using System.Linq;
    using System.Threading.Tasks;

    using Autofac;

    using Dordenor.Sdk.Abstractions.Data;
    using Dordenor.Sdk.Abstractions.Services;
    using Dordenor.Sdk.Portable.AppStart;
    using Dordenor.Sdk.Portable.Infrastructure;

    using Plugin.DeviceInfo.Abstractions;

    using Xunit;

    public class StringsTests
    {
        /// <summary>
        /// The SDK's module on its own, with the app's strings registered for a device language.
        /// </summary>
        private static IStringsService StringsFor(TestLocalizationService localization, string forcedLanguage = null)
        {
            // A new container is built on each call, so language settings from one test do not
            // carry into the next.
            var builder = new ContainerBuilder();
            // The device idiom goes in through the builder's Properties rather than as a
            // registration.
            builder.Properties["DeviceIdiom"] = Idiom.Phone;
            builder.RegisterModule(new DordenorSdkPortableModule());
            // English is the default language; forcedLanguage, when given, is also passed to
            // RegisterStrings below.
            builder.RegisterInstance(new AppSettings { DefaultCultureInfoLanguage = "en", ForceCultureInfoLanguage = forcedLanguage });
            builder.RegisterInstance(localization).As<ILocalizationService>();

            var strings = builder.Build().Resolve<IStringsService>();
            // The strings come from the Strings folder of this assembly and are registered under
            // the "app" prefix, which is why keys read as app.welcome.
            strings.RegisterStrings("app", typeof(StringsTests).Assembly, forcedLanguage, "Strings");
            return strings;
        }

        /// <summary>
        /// Returns one formatted string per count, in order; Count fills the plural placeholder, so
        /// counts 1 and 2 give the singular and plural English forms.
        /// </summary>
        private static string[] Files(IStringsService strings, params int[] counts) =>
            counts.Select(count => strings.Format("app.files", new { Count = count })).ToArray();

        [Fact]
        public async Task The_started_sdk_formats_strings_with_named_values_and_plurals()
        {
            await Sdk.StartAsync();
            var strings = Sdk.Resolve<IStringsService>();

            Assert.Equal("Welcome, Ada!", strings.Format("app.welcome", new { Name = "Ada" }));
            Assert.Equal(new[] { "1 file found", "2 files found" }, Files(strings, 1, 2));
            // sdk.tryAgain comes from strings under the sdk prefix, which resolve alongside the
            // app's own.
            Assert.Equal("Try again", strings.Format("sdk.tryAgain"));
        }

        [Fact]
        public void The_device_language_extends_the_default_one_and_picks_the_polish_plural_rule()
        {
            var strings = StringsFor(new TestLocalizationService { Language = "pl-PL" });

            Assert.Equal("Witaj, Ada!", strings.Format("app.welcome", new { Name = "Ada" }));
            // This key is missing from the Polish strings, so the English default text shows
            // through.
            Assert.Equal("English only", strings.Format("app.onlyInEnglish"));
            // Polish has three forms: 1 takes the singular; 3 and 22 end in 2 to 4 outside 12 to
            // 14 and take "pliki"; 13, 25 and 0 take "plików".
            Assert.Equal(
                new[] { "Znaleziono 1 plik", "Znaleziono 3 pliki", "Znaleziono 13 plików", "Znaleziono 22 pliki", "Znaleziono 25 plików", "Znaleziono 0 plików" },
                Files(strings, 1, 3, 13, 22, 25, 0));
        }

        [Fact]
        public void A_forced_language_wins_over_the_device_language()
        {
            // The device reports German, but the forced "pl" decides which strings are used.
            var strings = StringsFor(new TestLocalizationService { Language = "de-DE" }, "pl");

            Assert.Equal("Witaj, Ada!", strings.Format("app.welcome", new { Name = "Ada" }));
        }

        [Fact]
        public void German_takes_the_standard_plural_rule()
        {
            var strings = StringsFor(new TestLocalizationService { Language = "de-DE" });

            // German has one form for 1 and another for every other count, so 3 and 13 share
            // "Dateien", unlike Polish.
            Assert.Equal(new[] { "1 Datei gefunden", "3 Dateien gefunden", "13 Dateien gefunden" }, Files(strings, 1, 3, 13));
        }

        [Fact]
        public void A_language_without_a_file_forces_the_default_one()
        {
            var localization = new TestLocalizationService { Language = "fr-FR" };
            var strings = StringsFor(localization);

            // There is no French file, so the default "en" is forced through the localization
            // service; the fake records it in ForcedLanguage.
            Assert.Equal("en", localization.ForcedLanguage);
            Assert.Equal("Welcome, Ada!", strings.Format("app.welcome", new { Name = "Ada" }));
            Assert.Equal(new[] { "1 file found", "5 files found" }, Files(strings, 1, 5));
        }

        [Fact]
        public void Missing_and_blank_translations()
        {
            // The fake defaults to "en".
            var strings = StringsFor(new TestLocalizationService());

            // A key with no text comes back as the key in braces, whether it is unknown under a
            // registered prefix or its prefix was never registered.
            Assert.Equal("{app.missing}", strings.Format("app.missing"));
            Assert.Equal("{other.welcome}", strings.Format("other.welcome"));
            // A key that exists with a blank value gives an empty string, not the braced key.
            Assert.Equal(string.Empty, strings.Format("app.blank"));
        }

        [Theory]
        [InlineData("pl-PL", "PLN", "1 234,50 zł")]
        [InlineData("de-DE", "EUR", "1.234,50 €")]
        [InlineData("en-US", "USD", "$1,234.50")]
        [InlineData("", "GBP", "£1,234.50")]
        public async Task Amounts_take_the_culture_format_and_the_currency_symbol(string culture, string currencyCode, string expected)
        {
            await Sdk.StartAsync();
            // The culture is restored in finally, so a failed assertion cannot leave later code on
            // this thread in the test culture.
            var previous = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo(culture);
            try
            {
                // ICurrencyFormatter is resolved from a lifetime scope, which is disposed once the
                // check is done.
                using (var scope = AppContainer.Container.BeginLifetimeScope())
                {
                    var formatted = scope.Resolve<ICurrencyFormatter>().Format(1234.5m, currencyCode);
                    // Non-breaking and narrow no-break spaces are turned into plain spaces so the
                    // expected values can be typed plainly; with pl-PL, for example, 1234.5 in PLN
                    // compares as "1 234,50 zł".
                    Assert.Equal(expected, formatted.Replace('\u00a0', ' ').Replace('\u202f', ' '));
                }
            }
            finally
            {
                CultureInfo.CurrentCulture = previous;
            }
        }
    }
}
