/*
 * Hands objects between callers through an in-memory dictionary keyed by string: a later save
 * under the same key overwrites the value, and each value can be read only once.
 */
using System.Collections.Generic;

using Dordenor.Sdk.Abstractions.Services;

namespace Dordenor.Sdk.Portable.Services.Implementations
{
    public class DataTransferService : IDataTransferService
    {
        public void SaveData(string key, object data)
        {
            dict.Value[key] = data;
        }

        public object TryReadAndDeleteData(string key)
        {
            // An unknown key leaves data null, so null is returned and nothing is removed.
            if (dict.Value.TryGetValue(key, out var data))
            {
                dict.Value.Remove(key);
            }

            return data;
        }

        private readonly System.Lazy<Dictionary<string, object>> dict = new System.Lazy<Dictionary<string, object>>();
    }
}
