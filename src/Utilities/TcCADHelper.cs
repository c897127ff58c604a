/*
 * Answers questions about the part behind a PDM accessor. The accessor's designed or manufacturing
 * part is resolved to a node URI, and the document at that URI is fetched from the registered
 * document manager. The first component of that document's root part is then inspected.
 * IsSheeetMetalPart builds on GetPartComponent, which builds on GetParentDocument.
 * IsCadPartFeaturesValid is independent and probes bend features by asking each one for its
 * included angle.
 */
using System.Collections.Generic;
using System.Linq;
using SpaceClaim.Api.V16;
using Valdano.DradaRio.AppFW.DocumentManagement;
using Valdano.DradaRio.CoreComponents.Interface.PDMManager;
using Valdano.DradaRio.CoreComponents.ReactorFramework.Reactors;
using Valdano.DradaRio.TechnologyUtility;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;
using Valdano.DradaRio.Common.Infrastructure.Logging;
using Valdano.DradaRio.SystemFW.Helper;
using Valdano.DradaRio.ProcessDataModel;
using JRE.Factories;
using JRE.Interfaces.RenderPipeline;
using JRE.Interfaces.Scene;
using System.Collections.Concurrent;
using DigitalRune.Geometry.Meshes;
using DigitalRune.Geometry.Shapes;
using Valdano.DradaRio.Common.Infrastructure.Imaging;
using Valdano.Geometry.Agm.Api.Entities3D.GeometricObjects;

namespace Valdano.DradaRio.BoostDesign.Utilities
{
    public static class TcCADHelper
    {
        public static bool IsSheeetMetalPart(TiPDMManager pdmManager, TcPDMAccessor pdmAccessor)
        {
            var partComponent = GetPartComponent(pdmManager, pdmAccessor);
            // Starts as true and is cleared only when there is no component or the modeler part
            // says it is not sheet metal, so a component whose ModelerPart is null still counts as
            // sheet metal.
            bool isSheeetMetalPart = true;
            if (partComponent != null)
            {
                var modelerPart = partComponent.ModelerPart;

                if (modelerPart != null && !modelerPart.IsSheetMetalPart)
                {
                    isSheeetMetalPart = false;
                }
            }
            else
            {
                isSheeetMetalPart = false;
            }

            return isSheeetMetalPart;
        }

        public static TiDocument GetParentDocument(TiPDMManager pdmManager, TcPDMAccessor pdmAccessor)
        {
            // Prefers the designed part and falls back to the manufacturing part only when the
            // first lookup gives null.
            var part = (pdmAccessor.GetPDMObject<TcDesignedPart>(false) as TcPDMObject) ?? pdmAccessor.GetPDMObject<TcMfgPart>(false);
            var parentUri = pdmManager.GetNodeUri(part);
            return TcComponentRegistry.Instance.GetRegisteredComponent<TiDocumentManager>().GetDocument(parentUri);
        }

        public static TiDocument GetParentDocument<T>(TiPDMManager pdmManager, T pdmObject) where T : TcPDMObject
        {
            var parentUri = pdmManager.GetNodeUri(pdmObject);
            return TcComponentRegistry.Instance.GetRegisteredComponent<TiDocumentManager>().GetDocument(parentUri);
        }

        /// <summary>
        /// An empty feature sequence counts as invalid. Otherwise the first bend whose angle query
        /// throws TcGeometryException is logged and reported, and false is returned without
        /// checking the rest.
        /// </summary>
        public static bool IsCadPartFeaturesValid(IEnumerable<TcCADBendFeature> cadBendFeatures)
        {
            if (cadBendFeatures.Any())
            {
                foreach (var cadBendFeature in cadBendFeatures)
                {
                    try
                    {
                        // The angle itself is discarded; the call only tests whether the bend
                        // geometry can be evaluated.
                        cadBendFeature.SheetMetalBend.GetBendIncludedAngle();
                    }
                    catch (TcGeometryException ex)
                    {
                        TcLogger.LogMessage(ex.Message, exception: ex);
                        TcMessageUtility.ReportStatus(ex);
                        return false;
                    }
                }
            }
            else
            {
                return false;
            }

            return true;
        }

        public static TcComponent GetPartComponent(TiPDMManager pdmManager, TcPDMAccessor pdmAccessor)
        {
            // The document returned by GetParentDocument is dereferenced without a null check.
            var components = GetParentDocument(pdmManager, pdmAccessor).RootPart.Components;
            if (!components.Any())
            {
                return null;
            }

            // Only the first root component is used; any further components are ignored.
            return components.FirstOrDefault();
        }
    }
}
