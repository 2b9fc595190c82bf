/*
 * Formats a string by key, optionally with a data object, and registers strings from an assembly
 * directory under a key, with a language to force.
 */
namespace Dordenor.Sdk.Abstractions.Services
{
    using System.Reflection;

    public interface IStringsService
    {
        string Format(string key);

        string Format(string key, object dynamicDataObject);

        void RegisterStrings(string key, Assembly assembly, string forceCultureInfoLanguage, string stringsAssemblyDir);
    }
}
