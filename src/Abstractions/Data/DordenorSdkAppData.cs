/*
 * Derives from AppData and adds no members, so it fits IAppDataContainer<T>.
 */
namespace Dordenor.Sdk.Abstractions.Data
{
    public class DordenorSdkAppData : AppData
    {
    }
}
