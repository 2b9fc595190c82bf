/*
 * Declares three settable tracking flags, plus view and event sending. SendEvent's label and value
 * are optional and default to null.
 */
namespace Dordenor.Sdk.Abstractions.Services
{
    public interface IAnaliticsService
    {
        bool AutoAppLifetimeTracking { get; set; }

        bool AutoAppLifetimeMonitoring { get; set; }

        bool UseSecureEndPoint { get; set; }

        void SendView(string pageName);

        void SendEvent(string eventCategory, string eventAction, string eventLabel = null, int? eventValue = null);
    }
}
