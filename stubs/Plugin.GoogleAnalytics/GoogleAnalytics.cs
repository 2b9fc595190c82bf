// Stand-in for the Plugin.GoogleAnalytics package, which no registry here serves: hits are kept
// in Tracker.Hits instead of being sent.
namespace Plugin.GoogleAnalytics
{
    public class GoogleAnalytics
    {
        private GoogleAnalytics()
        {
            this.Tracker = new Tracker(this.Config);
        }

        public static GoogleAnalytics Current { get; } = new GoogleAnalytics();

        public TrackingConfig Config { get; } = new TrackingConfig();

        public Tracker Tracker { get; }
    }
}
