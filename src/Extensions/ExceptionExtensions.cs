namespace Dordenor.Sdk.Portable.Extensions
{
    using System;
    using System.Threading.Tasks;

    using Autofac;
    using Dordenor.Sdk.Portable.Infrastructure;
    using Dordenor.Sdk.Portable.Sentry;
    using Dordenor.Sdk.Portable.Sentry.Data;
    using Dordenor.Sdk.Portable.Services;

    public static class ExceptionExtensions
    {
        /// <summary>
        /// Reports the exception through the started SDK's error reporter; before the start there is
        /// none, and nothing is sent.
        /// </summary>
        public static Task SendToSentryAsync(this Exception exception, ErrorLevel errorLevel)
        {
            var sentryClient = AppContainer.Container?.Resolve<ISentryClient>();

            return sentryClient?.CaptureAsync(new SentryEvent(exception) { Level = errorLevel }) ?? Task.CompletedTask;
        }
    }
}
