/*
 * Pairs a registration key with a strings directory path, as IStringsService.RegisterStrings takes
 * them.
 */
namespace Dordenor.Sdk.Abstractions.Data
{
    public class StringFileDefinition
    {
        public string RegisterKey { get; set; }

        public string AssemblyPathToStringsDir { get; set; }
    }
}
