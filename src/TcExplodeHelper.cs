using System.Linq;
using SpaceClaim.Api.V16;
using Valdano.DradaRio.AppFW.DocumentManagement;
using Valdano.DradaRio.RepairInfrastructure;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SystemFW;

namespace Valdano.DradaRio.BoostDesign
{
    /// <summary>
    /// Helper to handle metods to the explode tools.
    /// </summary>
    public static class TcExplodeHelper
    {
        /// <summary>
        /// Inspects if document is explodable regarding the gemetries topology and user DFM settings.
        /// </summary>
        /// <returns>Ture if one of document bodies is explodable. Otherwiese false.</returns>
        public static bool IsDocumentExplodable()
        {
            var isExplodable = false;
            TiDocument document = TcComponentRegistry.Instance.GetRegisteredComponent<TiDocumentManager>().ActiveDocument;
            if (document != null)
            {
                // Only the first non-null component of the active document's root part is checked,
                // with the explodable check run on its master part. If the root has no components,
                // the result is false even when other content exists.
                var component = document.NativeDocument.RootPart.Components.FirstOrDefault(c => c != null);
                if (component != null)
                {
                    isExplodable = TcExplodablePartsProvider.GetAllExplodableComponents(component.SpaceClaimComponent.Component.Content.Master, true).Any();
                }
            }
            else
            {
                // With no managed document, the check falls back to the active SpaceClaim window's
                // main part.
                var window = Window.ActiveWindow;

                if (null != window)
                {
                    isExplodable = TcExplodablePartsProvider.GetAllExplodableComponents(window.Document.MainPart, true).Any();
                }
            }

            return isExplodable;
        }
    }
}
