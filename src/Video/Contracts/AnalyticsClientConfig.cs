/*
 * Analytics settings for each platform, keyed by a platform name.
 */
namespace Dordenor.Video.Contracts
{
    using System.Collections.Generic;

    public class AnalyticsClientConfig
    {
        public Dictionary<string, PlatformAnalyticsConfig> Platforms { get; set; }
    }
}
