// Stand-in for Plugin.GoogleAnalytics' tracker configuration.
namespace Plugin.GoogleAnalytics
{
    public class TrackingConfig
    {
        public string TrackingId { get; set; }

        public string AppName { get; set; }

        public string AppVersion { get; set; }

        public bool AutoAppLifetimeTracking { get; set; }

        public bool AutoAppLifetimeMonitoring { get; set; }

        public bool UseSecure { get; set; }
    }
}
