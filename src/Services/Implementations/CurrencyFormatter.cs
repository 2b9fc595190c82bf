/*
 * Formats amounts as currency with a configuration chosen once at construction from a keyed index.
 */
using System.Globalization;
using Autofac.Features.Indexed;
using Dordenor.Sdk.Abstractions.Definitions;
using Dordenor.Sdk.Abstractions.Services;

namespace Dordenor.Sdk.Portable.Services.Implementations
{
    public class CurrencyFormatter : ICurrencyFormatter
    {
        private readonly ICurrencyConfiguration currencyConfiguration;

        public CurrencyFormatter(IIndex<string, ICurrencyConfiguration> currencyConfigurations)
        {
            var cultureInfo = CultureInfo.CurrentCulture;
            // Lookup goes from specific to general, e.g. culture "fr-CA" tries "fr-CA", then "fr",
            // then the empty fallback key; the first hit is kept.
            var cultureNames = new[] { cultureInfo.Name, cultureInfo.Parent.Name, string.Empty };

            ICurrencyConfiguration currencyConfigurationItem = null;

            foreach (var cultureName in cultureNames)
            {
                if (currencyConfigurations.TryGetValue(cultureName, out currencyConfigurationItem))
                {
                    break;
                }
            }

            this.currencyConfiguration = currencyConfigurationItem;
        }

        public string Format(decimal value, string currencyCode)
        {
            // The "C" format uses whatever provider the chosen configuration returns for this
            // currency code.
            return string.Format(this.currencyConfiguration.GetFormatProvider(currencyCode), "{0:C}", value);
        }
    }
}
