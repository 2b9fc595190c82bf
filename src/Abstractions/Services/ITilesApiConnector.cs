/*
 * Takes id-type pairs and returns BaseTileDataModel items asynchronously, the input type of
 * ITileModelFactory's second overload.
 */
namespace Dordenor.Sdk.Abstractions.Services
{
    using System.Collections.Generic;
    using System.Threading.Tasks;

    using Dordenor.Sdk.Abstractions.DataModels;
    using Dordenor.Sdk.Abstractions.Tiles;

    public interface ITilesApiConnector
    {
        Task<IEnumerable<BaseTileDataModel>> GetTilesAsync(IEnumerable<TileIdTypePair> tilesInfo);
    }
}
