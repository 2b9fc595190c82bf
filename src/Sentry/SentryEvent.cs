/*
 * Wraps an exception together with the severity it is reported at.
 */
namespace Dordenor.Sdk.Portable.Sentry
{
    using System;

    using Dordenor.Sdk.Portable.Sentry.Data;

    public class SentryEvent
    {
        public SentryEvent(Exception exception)
        {
            this.Exception = exception;
        }

        public Exception Exception { get; }

        /// <summary>
        /// Unless this is set, SentryClient's JSON sends the event with level "error".
        /// </summary>
        public ErrorLevel Level { get; set; } = ErrorLevel.Error;
    }
}
