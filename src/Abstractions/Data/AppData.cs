/*
 * An empty base class, used as the constraint on T in IAppDataContainer<T>.
 */
namespace Dordenor.Sdk.Abstractions.Data
{
    public class AppData
    {
    }
}
