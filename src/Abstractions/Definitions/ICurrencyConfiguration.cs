/*
 * Returns an IFormatProvider for a given currency code string.
 */
namespace Dordenor.Sdk.Abstractions.Definitions
{
    using System;

    public interface ICurrencyConfiguration
    {
        IFormatProvider GetFormatProvider(string currencyCode);
    }
}
