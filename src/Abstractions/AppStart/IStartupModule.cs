/*
 * Extends Autofac's IModule, so ContainerBuilder.RegisterModule accepts it. It adds a name,
 * configuration keys, string file definitions and an async start hook given a scope.
 */
namespace Dordenor.Sdk.Abstractions.AppStart
{
    using System.Threading.Tasks;

    using Autofac;
    using Autofac.Core;

    public interface IStartupModule : IModule
    {
        string ModuleName { get; }

        string[] ConfigurationSettingsKeys { get; }

        Data.StringFileDefinition[] StringFilesDefinitions { get; }

        Task OnModuleStartActionAsync(ILifetimeScope scope);
    }
}
