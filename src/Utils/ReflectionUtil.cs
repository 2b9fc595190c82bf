/*
 * Lists the assemblies loaded in the current app domain that pass a filter.
 */
namespace Dordenor.Sdk.Portable.Utils
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;

    public static class ReflectionUtil
    {
        public static IEnumerable<Assembly> GetAssemblies(Func<Assembly, bool> filter)
        {
            // Where is lazy: the filter runs when the result is enumerated, over the assemblies
            // that were loaded at this call.
            return AppDomain.CurrentDomain.GetAssemblies().Where(filter);
        }
    }
}
