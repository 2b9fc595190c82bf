/*
 * An empty class that declares no members at all.
 */
namespace Dordenor.Sdk.Portable.Data
{
    public class CacheObject
    {
    }
}
