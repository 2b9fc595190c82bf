/*
 * Severity of a breadcrumb. SentryClient writes it in camelCase, such as "warning".
 */
namespace Dordenor.Sdk.Portable.Sentry.Data
{
    public enum BreadcrumbLevel
    {
        Debug,
        Info,
        Warning,
        Error
    }
}
