/*
 * Requests settings by a list of keys and a platform codename.
 */
namespace Dordenor.Common.Messages
{
    using System.Collections.Generic;

    public class GetSettingsArgs
    {
        public List<string> Settings { get; set; }

        public string PlatformCodename { get; set; }
    }
}
