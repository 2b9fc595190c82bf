/*
 * Formats a decimal for a currency code, as in Format(1234.5m, "EUR").
 */
namespace Dordenor.Sdk.Abstractions.Services
{
    public interface ICurrencyFormatter
    {
        string Format(decimal value, string currencyCode);
    }
}
