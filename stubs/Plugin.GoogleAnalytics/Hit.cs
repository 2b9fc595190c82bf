// Stand-in for a hit that Plugin.GoogleAnalytics would send.
namespace Plugin.GoogleAnalytics
{
    public class Hit
    {
        public Hit(string trackingId, string userId, string hitType, params string[] values)
        {
            this.TrackingId = trackingId;
            this.UserId = userId;
            this.HitType = hitType;
            this.Values = values;
        }

        public string TrackingId { get; }

        public string UserId { get; }

        public string HitType { get; }

        public string[] Values { get; }
    }
}
