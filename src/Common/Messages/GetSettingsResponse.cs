/*
 * Returns the settings as a map from key to untyped object value.
 */
namespace Dordenor.Common.Messages
{
    using System.Collections.Generic;

    public class GetSettingsResponse : ServiceResponse
    {
        public Dictionary<string, object> Settings { get; set; }
    }
}
