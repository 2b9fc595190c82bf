// Stand-in for the Plugin.Connectivity package, which no registry here serves.
namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        public static Connectivity Current { get; } = new Connectivity();
    }
}
