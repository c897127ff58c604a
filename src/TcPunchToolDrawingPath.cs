/*
 * Builds punch tool preview image paths by combining each image name with the punch tool drawings
 * folder, which is fetched once and then cached.
 */
using System.IO;
using Valdano.DradaRio.Common.InfrastructureInterface.ProductEnvironment;

namespace Valdano.DradaRio.BoostDesign
{
    public class TcPunchToolDrawingPath
    {
        private readonly TiProductFolder mFolderProvider;
        private string mFolder;

        public TcPunchToolDrawingPath(TiProductFolder folderProvider)
        {
            mFolderProvider = folderProvider;
        }

        public string GetPath(string toolPreviewImagePath)
        {
            if (mFolder == null)
            {
                // A null provider gives an empty folder, and Path.Combine then returns the image
                // path unchanged.
                mFolder = mFolderProvider?.GetPunchToolDrawingsPath() ?? string.Empty;
            }

            return Path.Combine(mFolder, toolPreviewImagePath);
        }
    }
}
