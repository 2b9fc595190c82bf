/*
 * Plain settings with no defaults: every string starts null and AppConfigurationKeys starts as a
 * null list. The types line up with other parts of the SDK. AppConfigurationKeys is a
 * List<string>, as IBootstrapConfigurationManager takes. ApiBaseUrl and ApiVersion match
 * IHttpClientService.SetApiBaseUrl's two parameters.
 */
namespace Dordenor.Sdk.Abstractions.Data
{
    using System.Collections.Generic;

    public class AppSettings
    {
        public string AppName { get; set; }

        public string AppVersion { get; set; }

        public string Environment { get; set; }

        public bool IgnoreBreadcrumbs { get; set; }

        public string OneSignalAppId { get; set; }

        public List<string> AppConfigurationKeys { get; set; }

        public string DefaultCultureInfoLanguage { get; set; }

        public string ForceCultureInfoLanguage { get; set; }

        public string GoogleAnaliticsTrackId { get; set; }

        public string PingHostUrl { get; set; }

        public string ApiBaseUrl { get; set; }

        public string ApiVersion { get; set; }

        public string SentryDsn { get; set; }
    }
}
