/*
 * Contract of the error reporter. Callers set run settings, tag plugins and a scrubber, add
 * breadcrumbs with AddTrail, and send events with CaptureAsync.
 */
namespace Dordenor.Sdk.Portable.Services
{
    using System.Threading.Tasks;

    using Dordenor.Sdk.Abstractions.Definitions;
    using Dordenor.Sdk.Portable.Sentry;
    using Dordenor.Sdk.Portable.Sentry.Data;
    using Dordenor.Sdk.Portable.Sentry.Logging;

    public interface ISentryClient
    {
        string Environment { get; set; }

        string Release { get; set; }

        string Platform { get; set; }

        /// <summary>
        /// When true, AddTrail drops new breadcrumbs; SentryClient keeps the ones already stored.
        /// </summary>
        bool IgnoreBreadcrumbs { get; set; }

        LogScrubber LogScrubber { get; set; }

        void RegisterPlugins(ITagPlugin[] tagPlugins);

        void AddTrail(Breadcrumb breadcrumb);

        Task CaptureAsync(SentryEvent sentryEvent);
    }
}
