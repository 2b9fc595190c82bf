namespace Dordenor.Sdk.Portable.Infrastructure
{
    using Newtonsoft.Json;

    /// <summary>
    /// Dates as ISO 8601, the format that requests ask for with X-Api-Date-Format: iso.
    /// </summary>
    public class StandardJsonSerializerSettings : JsonSerializerSettings
    {
        public StandardJsonSerializerSettings()
        {
            this.DateFormatHandling = DateFormatHandling.IsoDateFormat;
        }
    }
}
