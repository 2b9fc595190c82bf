/*
 * Bundles one API call for IHttpClientService's DoPostAsync and DoGetAsync. PropertiesMap and
 * SerializerFuncs have the types of IApiDataSerializer.ToGet's optional parameters. RequestId is a
 * Guid, like the keys of IRequestCancellationManager.
 */
namespace Dordenor.Sdk.Abstractions.Data
{
    using System;
    using System.Collections.Generic;

    using Dordenor.Sdk.Abstractions.Services;
    using Newtonsoft.Json;

    public class ApiRequestData<TArgs>
    {
        public string TargetUrl { get; set; }

        public TArgs ApiRequestArgs { get; set; }

        public IApiDataSerializer DataSerializer { get; set; }

        public Dictionary<string, string> PropertiesMap { get; set; }

        public Dictionary<Type, Func<string, object, string>> SerializerFuncs { get; set; }

        public Guid RequestId { get; set; }

        public bool AllowRepeat { get; set; }

        public JsonSerializerSettings JsonSerializerSettings { get; set; }
    }
}
