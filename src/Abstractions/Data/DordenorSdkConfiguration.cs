/*
 * Derives from AppConfiguration and adds no members, so it fits IConfigurationContainer<T>.
 */
namespace Dordenor.Sdk.Abstractions.Data
{
    public class DordenorSdkConfiguration : AppConfiguration
    {
    }
}
