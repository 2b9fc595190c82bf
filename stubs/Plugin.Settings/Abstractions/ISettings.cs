// Stand-in for the Plugin.Settings package's settings store, which no registry here serves.
namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
    }
}
