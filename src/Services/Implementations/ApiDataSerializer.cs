/*
 * Turns request objects into payloads: a JSON body for POST and a query string for GET. ToGet
 * gathers properties by reflection from the runtime type and each base type, drops those with null
 * values, and formats each one as a name=value pair. A caller's name map and per-type formatters
 * take precedence over the built-in handling of identifier types and string or int lists. The
 * pairs are then joined with "&".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using Dordenor.Common;
using Dordenor.Sdk.Abstractions.Services;
using Newtonsoft.Json;

namespace Dordenor.Sdk.Portable.Services.Implementations
{
    public class ApiDataSerializer : IApiDataSerializer
    {
        public string ToPost(object obj)
        {
            // A null object gives an empty body rather than the JSON text null.
            string jsonString = string.Empty;
            if (obj != null)
            {
                jsonString = JsonConvert.SerializeObject(obj);
            }

            return jsonString;
        }

        public string ToGet(object obj, Dictionary<string, string> fieldsMap = null, Dictionary<Type, Func<string, object, string>> funcs = null)
        {
            if (obj == null)
            {
                // Unlike ToPost, a null object gives null here, not an empty string.
                return null;
            }

            List<PropertyInfo> properties = new List<PropertyInfo>();
            // Collects the runtime type's declared properties first, then those of each base type
            // up the chain, so inherited properties come after the type's own.
            GetProperties(properties, obj.GetType());

            // Properties whose value is null are skipped before formatting, and any formatter
            // result that is null, such as an empty list, is dropped afterwards.
            var nameValuePairs = properties.Where(p => p.GetValue(obj, null) != null)
                .Select(p => GetPropertyNameAndValue(obj, p, fieldsMap, funcs))
                .Where(nameAndValue => nameAndValue != null);

            // Example: an object with Page 2 and Ids [1,2] yields "Page=2&Ids=1,2"; with no
            // non-null properties the result is an empty string.
            return string.Join("&", nameValuePairs.ToArray());
        }

        private void GetProperties(List<PropertyInfo> properties, Type obj)
        {
            properties.AddRange(obj.GetTypeInfo().DeclaredProperties);

            if (obj.GetTypeInfo().BaseType != null)
            {
                GetProperties(properties, obj.GetTypeInfo().BaseType);
            }
        }

        private static string GetPropertyNameAndValue(object sourceObject, PropertyInfo property, Dictionary<string, string> fieldsMap, Dictionary<Type, Func<string, object, string>> funcs)
        {
            string propertyNameAndValue;

            // fieldsMap renames by property name, e.g. {"PageSize":"ps"} turns PageSize 20 into
            // "ps=20"; unmapped properties keep their own name.
            string fieldName = fieldsMap != null && fieldsMap.ContainsKey(property.Name) ? fieldsMap[property.Name] : property.Name;

            // Custom formatters are matched by exact property type and win over every built-in
            // case; each receives the mapped name and the raw value and must return the whole
            // pair.
            if (funcs != null && funcs.ContainsKey(property.PropertyType))
            {
                propertyNameAndValue = funcs[property.PropertyType].Invoke(fieldName, property.GetValue(sourceObject, null));
            }
            else if (property.PropertyType == typeof(ExternalEntityIdentifier))
            {
                propertyNameAndValue = GetExternalEntityIdentifierValue(property, fieldName, sourceObject);
            }
            else if (property.PropertyType == typeof(EntityIdentifier))
            {
                propertyNameAndValue = GetEntityIdentifierValue(property, fieldName, sourceObject);
            }
            else if (property.PropertyType == typeof(List<string>))
            {
                propertyNameAndValue = GetCommaDelimitedString<string>(property, fieldName, sourceObject);
            }
            else if (property.PropertyType == typeof(IList<int>) || property.PropertyType == typeof(List<int>))
            {
                propertyNameAndValue = GetCommaDelimitedString<int>(property, fieldName, sourceObject);
            }
            else
            {
                // Only this branch URL-encodes, e.g. "a b&c" becomes "a+b%26c"; the identifier and
                // list branches write values as they are.
                propertyNameAndValue = fieldName + "=" + WebUtility.UrlEncode(property.GetValue(sourceObject, null).ToString());
            }

            return propertyNameAndValue;
        }

        private static string GetExternalEntityIdentifierValue(PropertyInfo property, string fieldName, object sourceObject)
        {
            ExternalEntityIdentifier propertyValue = (ExternalEntityIdentifier)property.GetValue(sourceObject, null);

            // Writes a single sub-field: ExternalId wins over Codename, which wins over Id; e.g.
            // Channel with no ExternalId and Codename "news" gives "Channel.Codename=news".
            string propertyNameAndValue = fieldName + ".";

            if (!string.IsNullOrEmpty(propertyValue.ExternalId))
            {
                propertyNameAndValue += "ExternalId=" + propertyValue.ExternalId;
            }
            else if (!string.IsNullOrEmpty(propertyValue.Codename))
            {
                propertyNameAndValue += "Codename=" + propertyValue.Codename;
            }
            else
            {
                propertyNameAndValue += "Id=" + propertyValue.Id;
            }

            return propertyNameAndValue;
        }

        private static string GetEntityIdentifierValue(PropertyInfo property, string fieldName, object sourceObject)
        {
            EntityIdentifier propertyValue = (EntityIdentifier)property.GetValue(sourceObject, null);

            string propertyNameAndValue = fieldName + ".";

            // Same precedence without ExternalId: Codename when non-empty, otherwise Id.
            if (!string.IsNullOrEmpty(propertyValue.Codename))
            {
                propertyNameAndValue += "Codename=" + propertyValue.Codename;
            }
            else
            {
                propertyNameAndValue += "Id=" + propertyValue.Id;
            }

            return propertyNameAndValue;
        }

        private static string GetCommaDelimitedString<T>(PropertyInfo property, string fieldName, object sourceObject)
        {
            IEnumerable<T> propertyValue = (IEnumerable<T>)property.GetValue(sourceObject, null);
            // An empty list returns null, and ToGet leaves that property out of the query.
            if (propertyValue == null || !propertyValue.Any())
            {
                return null;
            }

            // Elements are joined with commas using their ToString, e.g. ["a","b"] gives
            // "Tags=a,b".
            string propertyNameAndValue = fieldName + "=" + string.Join(",", propertyValue.ToArray());

            return propertyNameAndValue;
        }
    }
}
