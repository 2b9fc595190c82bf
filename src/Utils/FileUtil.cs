namespace Dordenor.Sdk.Portable.Utils
{
    using System.IO;
    using System.Reflection;

    using Newtonsoft.Json.Linq;

    public static class FileUtil
    {
        /// <summary>
        /// Reads an embedded JSON resource into T; default(T) when the assembly has no such resource.
        /// </summary>
        public static T ReadJObjectFromResource<T>(this Assembly assembly, string resourceName)
        {
            using (var stream = assembly.GetManifestResourceStream(resourceName))
            {
                if (stream == null)
                {
                    return default(T);
                }

                using (var reader = new StreamReader(stream))
                {
                    return JObject.Parse(reader.ReadToEnd()).ToObject<T>();
                }
            }
        }
    }
}
