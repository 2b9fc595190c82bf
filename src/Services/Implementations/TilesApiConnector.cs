/*
 * Fetches tiles from Tiles/GetTiles and turns each raw JSON tile into a typed model, using the
 * serialization map held by ITilesManager. The base class has already pointed the HTTP client at
 * the API. Results keep the server's order, minus tiles whose Type has no mapped data type.
 */
namespace Dordenor.Sdk.Portable.Services.Implementations
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    using Dordenor.Common.Messages;
    using Dordenor.Sdk.Abstractions.Data;
    using Dordenor.Sdk.Abstractions.DataModels;
    using Dordenor.Sdk.Abstractions.Services;
    using Dordenor.Sdk.Abstractions.Tiles;
    using Newtonsoft.Json.Linq;

    public class TilesApiConnector : DordenorApiService, ITilesApiConnector
    {
        private readonly ITilesManager tilesManager;

        public TilesApiConnector(IHttpClientService httpClientService, AppSettings appSettings, ITilesManager tilesManager)
            : base(httpClientService, appSettings)
        {
            this.tilesManager = tilesManager;
        }

        /// <summary>
        /// Each tile the server sends is read into the data type that the serialization map names for
        /// its Type; a tile of a type with no entry is left out.
        /// </summary>
        public async Task<IEnumerable<BaseTileDataModel>> GetTilesAsync(IEnumerable<TileIdTypePair> tilesInfo)
        {
            // Only the ids from tilesInfo are sent; the server's reply decides which tiles and
            // types come back.
            var response = await this.httpClientService.DoPostAsync<GetTilesArgs, GetTilesResponse>(new ApiRequestData<GetTilesArgs>
            {
                ApiRequestArgs = new GetTilesArgs { Ids = tilesInfo.Select(t => t.Id).ToList() },
                TargetUrl = "Tiles/GetTiles"
            }).ConfigureAwait(false);

            var tiles = new List<BaseTileDataModel>();
            // A reply without a body gives an empty list rather than an error.
            foreach (var tile in response.ApiResponse?.Tiles ?? new List<JObject>())
            {
                var dataType = this.tilesManager.GetSerializationType(tile.Value<string>("Type"));
                if (dataType != null)
                {
                    // ToObject builds the mapped type from the JSON, and the cast requires that
                    // type to derive from BaseTileDataModel.
                    tiles.Add((BaseTileDataModel)tile.ToObject(dataType));
                }
            }

            return tiles;
        }
    }
}
