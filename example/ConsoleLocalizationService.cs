namespace Example
{
    using System.Globalization;

    using Dordenor.Sdk.Abstractions.Services;

    public class ConsoleLocalizationService : ILocalizationService
    {
        /// <summary>
        /// The console's culture; English where it is the invariant one (LANG=C).
        /// </summary>
        public string GetApplicationLanguage()
        {
            var name = CultureInfo.CurrentUICulture.Name;
            return string.IsNullOrEmpty(name) ? "en" : name;
        }

        public void ForceCultureInfo(string language)
        {
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = new CultureInfo(language);
        }
    }
}
