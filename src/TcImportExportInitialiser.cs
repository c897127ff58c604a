using SpaceClaim.Api.V16;
using Valdano.DradaRio.AppFW.BaseFramework.ApplicationSettings;
using Valdano.DradaRio.AppFW.StartupComponent;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.SystemFW.Helper;
using Valdano.DradaRio.SystemFW.Interface;

namespace Valdano.DradaRio.BoostDesign
{
    public static class TcImportExportInitialiser
    {
        /// <summary>
        /// Registers the file handlers in a fixed order. The sheet-metal open handler is always
        /// added, the dradario open handler only when the setting is on, and the geo export save
        /// handler last.
        /// </summary>
        public static void Initialise()
        {
            var designOptions = Command.GetCommand("DesignOptions_CommandName");

            var sheetMetalHandler = new TcSCSheetMetal2DFileOpenHandler
            {
                OptionsPage = designOptions
            };

            Application.AddFileHandler(sheetMetalHandler);

            var reg = TcComponentRegistry.Instance;
            if (reg.GetRegisteredComponent<TiApplicationSettingsManager>()
                .GetValue<bool>("EnableOpeningAndSavingOfTtngFilesInTecZone"))
            {
                // GetValue is used here rather than TryGetValue, so it behaves like a required
                // setting.
                Application.AddFileHandler(new TcSCDradaRioFileOpenHandler());
            }

            // If the resolved export does not derive from FileSaveHandler, the cast yields null
            // and that null is what gets registered.
            Application.AddFileHandler(
                TcUnityHelper.ResolveInterface<TiGeoExport>(
                    "GeoExport", TeConfiguration.Imex) as FileSaveHandler);
        }
    }
}
