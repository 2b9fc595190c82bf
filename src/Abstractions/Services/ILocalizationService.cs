namespace Dordenor.Sdk.Abstractions.Services
{
    /// <summary>
    /// The device's language and culture; the host app implements it.
    /// </summary>
    public interface ILocalizationService
    {
        string GetApplicationLanguage();

        void ForceCultureInfo(string language);
    }
}
