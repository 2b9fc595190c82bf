// Stand-in for the push SDK behind OneSignalService, which no registry here serves: it keeps the
// app id it was started with.
namespace Com.OneSignal
{
    public static class OneSignal
    {
        public static string AppId { get; private set; }

        public static void Init(string appId)
        {
            AppId = appId;
        }
    }
}
