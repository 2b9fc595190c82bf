// Stand-in for the Plugin.Settings package, which no registry here serves.
namespace Plugin.Settings
{
    using Plugin.Settings.Abstractions;

    public static class CrossSettings
    {
        public static ISettings Current { get; } = new Settings();

        private class Settings : ISettings
        {
        }
    }
}
