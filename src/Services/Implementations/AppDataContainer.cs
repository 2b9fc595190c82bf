/*
 * Holds application data for injection: the plain container keeps the AppData passed to its
 * constructor, and the generic one exposes a typed, getter-only Data.
 */
using Dordenor.Sdk.Abstractions.Data;
using Dordenor.Sdk.Abstractions.Services;

namespace Dordenor.Sdk.Portable.Services.Implementations
{
    public class AppDataContainer : IAppDataContainer
    {
        public AppDataContainer(AppData appData)
        {
            this.Data = appData;
        }

        public AppData Data { get; }
    }

    public class AppDataContainer<T> : IAppDataContainer<T> where T : AppData
    {
        public T Data { get; }
    }
}
