/*
 * Takes a list of configuration keys, as in AppSettings.AppConfigurationKeys, and completes
 * asynchronously.
 */
namespace Dordenor.Sdk.Abstractions.Services
{
    using System.Collections.Generic;
    using System.Threading.Tasks;

    public interface IBootstrapConfigurationManager
    {
        Task GetAndRegisterConfigurationAsync(List<string> configurationKeys);
    }
}
