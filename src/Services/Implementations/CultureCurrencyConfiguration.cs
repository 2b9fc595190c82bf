namespace Dordenor.Sdk.Portable.Services.Implementations
{
    using System;
    using System.Globalization;
    using System.Linq;

    using Dordenor.Sdk.Abstractions.Definitions;

    /// <summary>
    /// Currency format of one culture, with the symbol of the currency asked for.
    /// </summary>
    public abstract class CultureCurrencyConfiguration : ICurrencyConfiguration
    {
        private readonly CultureInfo culture;

        protected CultureCurrencyConfiguration(string cultureName)
        {
            this.culture = new CultureInfo(cultureName);
        }

        /// <summary>
        /// The symbol comes from a region that uses the currency; an unknown code stands as it is.
        /// </summary>
        public IFormatProvider GetFormatProvider(string currencyCode)
        {
            var format = (NumberFormatInfo)this.culture.NumberFormat.Clone();
            format.CurrencySymbol = CultureInfo.GetCultures(CultureTypes.SpecificCultures)
                .Select(c => new RegionInfo(c.Name))
                .FirstOrDefault(r => r.ISOCurrencySymbol == currencyCode)?.CurrencySymbol ?? currencyCode;

            return format;
        }
    }
}
