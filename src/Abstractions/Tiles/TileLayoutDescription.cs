/*
 * Links a mobile layout kind string to the tile's Type.
 */
namespace Dordenor.Sdk.Abstractions.Tiles
{
    using System;

    public class TileLayoutDescription
    {
        public string MobileLayoutKind { get; set; }

        public Type TileType { get; set; }
    }
}
