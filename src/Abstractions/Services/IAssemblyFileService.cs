/*
 * Loads a file found by assembly path and file name, returning it as T.
 */
namespace Dordenor.Sdk.Abstractions.Services
{
    public interface IAssemblyFileService
    {
        T LoadFileFromAssembly<T>(string assemblyPath, string filename);
    }
}
