using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Autofac;
using Dordenor.Sdk.Abstractions.Data;
using Dordenor.Sdk.Abstractions.Services;
using Dordenor.Sdk.Portable.Extensions;
using Dordenor.Sdk.Portable.Logging;
using Dordenor.Sdk.Portable.Utils;
using SmartFormat;

namespace Dordenor.Sdk.Portable.Services.Implementations
{
    /// <summary>
    /// Holds one translation table per module key, and the language chosen while loading them picks
    /// which plural service is used.
    /// </summary>
    public class StringsService : IStringsService
    {
        private Dictionary<string, Dictionary<string, string>> modulesTranslations;
        private ILifetimeScope scope;
        private ILocalizationService localizationService;
        private AppSettings appSettings;
        private IPluralTextService pluralTextService;
        private string appLanguage;
        private const string emptyTranslationFormat = "<*empty*>";
        private const string regexMatchPluralGroup = @"\{(\{\w*\}){2,}\}";
        private const string regexMatchSingleFormat = @"(\{\w*\})";

        public StringsService(ILifetimeScope scope, ILocalizationService localizationService, AppSettings appSettings)
        {
            this.scope = scope;
            this.localizationService = localizationService;
            this.appSettings = appSettings;
        }

        /// <summary>
        /// Returns a string in chosen language and placed into ({variableName}, arg0, arg1, .., argn) indicated variables
        /// </summary>
        /// <param name="key">Identifier strings {ModuleName.Key}</param>
        public string Format(string key)
        {
            return Format(key, null);
        }

        /// <summary>
        /// Returns a string in chosen language and placed into ({variableName}) indicated variables
        /// </summary>
        /// <param name="key">Identifier strings {ModuleName.Key}</param>
        /// <param name="dynamicDataObject">Anonymous type were it is possible to pass key value pair to fill text with actual data.</param>
        public string Format(string key, object dynamicDataObject)
        {
            string translationFormat = FindFormat(key);

            // The marker text in a resource means the translation is intentionally blank, so it
            // becomes an empty string instead of the key.
            if (translationFormat == emptyTranslationFormat)
            {
                translationFormat = string.Empty;
            }
            else if (key != translationFormat)
            {
                // Plural groups are only written with doubled opening braces, so texts without
                // them skip the regex work.
                if (translationFormat.Contains("{{"))
                {
                    translationFormat = ManagePluralTranslations(translationFormat, dynamicDataObject);
                }

                if (dynamicDataObject != null)
                    translationFormat = Smart.Format(translationFormat, dynamicDataObject);
            }
            else
            {
                // A missing translation shows as "{Module.Key}", which makes gaps visible on
                // screen instead of throwing.
                translationFormat = "{" + translationFormat + "}";
            }
            return translationFormat;
        }

        public void RegisterStrings(string key, Assembly assembly, string forceCultureInfoLanguage, string stringsAssemblyDir)
        {
            // stringsAssemblyDir means that we do not have to provide strings for every modules
            // Quite useful for example when module uses strings only for ViewModels and there are no strings for UI.Shared or UI.Pages
            // Defined module is not going to be added to strings Dictionary. 
            if (string.IsNullOrWhiteSpace(stringsAssemblyDir))
            {
                return;
            }

            // Resources are read before the empty-table check so that even a module without
            // strings creates the dictionary, and FindFormat then passes its registration check.
            var dictionary = GetStringsFromResources(assembly, forceCultureInfoLanguage, stringsAssemblyDir);
            if (modulesTranslations == null)
            {
                modulesTranslations = new Dictionary<string, Dictionary<string, string>>();
            }

            if (dictionary == null || !dictionary.Any())
                return;

            // A second registration under the same key replaces the earlier table rather than
            // merging with it.
            modulesTranslations[key] = dictionary;
        }

        private string FindFormat(string key)
        {
            // The key is split on dots and only the first two parts are used, so "A.B.C" looks up
            // module A, key B.
            Contract.Requires<ArgumentException>(key.Contains("."), "Format must be build in way: ModuleName.TranslationKey");
            Contract.Requires<ArgumentNullException>(modulesTranslations != null, "Register at least one module before using StringsService.Format() method.");

            string format = string.Empty;

            if (modulesTranslations != null)
            {
                string[] formatParts = key.Split('.');
                format = modulesTranslations
                    .FirstOrDefault(d => d.Key == formatParts[0]).Value
                    ?.FirstOrDefault(k => k.Key == formatParts[1]).Value;
            }

            if (string.IsNullOrEmpty(format))
            {
                format = key;
            }

            return format;
        }

        private Dictionary<string, string> GetStringsFromResources(Assembly assembly, string forceCultureInfoLanguage, string stringsAssemblyDir)
        {
            var stringsFolderName = $"{assembly.GetName().Name}.{stringsAssemblyDir}";
            var customStringsFilesPaths = assembly.GetManifestResourceNames().Where(r =>
                r.StartsWith(stringsFolderName, StringComparison.CurrentCultureIgnoreCase) &&
                r.EndsWith(".json", StringComparison.CurrentCultureIgnoreCase)).ToArray();

            if (!customStringsFilesPaths.Any())
            {
                return null;
            }

            // Without a configured default, "en" is used, so an "en.json" resource must then exist
            // or the contract below fails.
            string defaultLanguage = string.IsNullOrWhiteSpace(appSettings.DefaultCultureInfoLanguage) ? "en" : appSettings.DefaultCultureInfoLanguage;

            var defaultTextResourceAsset = GetPathForLanguage(customStringsFilesPaths, defaultLanguage);

            Contract.Requires<ArgumentNullException>(!string.IsNullOrWhiteSpace(defaultTextResourceAsset), "Default file strings.json is required in case of usage strings! Module: " +
                                                                                                              "\r\nIf operation was intented for this module, make sure that all strings files are builded as EmbeddedResource.");

            var translations =
                assembly.ReadJObjectFromResource<Dictionary<string, string>>(defaultTextResourceAsset);

            // A forced language wins over the device language, and the device language is only
            // asked for when nothing is forced.
            appLanguage = appSettings.ForceCultureInfoLanguage;

            // if ForceCultureInfo set (desktop case) override current TextResources
            var deviceLanguage = appSettings.ForceCultureInfoLanguage;

            // if app force culture info, use provided language.
            if (string.IsNullOrWhiteSpace(appLanguage))
            {
                // there's need to read from CultureInfo because currently it is not supported to receive from DeviceInfo.
                deviceLanguage = localizationService.GetApplicationLanguage();
                // Only the first two letters are kept, for example "pt-BR" becomes "pt", and this
                // is also the name used to find a plural service.
                appLanguage = deviceLanguage.Substring(0, 2);
            }

            var resourceDeviceTextResourceAsset = GetPathForLanguage(customStringsFilesPaths, deviceLanguage);

            // if no explicit force language and different culture than default, then extend default translations with target ones
            if (!defaultLanguage.StartsWith(appLanguage, StringComparison.InvariantCultureIgnoreCase) && !string.IsNullOrWhiteSpace(resourceDeviceTextResourceAsset))
            {
                // extend default translations
                translations.Extend(
                    assembly.ReadJObjectFromResource<Dictionary<string, string>>(resourceDeviceTextResourceAsset));
            }
            else
            {
                // if app forced culture info, then CultureInfo object on device will use forced language.
                // if no language forced and device language is not defined in Resources (i.e. only en), then set default language for the app.
                localizationService.ForceCultureInfo(defaultLanguage);
                appLanguage = defaultLanguage.Substring(0, 2);
            }

            return translations;
        }

        private bool IsCultureMatch(string searchText, string text)
        {
            // The language text is used as a regex without escaping and without anchors, so "en"
            // also matches a resource ending in "-en.json", and the dot matches any character.
            var validateMatchAgainst = new Regex(text + ".json", RegexOptions.IgnoreCase);

            return validateMatchAgainst.IsMatch(searchText);
        }

        private string GetPathForLanguage(string[] customFilesPaths, string language)
        {
            var customFilePath = customFilesPaths.FirstOrDefault(s => IsCultureMatch(s, language));
            if (string.IsNullOrWhiteSpace(customFilePath))
            {
                // Falls back from a full culture such as "de-AT" to its two-letter file "de.json".
                customFilePath = customFilesPaths.FirstOrDefault(s => IsCultureMatch(s, language.Substring(0, 2)));
            }

            return customFilePath;
        }

        /// <summary>
        /// A group such as "{{Count}{one}{few}{many}}" is read this way: the first part names the
        /// number, the second is passed as the main form, and the rest are passed as the other
        /// forms.
        /// </summary>
        private string ManagePluralTranslations(string translationFormat, object dynamicDataObject)
        {   
            if (dynamicDataObject == null)
            {
                return translationFormat;
            }

            ResolvePluralTextService();

            var matches = Regex.Matches(translationFormat, regexMatchPluralGroup);
            foreach (var match in matches)
            {
                var groupParts = Regex.Matches(match.ToString(), regexMatchSingleFormat);
                if (groupParts.Count >= 2)
                {
                    var numberText = Smart.Format(groupParts[0].ToString(), dynamicDataObject);
                    // A group is left as it is when its number does not parse as an int, which
                    // includes the case where the property is missing.
                    if (int.TryParse(numberText, out var number))
                    {
                        List<string> itemsToReplace = new List<string>();
                        for (int i = 2; i < groupParts.Count; i++)
                        {
                            itemsToReplace.Add(groupParts[i].ToString().RemoveBraces());
                        }
                        translationFormat = translationFormat.Replace(match.ToString(), pluralTextService.PluralizeText(number, groupParts[1].ToString().RemoveBraces(), itemsToReplace.ToArray()));
                    }
                }
            }
            return translationFormat;
        }

        /// <summary>
        /// The service is resolved once and kept, so a later change of appLanguage does not pick
        /// another one.
        /// </summary>
        private void ResolvePluralTextService()
        {
            if (pluralTextService != null)
            {
                return;
            }

            // A service registered under the language name is preferred, and the unnamed
            // registration is the fallback.
            pluralTextService = scope.ResolveOptionalNamed<IPluralTextService>(appLanguage);
            if (pluralTextService == null)
            {
                pluralTextService = scope.Resolve<IPluralTextService>();
            }
        }
    }
}
