// Stand-in for Plugin.GoogleAnalytics' tracker: each view and event is kept as a hit.
namespace Plugin.GoogleAnalytics
{
    using System.Collections.Generic;

    public class Tracker
    {
        private readonly TrackingConfig config;

        public Tracker(TrackingConfig config)
        {
            this.config = config;
        }

        public string UserId { get; set; }

        public List<Hit> Hits { get; } = new List<Hit>();

        public void SendView(string screenName)
        {
            this.Hits.Add(new Hit(this.config.TrackingId, this.UserId, "screenview", screenName));
        }

        public void SendEvent(string category, string action, string label, long? value = null)
        {
            // Of the config, only TrackingId is read here. Its other settings change nothing.
            this.Hits.Add(new Hit(this.config.TrackingId, this.UserId, "event", category, action, label, value?.ToString()));
        }
    }
}
