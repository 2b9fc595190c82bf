/*
 * Exposes AppData, either as the base type or as a derived type T.
 */
namespace Dordenor.Sdk.Abstractions.Services
{
    using Dordenor.Sdk.Abstractions.Data;

    public interface IAppDataContainer
    {
        AppData Data { get; }
    }

    public interface IAppDataContainer<T> where T : AppData
    {
        T Data { get; }
    }
}
