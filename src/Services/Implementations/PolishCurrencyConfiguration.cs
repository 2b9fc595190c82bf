/*
 * Formats currency with the pl-PL number format, using the symbol chosen by the base class.
 */
namespace Dordenor.Sdk.Portable.Services.Implementations
{
    public class PolishCurrencyConfiguration : CultureCurrencyConfiguration
    {
        public PolishCurrencyConfiguration()
            : base("pl-PL")
        {
        }
    }
}
