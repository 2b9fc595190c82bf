/*
 * Sends page views and events to Google Analytics through the plugin's shared tracker, and sets
 * that tracker up during construction. The constructor reads a platform analytics config from
 * settings and chooses the tracking id: a platform web id when one is enabled, otherwise the id in
 * app settings. It then writes that id, the app name, the app version and the three flag
 * properties into the global plugin config. Before each hit the current user id is resolved from
 * the lifetime scope, and any exception from that step or from the send is swallowed.
 */
using System;
using System.Linq;

using Autofac;

using Dordenor.Sdk.Abstractions.Data;
using Dordenor.Sdk.Abstractions.Services;
using Dordenor.Sdk.Portable.Logging;
using Dordenor.Video.Contracts;

using Plugin.GoogleAnalytics;

namespace Dordenor.Sdk.Portable.Services.Implementations
{
    public class AnaliticsService : IAnaliticsService
    {
        protected readonly AppSettings appSettings;
        protected readonly AnalyticsClientConfig analyticsClientConfig;
        protected readonly IDevicePlatform devicePlatform;
        protected readonly ILifetimeScope scope;
        private string googleAnalyticsTrackId;

        public AnaliticsService(AppSettings appSettings, IDevicePlatform devicePlatform, ISettingsManager settingsManager, ILifetimeScope scope)
        {
            this.appSettings = appSettings;
            this.devicePlatform = devicePlatform;
            this.scope = scope;

            analyticsClientConfig = settingsManager.GetSetting<AnalyticsClientConfig>("Video.Analytics.PlatformAnalyticsClientConfig");

            // Order matters: the tracking id must be chosen before SetAnalyticsConfig copies it
            // into the plugin config.
            SetAnalyticsTrackId();
            SetAnalyticsConfig();
        }

        public bool AutoAppLifetimeTracking { get; set; }

        public bool AutoAppLifetimeMonitoring { get; set; }

        public bool UseSecureEndPoint { get; set; }

        public void SendView(string pageName)
        {
            // The check sits outside the try block, so the catch below does not swallow a failure
            // for a null page name; an empty name passes.
            Contract.Requires<ArgumentException>(pageName != null, "The pageName must be given.");

            try
            {
                // The user id is set again before every hit, so a login or logout between calls
                // shows up on the next hit.
                SetUserId();

                GoogleAnalytics.Current.Tracker.SendView(pageName);
            }
            catch (Exception)
            { // not important
            }
        }

        public void SendEvent(string eventCategory, string eventAction, string eventLabel = null, int? eventValue = null)
        {
            Contract.Requires<ArgumentException>(!string.IsNullOrWhiteSpace(eventCategory), "The eventCategory must be given.");
            Contract.Requires<ArgumentException>(!string.IsNullOrWhiteSpace(eventAction), "The eventAction must be given.");

            try
            {
                SetUserId();

                // A null eventValue selects the tracker overload that takes no value, rather than
                // sending a default number.
                if (!eventValue.HasValue)
                {
                    GoogleAnalytics.Current.Tracker.SendEvent(eventCategory, eventAction, eventLabel);
                }
                else
                {
                    GoogleAnalytics.Current.Tracker.SendEvent(eventCategory, eventAction, eventLabel, eventValue.Value);
                }
            }
            catch (Exception)
            { // not important
            }
        }

        private void SetAnalyticsConfig()
        {
            if (appSettings == null)
            {
                return;
            }

            var analyticsConfig = GoogleAnalytics.Current.Config;

            analyticsConfig.AutoAppLifetimeTracking = AutoAppLifetimeTracking;
            analyticsConfig.AutoAppLifetimeMonitoring = AutoAppLifetimeMonitoring;
            analyticsConfig.UseSecure = UseSecureEndPoint;
            analyticsConfig.TrackingId = googleAnalyticsTrackId; 
            analyticsConfig.AppName = appSettings.AppName;
            analyticsConfig.AppVersion = appSettings.AppVersion;
        }

        private void SetAnalyticsTrackId()
        {
            googleAnalyticsTrackId = appSettings.GoogleAnaliticsTrackId;

            if (analyticsClientConfig == null)
            {
                return;
            }
            
            string platform = devicePlatform.PlatformCodename;

            // Takes the first platform entry whose key equals the device codename; a null
            // Platforms collection and no match both give null.
            var platformConfig = analyticsClientConfig.Platforms?.Where(x => x.Key == platform).Select(x => new { x.Key, x.Value }).FirstOrDefault();

            if (platformConfig == null)
            {
                return;
            }

            var gaConfig = platformConfig.Value.gaConfig;

            // Both conditions must hold: a disabled entry, or Enabled true with a blank WebId,
            // keeps the app-settings id.
            if (gaConfig.Enabled && !string.IsNullOrWhiteSpace(gaConfig.WebId))
            {
                googleAnalyticsTrackId = gaConfig.WebId;
            }
        }

        private void SetUserId()
        {
            var userManager = scope.Resolve<IUserManager>();
            
            // A null UserInfo clears the tracker's user id instead of keeping the previous one.
            GoogleAnalytics.Current.Tracker.UserId = userManager.UserInfo?.UserId;
        }
    }
}
