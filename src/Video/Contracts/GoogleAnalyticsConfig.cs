/*
 * Google Analytics on/off switch and web id for one platform.
 */
namespace Dordenor.Video.Contracts
{
    public class GoogleAnalyticsConfig
    {
        public bool Enabled { get; set; }

        public string WebId { get; set; }
    }
}
