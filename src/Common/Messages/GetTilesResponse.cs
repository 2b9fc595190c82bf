/*
 * Returns tiles as raw JSON objects, each left undeserialized as a JObject.
 */
namespace Dordenor.Common.Messages
{
    using System.Collections.Generic;

    using Newtonsoft.Json.Linq;

    public class GetTilesResponse : ServiceResponse
    {
        public List<JObject> Tiles { get; set; }
    }
}
