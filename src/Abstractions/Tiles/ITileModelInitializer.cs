/*
 * Takes a tile model and its layout description, returning nothing.
 */
namespace Dordenor.Sdk.Abstractions.Tiles
{
    public interface ITileModelInitializer
    {
        void InitializeTileModel(IBaseTileModel tileModel, TileLayoutDescription layoutDescription);
    }
}
