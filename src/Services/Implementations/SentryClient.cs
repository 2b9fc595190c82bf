/*
 * Reports errors over HTTP. AddTrail queues breadcrumbs in a list that CaptureAsync drains under
 * the same lock. CaptureAsync builds one JSON body with the environment, release, platform and
 * plugin tags, runs it through LogScrubber when one is set, and posts it. Settings, plugins and
 * the scrubber are read at capture time, so each takes effect for events captured after it is set.
 */
namespace Dordenor.Sdk.Portable.Services.Implementations
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net.Http;
    using System.Text;
    using System.Threading.Tasks;

    using Dordenor.Sdk.Abstractions.Data;
    using Dordenor.Sdk.Abstractions.Definitions;
    using Dordenor.Sdk.Portable.Infrastructure;
    using Dordenor.Sdk.Portable.Sentry;
    using Dordenor.Sdk.Portable.Sentry.Data;
    using Dordenor.Sdk.Portable.Sentry.Logging;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using Newtonsoft.Json.Serialization;

    /// <summary>
    /// The SDK's error reporter: each captured event goes as JSON, scrubbed, to the store endpoint of
    /// AppSettings.SentryDsn, with the breadcrumbs kept since the last event. Without a DSN nothing is
    /// sent.
    /// </summary>
    public class SentryClient : ISentryClient
    {
        private readonly HttpClient httpClient = new HttpClient();
        /// <summary>
        /// Dates come out in ISO format from the base settings. Snake case turns Breadcrumb's
        /// Category into category. The enum converter writes ErrorLevel.Error as "error" and
        /// BreadcrumbType.Http as "http".
        /// </summary>
        private readonly JsonSerializerSettings eventJsonSettings = new StandardJsonSerializerSettings
        {
            ContractResolver = new DefaultContractResolver { NamingStrategy = new SnakeCaseNamingStrategy() },
            Converters = { new StringEnumConverter(new CamelCaseNamingStrategy()) }
        };

        private readonly AppSettings appSettings;
        private readonly List<Breadcrumb> breadcrumbs = new List<Breadcrumb>();
        /// <summary>
        /// Starts as an empty array, so a capture before RegisterPlugins sends an empty tags
        /// object.
        /// </summary>
        private ITagPlugin[] tagPlugins = new ITagPlugin[0];

        public SentryClient(AppSettings appSettings)
        {
            this.appSettings = appSettings;
        }

        public string Environment { get; set; }

        public string Release { get; set; }

        public string Platform { get; set; }

        public bool IgnoreBreadcrumbs { get; set; }

        public LogScrubber LogScrubber { get; set; }

        public void RegisterPlugins(ITagPlugin[] tagPlugins)
        {
            // Replaces the earlier plugins rather than adding to them.
            this.tagPlugins = tagPlugins;
        }

        public void AddTrail(Breadcrumb breadcrumb)
        {
            if (this.IgnoreBreadcrumbs)
            {
                return;
            }

            // The list is locked on itself here and in CaptureAsync, so adds from other threads
            // never interleave with the drain.
            lock (this.breadcrumbs)
            {
                this.breadcrumbs.Add(breadcrumb);
            }
        }

        public async Task CaptureAsync(SentryEvent sentryEvent)
        {
            // Without a DSN the breadcrumbs are not drained; they stay for a later capture.
            if (string.IsNullOrWhiteSpace(this.appSettings.SentryDsn))
            {
                return;
            }

            Breadcrumb[] trail;
            lock (this.breadcrumbs)
            {
                // The copy and the clear happen under one lock, so each crumb goes with at most
                // one event. Crumbs taken here are not put back if sending fails.
                trail = this.breadcrumbs.ToArray();
                this.breadcrumbs.Clear();
            }

            var exception = sentryEvent.Exception;
            // Plugin keys must differ, because ToDictionary throws on a repeated Key. The "N"
            // format gives 32 hex digits without hyphens. exception.Data is sent as extra.
            var body = JsonConvert.SerializeObject(
                new
                {
                    event_id = Guid.NewGuid().ToString("N"),
                    timestamp = DateTime.UtcNow,
                    level = sentryEvent.Level,
                    platform = this.Platform,
                    environment = this.Environment,
                    release = this.Release,
                    tags = this.tagPlugins.ToDictionary(p => p.Key, p => p.Value),
                    breadcrumbs = trail,
                    exception = new { type = exception.GetType().FullName, value = exception.Message, stacktrace = exception.StackTrace },
                    extra = exception.Data
                },
                this.eventJsonSettings);

            // Scrubbing the serialized text reaches secrets in every field, including the
            // exception message and the extra data.
            if (this.LogScrubber != null)
            {
                body = this.LogScrubber.Scrub(body);
            }

            // A DSN reads scheme://key@host/projectId, and its events go to scheme://host/api/projectId/store/.
            var dsn = new Uri(this.appSettings.SentryDsn);
            // The path is trimmed first, so a DSN ending in /7 or /7/ both give /api/7/store/.
            // Clearing UserName keeps the key out of the URL. A DSN that is not an absolute URI
            // makes new Uri throw, after the breadcrumbs have already been taken.
            var storeUri = new UriBuilder(dsn) { UserName = string.Empty, Path = "/api" + dsn.AbsolutePath.TrimEnd('/') + "/store/" }.Uri;

            using (var request = new HttpRequestMessage(HttpMethod.Post, storeUri))
            {
                request.Content = new StringContent(body, Encoding.UTF8, "application/json");
                // The key travels in this header instead, and TryAddWithoutValidation skips format
                // checks on the custom value.
                request.Headers.TryAddWithoutValidation("X-Sentry-Auth", "Sentry sentry_version=7, sentry_key=" + dsn.UserInfo);

                // The response is disposed unread, so a rejected report is dropped just like an
                // unreachable server. Only HttpRequestException is caught.
                try
                {
                    (await this.httpClient.SendAsync(request).ConfigureAwait(false)).Dispose();
                }
                catch (HttpRequestException)
                {
                    // A report that cannot be delivered is dropped; it must not fail the code that reported.
                }
            }
        }
    }
}
