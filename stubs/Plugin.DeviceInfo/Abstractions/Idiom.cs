// Stand-in for the Plugin.DeviceInfo package's Idiom, which no registry here serves.
namespace Plugin.DeviceInfo.Abstractions
{
    public enum Idiom
    {
        Unsupported,
        Phone,
        Tablet
    }
}
