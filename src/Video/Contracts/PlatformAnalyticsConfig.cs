/*
 * One platform's analytics settings, with its Google Analytics part in gaConfig.
 */
namespace Dordenor.Video.Contracts
{
    public class PlatformAnalyticsConfig
    {
        public GoogleAnalyticsConfig gaConfig { get; set; }
    }
}
