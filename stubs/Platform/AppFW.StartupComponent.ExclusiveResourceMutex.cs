// Replacement for the maker's platform (Valdano.DradaRio.AppFW.StartupComponent.ExclusiveResourceMutex): a small working replacement holding only the members the add-in calls.
using System;
using System.IO;
using System.Threading;

namespace Valdano.DradaRio.AppFW.StartupComponent.ExclusiveResourceMutex
{
    /// <summary>
    /// Brings the tool profile pictures of the target folder up to date with the source folder while holding a
    /// machine-wide mutex named after the target folder. Pictures (*.png) missing or older in the target are copied.
    /// </summary>
    public sealed class TcToolProfileViewPictureGenerator : IDisposable
    {
        private readonly Mutex mMutex;

        public TcToolProfileViewPictureGenerator(string sourceFolder, string targetFolder)
        {
            SourceFolder = sourceFolder;
            TargetFolder = targetFolder;
            mMutex = new Mutex(false, "TcToolProfileViewPictureGenerator_" + (targetFolder ?? string.Empty).GetHashCode().ToString("X"));
        }

        public string SourceFolder { get; }

        public string TargetFolder { get; }

        public int CopiedPictures { get; private set; }

        /// <summary>Returns false when the mutex could not be taken within the timeout.</summary>
        public bool Synchronize(TimeSpan timeout)
        {
            if (!mMutex.WaitOne(timeout))
            {
                return false;
            }

            try
            {
                if (Directory.Exists(SourceFolder) && !string.Equals(Path.GetFullPath(SourceFolder), Path.GetFullPath(TargetFolder), StringComparison.OrdinalIgnoreCase))
                {
                    Directory.CreateDirectory(TargetFolder);
                    foreach (var source in new DirectoryInfo(SourceFolder).GetFiles("*.png"))
                    {
                        var target = new FileInfo(Path.Combine(TargetFolder, source.Name));
                        if (!target.Exists || target.LastWriteTimeUtc < source.LastWriteTimeUtc)
                        {
                            source.CopyTo(target.FullName, true);
                            CopiedPictures++;
                        }
                    }
                }

                return true;
            }
            finally
            {
                mMutex.ReleaseMutex();
            }
        }

        public void Dispose() => mMutex.Dispose();
    }
}
