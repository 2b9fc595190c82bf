/*
 * Contract for a module that returns its CacheObject on request.
 */
namespace Dordenor.Sdk.Portable.Definitions
{
    using Dordenor.Sdk.Portable.Data;

    public interface ICacheModule
    {
        CacheObject GetCacheObject();
    }
}
