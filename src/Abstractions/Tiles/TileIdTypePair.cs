/*
 * Identifies a tile by id and type plus the layout kind to show it with.
 */
namespace Dordenor.Sdk.Abstractions.Tiles
{
    using Dordenor.Sdk.Abstractions.DataModels;

    public class TileIdTypePair
    {
        public TileIdTypePair()
        {
        }

        /// <summary>
        /// Copies Id and Type from data, so a null data throws NullReferenceException; the
        /// parameterless constructor leaves all three properties null.
        /// </summary>
        public TileIdTypePair(BaseTileDataModel data, string mobileLayoutKind)
        {
            this.Id = data.Id;
            this.Type = data.Type;
            this.MobileLayoutKind = mobileLayoutKind;
        }

        public string Id { get; set; }

        public string Type { get; set; }

        public string MobileLayoutKind { get; set; }
    }
}
