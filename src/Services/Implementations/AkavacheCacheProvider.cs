namespace Dordenor.Sdk.Portable.Services.Implementations
{
    using System.Reactive.Linq;
    using System.Threading.Tasks;

    using Akavache;

    public class AkavacheCacheProvider : ICacheProvider
    {
        /// <summary>
        /// The blob cache's vacuum drops the entries whose time is up.
        /// </summary>
        public async Task ClearExpiredAsync()
        {
            await BlobCache.LocalMachine.Vacuum();
        }
    }
}
