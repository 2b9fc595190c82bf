/*
 * Builds tile models either from id-type pairs or from tile data models with one layout kind; both
 * return IList<IBaseTileModel> asynchronously.
 */
namespace Dordenor.Sdk.Abstractions.Services
{
    using System.Collections.Generic;
    using System.Threading.Tasks;

    using Dordenor.Sdk.Abstractions.DataModels;
    using Dordenor.Sdk.Abstractions.Tiles;

    public interface ITileModelFactory
    {
        Task<IList<IBaseTileModel>> CreateTileModelsAsync(IEnumerable<TileIdTypePair> tilesInfo);

        Task<IList<IBaseTileModel>> CreateTileModelsAsync(IEnumerable<BaseTileDataModel> baseTileDataModels, string layoutKind);
    }
}
