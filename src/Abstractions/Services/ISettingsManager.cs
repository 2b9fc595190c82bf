/*
 * Takes settings as a string-to-object map, the shape of GetSettingsResponse.Settings. It reads
 * them untyped, typed, or typed with a default.
 */
namespace Dordenor.Sdk.Abstractions.Services
{
    using System.Collections.Generic;

    public interface ISettingsManager
    {
        object GetSetting(string key);

        T GetSetting<T>(string key);

        T GetSetting<T>(string key, T defaultValue);

        void SetSettings(Dictionary<string, object> settings);
    }
}
