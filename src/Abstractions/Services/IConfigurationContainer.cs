/*
 * Exposes an AppConfiguration, either as the base type or as a derived type T.
 */
namespace Dordenor.Sdk.Abstractions.Services
{
    using Dordenor.Sdk.Abstractions.Data;

    public interface IConfigurationContainer
    {
        AppConfiguration Configuration { get; }
    }

    public interface IConfigurationContainer<T> where T : AppConfiguration
    {
        T Configuration { get; }
    }
}
