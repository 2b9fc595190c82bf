/*
 * Carries a tile's id and type strings; TileIdTypePair copies both from it.
 */
namespace Dordenor.Sdk.Abstractions.DataModels
{
    public class BaseTileDataModel
    {
        public string Id { get; set; }

        public string Type { get; set; }
    }
}
