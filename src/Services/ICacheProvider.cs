/*
 * Abstraction over a cache that can drop its expired entries asynchronously.
 */
namespace Dordenor.Sdk.Portable.Services
{
    using System.Threading.Tasks;

    public interface ICacheProvider
    {
        Task ClearExpiredAsync();
    }
}
