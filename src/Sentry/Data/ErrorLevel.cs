/*
 * Severity of an event. SentryEvent defaults to Error, which is sent as "error".
 */
namespace Dordenor.Sdk.Portable.Sentry.Data
{
    public enum ErrorLevel
    {
        Fatal,
        Error,
        Warning,
        Info
    }
}
