/*
 * Holds Id, Type and MobileLayoutKind strings, the same three that TileIdTypePair carries.
 */
namespace Dordenor.Sdk.Abstractions.Tiles
{
    public interface IBaseTileModel
    {
        string Id { get; set; }

        string Type { get; set; }

        string MobileLayoutKind { get; set; }
    }
}
