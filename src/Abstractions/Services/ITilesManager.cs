/*
 * Registers tile names, layouts and a map from tile type to serialization Type. It then looks up a
 * layout by mobile layout kind, and a serialization Type by tile type string.
 */
namespace Dordenor.Sdk.Abstractions.Services
{
    using System;
    using System.Collections.Generic;

    using Dordenor.Sdk.Abstractions.Tiles;

    public interface ITilesManager
    {
        void RegisterTiles(IEnumerable<string> tiles);

        void RegisterTilesLayouts(IEnumerable<TileLayoutDescription> layouts);

        void RegisterSerializationTypesMap(Dictionary<string, Type> serializationTypesMap);

        TileLayoutDescription GetTileLayout(string mobileLayoutKind);

        Type GetSerializationType(string tileType);
    }
}
