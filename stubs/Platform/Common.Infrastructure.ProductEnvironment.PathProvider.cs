// Replacement for the maker's platform (Valdano.DradaRio.Common.Infrastructure.ProductEnvironment.PathProvider): a small working replacement holding only the members the add-in calls.
using System;
using System.IO;
using Valdano.DradaRio.Common.InfrastructureInterface.ProductEnvironment;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.Foundation;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.SystemFW.Helper;

namespace Valdano.DradaRio.Common.Infrastructure.ProductEnvironment.PathProvider
{
    /// <summary>The product's folders: one data folder per add-in in the user's temp folder, with a sub folder for each kind of data;
    /// the punch tools' drawings are those of the cut library.</summary>
    public class TcProductFolder : TiProductFolder
    {
        public TcProductFolder(string rootPath)
        {
            RootPath = rootPath;
        }

        public string RootPath { get; }

        public string GetConfigurationPath() => GetFolder("Configuration");

        public string GetTempPath() => GetFolder("Temp");

        public string GetToolingPath() => GetFolder("Tooling");

        public string GetDrawingsPath() => GetFolder("Drawings");

        public string GetPunch3DFormsPath() => GetFolder("Punch3DForms");

        // The cut tools' drawings ship with the cut library's data (Data/PunchToolDrawings).
        public string GetPunchToolDrawingsPath() => Path.Combine(TcLibraryData.DataFolder, "PunchToolDrawings");

        private string GetFolder(string name) => Directory.CreateDirectory(Path.Combine(RootPath, name)).FullName;
    }

    /// <summary>Creates the product folder structure and registers it as the add-in's product folder.</summary>
    public static class TcProductFolderStructureInitialiser
    {
        public static void Initialize()
        {
            var root = Path.Combine(Path.GetTempPath(), TcAssemblyHelper.RootAssembly.GetName().Name);
            var productFolder = new TcProductFolder(Directory.CreateDirectory(root).FullName);
            productFolder.GetConfigurationPath();
            productFolder.GetTempPath();
            TcComponentRegistry.Instance.RegisterInstance<TiProductFolder>(productFolder);
        }
    }

    /// <summary>A folder of the product; file names resolve against it.</summary>
    public abstract class TcPathProvider
    {
        private readonly Func<string> mFolder;

        protected TcPathProvider(Func<string> folder)
        {
            mFolder = folder;
        }

        public string GetPath() => mFolder();

        public string GetFullPath(string fileName) => Path.Combine(GetPath(), fileName);
    }

    public class TcConfigurationPath : TcPathProvider
    {
        public TcConfigurationPath(TiProductFolder productFolder) : base(productFolder.GetConfigurationPath)
        {
        }
    }

    public class TcPunch3DFormPath : TcPathProvider
    {
        public TcPunch3DFormPath(TiProductFolder productFolder) : base(productFolder.GetPunch3DFormsPath)
        {
        }
    }

    public class TcTempPath : TcPathProvider
    {
        public TcTempPath(TiProductFolder productFolder) : base(productFolder.GetTempPath)
        {
        }
    }
}
