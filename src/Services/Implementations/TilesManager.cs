/*
 * Registry that tile configurations fill and TilesApiConnector reads. Registration calls merge
 * into three in-memory collections. Lookups fall back rather than fail when a key is absent.
 * Nothing here takes a lock.
 */
namespace Dordenor.Sdk.Portable.Services.Implementations
{
    using System;
    using System.Collections.Generic;

    using Dordenor.Sdk.Abstractions.Services;
    using Dordenor.Sdk.Abstractions.Tiles;

    /// <summary>
    /// Keeps the tiles, layouts and serialization map that the apps' tiles configurations register.
    /// </summary>
    public class TilesManager : ITilesManager
    {
        /// <summary>
        /// Tile names in registration order; repeats are kept.
        /// </summary>
        private readonly List<string> tiles = new List<string>();
        private readonly Dictionary<string, TileLayoutDescription> layouts = new Dictionary<string, TileLayoutDescription>();
        private readonly Dictionary<string, Type> serializationTypesMap = new Dictionary<string, Type>();

        public void RegisterTiles(IEnumerable<string> tiles)
        {
            this.tiles.AddRange(tiles);
        }

        public void RegisterTilesLayouts(IEnumerable<TileLayoutDescription> layouts)
        {
            foreach (var layout in layouts)
            {
                // Keyed by MobileLayoutKind, so a later layout of the same kind replaces the
                // earlier one.
                this.layouts[layout.MobileLayoutKind] = layout;
            }
        }

        public void RegisterSerializationTypesMap(Dictionary<string, Type> serializationTypesMap)
        {
            foreach (var entry in serializationTypesMap)
            {
                // Entries merge one by one: a key registered again points to its newest type, and
                // keys from earlier calls stay.
                this.serializationTypesMap[entry.Key] = entry.Value;
            }
        }

        /// <summary>
        /// A kind with no registered layout gives a layout without a TileType.
        /// </summary>
        public TileLayoutDescription GetTileLayout(string mobileLayoutKind)
        {
            // The fallback is a new object on each call and is never stored, so it cannot shadow a
            // later registration.
            return this.layouts.TryGetValue(mobileLayoutKind, out var layout)
                ? layout
                : new TileLayoutDescription { MobileLayoutKind = mobileLayoutKind };
        }

        public Type GetSerializationType(string tileType)
        {
            // A missing key leaves dataType null, which TilesApiConnector treats as a tile to
            // skip.
            this.serializationTypesMap.TryGetValue(tileType, out var dataType);
            return dataType;
        }
    }
}
