/*
 * Registers the add-in's sheet-metal bend handler with the application; its startup component
 * hooks do nothing.
 */
using System.ComponentModel.Composition;
using SpaceClaim.Api.V16;
using Valdano.DradaRio.AppFW.BaseFramework;
using Valdano.DradaRio.BoostDesign.SheetMetalHandlers;
using Valdano.DradaRio.Common.InfrastructureInterface;

namespace Valdano.DradaRio.BoostDesign.Addin
{
    public class TcSheetMetalHandlersInitializer : TiSheetMetalHandlersInitializer, TiAppRegistry
    {
        public void AddSheetMetalHandlers()
        {
            // A new handler instance is created and added on each call.
            Application.AddSheetMetalBendHandler(new TcSheetMetalBendHandler());
        }

        public void CleanupStartupComponent()
        {
        }

        public void InitializeStartupComponent()
        {
        }
    }
}
