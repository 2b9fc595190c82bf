namespace Dordenor.Sdk.Portable.Extensions
{
    using System.Collections.Generic;

    using AutoMapper;

    public static class EnumerableExtensions
    {
        public static MapperConfiguration MapperConfiguration { get; private set; }

        public static void Init(MapperConfiguration mapperConfiguration)
        {
            MapperConfiguration = mapperConfiguration;
        }

        /// <summary>
        /// Adds the entries of extension to source; an entry with the same key overrides the old one.
        /// </summary>
        public static void Extend(this Dictionary<string, string> source, Dictionary<string, string> extension)
        {
            foreach (var entry in extension)
            {
                source[entry.Key] = entry.Value;
            }
        }
    }
}
