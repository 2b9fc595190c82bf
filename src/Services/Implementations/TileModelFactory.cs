/*
 * Builds tile view models: for each tile it looks up a layout description, instantiates the
 * layout's model type, stamps id, type and layout kind on it and lets an optional initializer fill
 * it, then AutoMapper copies a tile data model onto it. One overload fetches the data models from
 * the tiles API for a list of id/type pairs and keeps only tiles whose id came back. The other
 * takes data models already in hand and one layout kind for all of them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Autofac;
using AutoMapper;
using Dordenor.Sdk.Abstractions.DataModels;
using Dordenor.Sdk.Abstractions.Models;
using Dordenor.Sdk.Abstractions.Services;
using Dordenor.Sdk.Abstractions.Tiles;
using Dordenor.Sdk.Portable.Logging;

namespace Dordenor.Sdk.Portable.Services.Implementations
{
    public class TileModelFactory : ITileModelFactory
    {
        private readonly IMapper mapper;
        private readonly ITileModelInitializer tileModelInitializer;
        private readonly ITilesManager tilesManager;
        private readonly ITilesApiConnector tilesApiConnector;

        public TileModelFactory(ILifetimeScope scope, IMapper mapper, ITilesManager tilesManager, ITilesApiConnector tilesApiConnector)
        {
            this.mapper = mapper;
            this.tilesManager = tilesManager;
            this.tilesApiConnector = tilesApiConnector;
            // This registration is optional; without it, models are only stamped and mapped, with
            // no further initialization.
            this.tileModelInitializer = scope.ResolveOptional<ITileModelInitializer>();
        }

        /// <summary>
        /// Creates tile model based on its descriptor and injects into it required models (dataModel, layoutModel, targetType Xml from nav page etc). 
        /// </summary>
        public async Task<IList<IBaseTileModel>> CreateTileModelsAsync(IEnumerable<TileIdTypePair> tilesInfo)
        {
            // Started before the loop and awaited after it, so the API request runs while the
            // models are built.
            var tilesTask = this.tilesApiConnector.GetTilesAsync(tilesInfo);
            
            var tileModels = new List<IBaseTileModel>();
            var tileInfoList = new List<TileIdTypePair>();
            foreach (var tileItem in tilesInfo)
            {
                var tileDescription = this.tilesManager.GetTileLayout(tileItem.MobileLayoutKind);
                var tileModel = this.CreateTileModel(tileDescription, tileItem);
                if (tileModel != null)
                {
                    tileModels.Add(tileModel);
                    tileInfoList.Add(tileItem);
                }
            }

            var result = new List<IBaseTileModel>();

            var baseTileDataModels = await tilesTask.ConfigureAwait(false);

            // A repeated id keeps its first data model; no collection gives no dictionary, and the
            // check below then returns the empty result.
            var dataModelById = baseTileDataModels?.GroupBy(t => t.Id).ToDictionary(g => g.Key, g => g.First());
            // A null or empty response returns an empty list, even when models were built.
            if (baseTileDataModels?.Any() == true)
            {
                var index = 0;
                // tileInfoList holds the pair of each kept model, so a tile dropped as null earlier
                // moves no later position.
                foreach (var model in tileModels)
                {
                    if (tileInfoList.Count >= index)
                    {
                        model.MobileLayoutKind = tileInfoList[index].MobileLayoutKind;
                    }
                    // A model whose id got no data model is left out of the result.
                    if (dataModelById.TryGetValue(model.Id, out var dataModel))
                    {
                        this.mapper.Map(dataModel, model);
                        result.Add(model);
                    }

                    index++;
                }
            }
            return result;
        }

        public async Task<IList<IBaseTileModel>> CreateTileModelsAsync(IEnumerable<BaseTileDataModel> baseTileDataModels, string layoutKind)
        {
            var tileModels = new List<IBaseTileModel>();
            foreach (var data in baseTileDataModels)
            {
                // Every item uses the same layout kind, and each data model is mapped as soon as
                // its tile is created; no API call is made.
                var tileDescription = this.tilesManager.GetTileLayout(layoutKind);
                var tileInfo = new TileIdTypePair(data, layoutKind);
                var tileModel = this.CreateTileModel(tileDescription, tileInfo);
                if (tileModel != null)
                {
                    this.mapper.Map(data, tileModel);
                    tileModels.Add(tileModel);
                }
            }
            return tileModels;
        }

        /// <summary>
        /// Creates tile model based on its descriptor and injects into it required models (dataModel, layoutModel, targetType Xml from nav page etc)
        /// </summary>
        private IBaseTileModel CreateTileModel(TileLayoutDescription layoutDescription, TileIdTypePair tileInfo)
        {
            // Requires a layout description whose TileType is set; the message names the layout
            // kind that lacked one.
            Contract.Requires<System.ArgumentNullException>(layoutDescription?.TileType != null, $"TileModelFactory:CreateTileModel - TileType for LayoutKind: {layoutDescription?.MobileLayoutKind} is not defined");

            // Activator needs a public parameterless constructor; a type that is not an
            // IBaseTileModel gives null, and both callers then skip the tile.
            if (!(System.Activator.CreateInstance(layoutDescription.TileType) is IBaseTileModel tileModel))
            {
                return null;
            }
            // Set before the initializer runs, so it can read the tile's id, type and layout kind.
            tileModel.Id = tileInfo.Id;
            tileModel.Type = tileInfo.Type;
            tileModel.MobileLayoutKind = tileInfo.MobileLayoutKind;
            
            this.tileModelInitializer?.InitializeTileModel(tileModel, layoutDescription);
            return tileModel;
        }
    }
}
