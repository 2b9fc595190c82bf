/*
 * Supplies tile descriptions as strings and layouts as TileLayoutDescription, the same types that
 * ITilesManager's RegisterTiles and RegisterTilesLayouts take.
 */
namespace Dordenor.Sdk.Abstractions.AppStart
{
    using System.Collections.Generic;

    using Dordenor.Sdk.Abstractions.Tiles;

    public interface ITilesConfiguration
    {
        IEnumerable<string> LoadTilesDescription();

        IEnumerable<TileLayoutDescription> LoadTilesLayouts();
    }
}
