namespace Dordenor.Sdk.Portable.Sentry.Data
{
    using System.Collections.Generic;

    /// <summary>
    /// One step of what the app did before an event; sent with the next event.
    /// </summary>
    public class Breadcrumb
    {
        public Breadcrumb(string category, BreadcrumbType type)
        {
            this.Category = category;
            this.Type = type;
        }

        public string Category { get; }

        public BreadcrumbType Type { get; }

        public BreadcrumbLevel Level { get; set; }

        public string Message { get; set; }

        public Dictionary<string, string> Data { get; set; }
    }
}
