/*
 * Declares the start contract. There are two ConfigureEngineAsync overloads: one takes ready
 * AppSettings, and the other takes an assembly path and a file name to load them from. Each takes
 * the startup modules to load. It also declares registration of tile profiles and tag plugins.
 */
namespace Dordenor.Sdk.Abstractions.AppStart
{
    using System.Threading.Tasks;

    using Dordenor.Sdk.Abstractions.Data;
    using Dordenor.Sdk.Abstractions.Definitions;

    public interface IBootstrap
    {
        Task ConfigureEngineAsync(AppSettings appSettings, params IStartupModule[] modulesToLoad);

        Task ConfigureEngineAsync(string appSettingsAssemblyPath, string appSettingsFileName, params IStartupModule[] modulesToLoad);

        void ConfigureTiles(params ITilesConfiguration[] tilesProfiles);

        void RegisterTagPlugins(params ITagPlugin[] tagPlugins);
    }
}
