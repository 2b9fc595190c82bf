/*
 * Formats currency with the en-US number format, using the symbol chosen by the base class.
 */
namespace Dordenor.Sdk.Portable.Services.Implementations
{
    public class EnglishCurrencyConfiguration : CultureCurrencyConfiguration
    {
        public EnglishCurrencyConfiguration()
            : base("en-US")
        {
        }
    }
}
