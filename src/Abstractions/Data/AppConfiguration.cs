/*
 * An empty base class, used as the constraint on T in IConfigurationContainer<T>.
 */
namespace Dordenor.Sdk.Abstractions.Data
{
    public class AppConfiguration
    {
    }
}
