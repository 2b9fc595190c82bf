/*
 * Requests tiles by a list of id strings.
 */
namespace Dordenor.Common.Messages
{
    using System.Collections.Generic;

    public class GetTilesArgs
    {
        public List<string> Ids { get; set; }
    }
}
