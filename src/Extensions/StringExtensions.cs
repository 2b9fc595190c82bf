/*
 * Strips every curly brace from a string, so "{abc}" becomes "abc".
 */
namespace Dordenor.Sdk.Portable.Extensions
{
    public static class StringExtensions
    {
        public static string RemoveBraces(this string text)
        {
            return text.Replace("{", string.Empty).Replace("}", string.Empty);
        }
    }
}
