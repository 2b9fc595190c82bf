namespace Dordenor.Sdk.Portable.Tests.Mappers
{
    using AutoMapper;

    using Dordenor.Sdk.Abstractions.AppStart;

    /// <summary>
    /// The app's mapping of tile data onto its tile model, found by StartupModule's scan.
    /// </summary>
    public class TilesProfile : Profile, IMapperProfile
    {
        public void Configure()
        {
            this.CreateMap<VideoTileData, WideTileModel>();
            this.CreateMap<ChannelTileData, WideTileModel>();
        }
    }
}
