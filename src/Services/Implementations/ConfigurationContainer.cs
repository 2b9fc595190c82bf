/*
 * Holds the app configuration for injection: the plain container keeps the instance given to its
 * constructor, while the generic one declares a typed, getter-only Configuration.
 */
using Dordenor.Sdk.Abstractions.Data;
using Dordenor.Sdk.Abstractions.Services;

namespace Dordenor.Sdk.Portable.Services.Implementations
{
    public class ConfigurationContainer : IConfigurationContainer
    {
        public ConfigurationContainer(AppConfiguration appConfiguration)
        {
            Configuration = appConfiguration;
        }

        public AppConfiguration Configuration { get; }
    }

    public class ConfigurationContainer<T> : IConfigurationContainer<T> where T : AppConfiguration
    {
        public T Configuration { get; }
    }
}
