// Stand-in for Akavache's local cache: each entry is a file of the folder, and the file's
// last-write time is the entry's expiry.
namespace Akavache
{
    using System;
    using System.IO;
    using System.Reactive;
    using System.Reactive.Linq;

    public class FolderBlobCache
    {
        private readonly string folder;

        public FolderBlobCache(string folder)
        {
            this.folder = folder;
            Directory.CreateDirectory(folder);
        }

        /// <summary>
        /// Drops the entries whose expiry has passed.
        /// </summary>
        public IObservable<Unit> Vacuum()
        {
            return Observable.Start(() =>
            {
                foreach (var file in Directory.GetFiles(this.folder))
                {
                    if (File.GetLastWriteTimeUtc(file) < DateTime.UtcNow)
                    {
                        File.Delete(file);
                    }
                }
            });
        }
    }
}
