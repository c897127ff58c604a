/*
 * Provides the SMIT command. It is enabled only while the license check for piece-good
 * segmentation, made once at initialization, passed and the active window's main part has at least
 * one explodable part. Executing it turns off the part tracker for the active document's root
 * part, looked up by name, and then activates a TcSMITool in the active window.
 */
using System.Drawing;
using System.Linq;
using Valdano.Licensing.Base.Results;
using Valdano.DradaRio.AppFW.DocumentManagement;
using Valdano.DradaRio.BoostDesign.Tools;
using Valdano.DradaRio.RepairInfrastructure;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.SystemFW.Licensing;
using ExecutionContext = SpaceClaim.Api.V16.ExecutionContext;
using Window = SpaceClaim.Api.V16.Window;

namespace Valdano.DradaRio.BoostDesign.Commands
{
    public class TcSMITCommand : SpaceClaim.Api.V16.Extensibility.CommandCapsule
    {
        /// <summary>
        /// Holds the result of the single license check made in OnInitialize, which OnUpdate reads
        /// on every update.
        /// </summary>
        private bool mAssemblyLicenseAvailable;

        public TcSMITCommand() : base("SMITCommand")
        {
        }

        protected override void OnExecute(SpaceClaim.Api.V16.Command command, ExecutionContext context,
            Rectangle buttonRect)
        {
            var activeDoc = TcComponentRegistry.Instance.GetRegisteredComponent<TiDocumentManager>().ActiveDocument;
            var mainpart = activeDoc.RootPart;
            // This runs before the tool is set, so tracking of the root part is already off when
            // TcSMITool starts.
            TcComponentRegistry.Instance.GetRegisteredComponent<TiCadPartTrackerRepo>().Deactivate(mainpart.Name);

            Window.ActiveWindow.SetTool(new TcSMITool(command));
        }

        protected override void OnInitialize(SpaceClaim.Api.V16.Command command)
        {
            TcLicensingCheckResult result = TcLicenseUtil.CheckLicense(TcLicenseUtil.GenerateChallenge(32),
                TeFeatureId.BOOST_PieceGoodSegmentation);
            mAssemblyLicenseAvailable = result.Status;
            base.OnInitialize(command);
        }

        protected override void OnUpdate(SpaceClaim.Api.V16.Command command)
        {
            command.IsEnabled = mAssemblyLicenseAvailable && HasExplodeableParts();
            base.OnUpdate(command);
        }

        private bool HasExplodeableParts()
        {
            // With no active window this returns false before touching Document, so the command
            // shows as disabled.
            return Window.ActiveWindow != null &&
                   TcExplodablePartsProvider.GetAllExplodableParts(Window.ActiveWindow.Document.MainPart).Any();
        }
    }
}
