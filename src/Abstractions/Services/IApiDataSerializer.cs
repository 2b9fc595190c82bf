/*
 * ToPost takes only the object. ToGet also takes an optional field map and per-type functions,
 * both null by default.
 */
namespace Dordenor.Sdk.Abstractions.Services
{
    using System;
    using System.Collections.Generic;

    public interface IApiDataSerializer
    {
        string ToPost(object obj);

        string ToGet(object obj, Dictionary<string, string> fieldsMap = null, Dictionary<Type, Func<string, object, string>> funcs = null);
    }
}
