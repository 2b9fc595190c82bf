// Stand-in for the Akavache package, which no registry here serves: a folder cache named after
// the application.
namespace Akavache
{
    using System.IO;

    public static class BlobCache
    {
        public static string ApplicationName { get; set; }

        public static FolderBlobCache LocalMachine { get; private set; }

        public static void EnsureInitialized()
        {
            LocalMachine = new FolderBlobCache(Path.Combine(Path.GetTempPath(), "BlobCache", ApplicationName));
        }
    }
}
