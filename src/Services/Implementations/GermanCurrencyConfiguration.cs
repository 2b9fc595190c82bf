/*
 * Formats currency with the de-DE number format, using the symbol chosen by the base class.
 */
namespace Dordenor.Sdk.Portable.Services.Implementations
{
    public class GermanCurrencyConfiguration : CultureCurrencyConfiguration
    {
        public GermanCurrencyConfiguration()
            : base("de-DE")
        {
        }
    }
}
