/*
 * Holds named settings in a dictionary and reads them back as typed values: stored JSON objects
 * are deserialized with Json.NET, and any other value is converted with Convert.ChangeType. The
 * whole dictionary can be swapped at once through SetSettings.
 */
using System;
using System.Collections.Generic;
using Dordenor.Sdk.Abstractions.Services;
using Newtonsoft.Json.Linq;

namespace Dordenor.Sdk.Portable.Services.Implementations
{
    public class SettingsManager : ISettingsManager
    {
        private Dictionary<string, object> settings;

        public SettingsManager()
        {
            settings = new Dictionary<string, object>();
        }

        public object GetSetting(string key)
        {
            // A missing key leaves the out value null, so callers get null rather than an
            // exception.
            settings.TryGetValue(key, out var setting);
            return setting;
        }

        public T GetSetting<T>(string key)
        {
            var setting = GetSetting(key);
            if (setting == null)
                return default(T);
            return GetSettingValue<T>(setting);
        }

        public T GetSetting<T>(string key, T defaultValue)
        {
            var setting = GetSetting(key);
            // A missing key and a key stored with a null value both return defaultValue.
            return setting != null ? GetSettingValue<T>(setting) : defaultValue;
        }

        public void SetSettings(Dictionary<string, object> settings)
        {
            // Keeps the caller's dictionary itself, so later changes the caller makes to it are
            // seen here.
            this.settings = settings;
        }

        /// <summary>
        /// Convert.ChangeType throws for values that cannot be converted to T, and that exception
        /// reaches the caller.
        /// </summary>
        private T GetSettingValue<T>(object obj)
        {
            if (obj is JObject jObj)
                return jObj.ToObject<T>();

            return (T) Convert.ChangeType(obj, typeof(T));
        }
    }
}
