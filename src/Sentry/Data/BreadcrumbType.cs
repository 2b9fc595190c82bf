/*
 * Kind of a breadcrumb. SentryClient serializes it as "default" or "http".
 */
namespace Dordenor.Sdk.Portable.Sentry.Data
{
    public enum BreadcrumbType
    {
        Default,
        Http
    }
}
