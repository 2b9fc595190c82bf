/*
 * Tests how the tile factory turns ids, types and layout kinds into tile models.
 * TestTilesConfiguration supplies the tile type names, the layout kinds with their model types,
 * and the map from each type name to its data class. FactoryAsync starts the Sdk and applies this
 * configuration before resolving the factory. The tests build models from id and type pairs filled
 * with served data, and from local data models in one layout. They also check the error for a
 * layout kind that has no model type.
 */
namespace Dordenor.Sdk.Portable.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    using Dordenor.Sdk.Abstractions.AppStart;
    using Dordenor.Sdk.Abstractions.DataModels;
    using Dordenor.Sdk.Abstractions.Services;
    using Dordenor.Sdk.Abstractions.Tiles;

    using Xunit;

    public class VideoTileData : BaseTileDataModel
    {
        public string Title { get; set; }

        public int Duration { get; set; }
    }

    public class ChannelTileData : BaseTileDataModel
    {
        public string Title { get; set; }

        public int Number { get; set; }
    }

    /// <summary>
    /// The wide model carries the fields of both data classes, so Duration stays 0 for a channel
    /// and Number stays 0 for a video.
    /// </summary>
    public class WideTileModel : IBaseTileModel
    {
        public string Id { get; set; }

        public string Type { get; set; }

        public string MobileLayoutKind { get; set; }

        public string Title { get; set; }

        public int Duration { get; set; }

        public int Number { get; set; }
    }

    public class TestTilesConfiguration : ITilesConfiguration, ITilesMap
    {
        public IEnumerable<string> LoadTilesDescription() => new[] { "Video", "Channel" };

        public IEnumerable<TileLayoutDescription> LoadTilesLayouts() => new[]
        {
            new TileLayoutDescription { MobileLayoutKind = "wide", TileType = typeof(WideTileModel) },
            new TileLayoutDescription { MobileLayoutKind = "broken" },
            new TileLayoutDescription { MobileLayoutKind = "plain", TileType = typeof(object) }
        };

        /// <summary>
        /// Maps each served type name to the class that tile's data is read into.
        /// </summary>
        public Dictionary<string, Type> LoadSerializationTypesMap() =>
            new Dictionary<string, Type> { { "Video", typeof(VideoTileData) }, { "Channel", typeof(ChannelTileData) } };
    }

    public class TilesTests
    {
        private static async Task<ITileModelFactory> FactoryAsync()
        {
            await Sdk.StartAsync();
            // The configuration is applied after the start, on every call.
            Sdk.Bootstrap.ConfigureTiles(new TestTilesConfiguration());
            return Sdk.Resolve<ITileModelFactory>();
        }

        private static TileIdTypePair Pair(string id, string type, string layout = "wide") =>
            new TileIdTypePair { Id = id, Type = type, MobileLayoutKind = layout };

        [Fact]
        public async Task Tile_models_are_built_from_their_layouts_and_filled_with_the_served_data()
        {
            var factory = await FactoryAsync();

            // Four pairs go in and two models come out: the pair with the "plain" layout, whose
            // type is object, and unknown-9 are not in the result.
            var models = (await factory.CreateTileModelsAsync(new[] { Pair("news-1", "Video", "plain"), Pair("news-1", "Video"), Pair("unknown-9", "Video"), Pair("sport-7", "Channel") }))
                .Cast<WideTileModel>().ToList();

            // Each model is flattened to "Id Type Layout Title Duration Number"; sport-7 shows
            // Duration 0 and Number 7 because it was filled from Channel data.
            Assert.Equal(new[] { "news-1 Video wide Morning news 120 0", "sport-7 Channel wide Sport 0 7" },
                models.Select(m => $"{m.Id} {m.Type} {m.MobileLayoutKind} {m.Title} {m.Duration} {m.Number}"));
        }

        [Fact]
        public async Task Tile_models_are_filled_from_data_models_in_one_layout()
        {
            var factory = await FactoryAsync();

            // The data comes from the given model rather than the server, and one layout kind
            // applies to every item.
            var models = await factory.CreateTileModelsAsync(new[] { new VideoTileData { Id = "v-1", Type = "Video", Title = "Local", Duration = 5 } }, "wide");

            var model = Assert.IsType<WideTileModel>(Assert.Single(models));
            Assert.Equal(("v-1", "Video", "wide", "Local", 5), (model.Id, model.Type, model.MobileLayoutKind, model.Title, model.Duration));
        }

        [Theory]
        [InlineData("broken")]
        [InlineData("unregistered")]
        public async Task A_layout_kind_without_a_tile_type_fails_with_the_contract_message(string layout)
        {
            var factory = await FactoryAsync();

            // A layout declared without a TileType and a layout never declared both end in an
            // ArgumentNullException.
            var error = await Assert.ThrowsAsync<ArgumentNullException>(() => factory.CreateTileModelsAsync(new[] { Pair("news-1", "Video", layout) }));

            // The message names the layout kind, for example "TileType for LayoutKind: broken is
            // not defined".
            Assert.Contains($"TileType for LayoutKind: {layout} is not defined", error.Message);
        }
    }
}
