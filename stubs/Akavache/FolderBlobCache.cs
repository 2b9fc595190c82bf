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
        public FolderBlobCache(string folder)
        {
            this.Folder = folder;
            Directory.CreateDirectory(folder);
        }

        public string Folder { get; }

        /// <summary>
        /// Drops the entries whose expiry has passed.
        /// </summary>
        public IObservable<Unit> Vacuum()
        {
            return Observable.Start(() =>
            {
                foreach (var file in Directory.GetFiles(this.Folder))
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
