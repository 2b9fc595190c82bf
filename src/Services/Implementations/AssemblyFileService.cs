/*
 * Reads a typed object from a resource embedded in the first loaded assembly whose simple name
 * equals assemblyPath.
 */
using System.Linq;

using Dordenor.Sdk.Abstractions.Services;
using Dordenor.Sdk.Portable.Utils;

namespace Dordenor.Sdk.Portable.Services.Implementations
{
    public class AssemblyFileService : IAssemblyFileService
    {
        /// <summary>
        /// Returns default(T) when no loaded assembly has a name equal to assemblyPath.
        /// </summary>
        public T LoadFileFromAssembly<T>(string assemblyPath, string filename)
        {
            var targetFile = default(T);

            var assembly = ReflectionUtil.GetAssemblies(asm => asm.GetName().Name == assemblyPath).FirstOrDefault();
            if (assembly != null)
            {
                // The resource name is the assembly name plus the file name, e.g. "App.Res" and
                // "a.json" give "App.Res.a.json".
                targetFile = FileUtil.ReadJObjectFromResource<T>(assembly, $"{assemblyPath}.{filename}");
            }

            return targetFile;
        }
    }
}
