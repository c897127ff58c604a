/*
 * Exports the folded sheet-metal part's flat pattern as 2D geometry onto a datum plane that
 * carries the export plane name. OnExecute turns off the part tracker for the root part. It then
 * writes the flat pattern to a temporary .geo file, reads that file back as a sheet-metal model,
 * and draws the model on the export plane. The plane is placed using the anchor face frame and the
 * inverse of the export rotation and translation. Command_Executed is hooked up in OnInitialize
 * and turns the tracker back on when the command's Executed event fires. OnUpdate enables the
 * command only for a non-assembly active component when auto mode is off.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Valdano.DradaRio.AppFW.BaseFramework;
using Valdano.DradaRio.AppFW.BaseFramework.ApplicationSettings;
using Valdano.DradaRio.AppFW.DocumentManagement;
using Valdano.DradaRio.AppFW.MVVM.ViewModel;
using Valdano.DradaRio.CADInfrastructure;
using Valdano.DradaRio.CoreComponents.Interface.TaskFramework;
using Valdano.DradaRio.ImportExport.Api;
using Valdano.DradaRio.ImportExport.Api.SheetMetal;
using Valdano.DradaRio.ProcessDataModel;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.SystemFW.Helper;
using Valdano.Unfold;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Extensibility;
using SpaceClaim.Api.V16.Geometry;
using SpaceClaim.Api.V16.Modeler;
using Window = SpaceClaim.Api.V16.Window;
using Point = SpaceClaim.Api.V16.Geometry.Point;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;

namespace Valdano.DradaRio.BoostDesign.Commands
{
    public class Tc2DExportViewCommand : CommandCapsule
    {
        public Tc2DExportViewCommand()
            : base("Export2DViewCommand")
        {
        }

        /// <summary>
        /// Runs only when the data scope holds a CAD part with geometry. Without valid bodies, it
        /// just makes sure an empty export plane exists on XY and makes that plane the active
        /// datum.
        /// </summary>
        protected override void OnExecute(global::SpaceClaim.Api.V16.Command command, ExecutionContext context, Rectangle buttonRect)
        {
            var session = TcComponentRegistry.Instance.GetRegisteredComponent<TiDataSessionManager>().CurrentDataSession;
            var repo = TcComponentRegistry.Instance.GetRegisteredComponent<TcCadPartTrackerRepo>();
            var cadPartPdmObject = session.DataScope.GetPDMObject<TcCADPart>();

            if (cadPartPdmObject?.CadPartGeometry != null)
            {
                // When no context data is passed and the part is not valid, a geometry solution
                // task runs first. It runs with IsUpdate2DPlane false, so the export below works
                // on solved geometry.
                if (string.IsNullOrEmpty(context.Data) && !cadPartPdmObject.IsValid)
                {
                    TcCADParam cadParam = new TcCADParam(new List<TcPDMObject>()) { IsUpdate2DPlane = false };
                    TcTaskTypeIdentification tid = new TcTaskTypeIdentification("Create_New_Geometry_Solution");
                    session.TaskFactory.CreateAndExecuteTask(tid, cadParam);
                }

                // The tracker stays off while datum planes and 2D curves are added to the part.
                // Command_Executed turns it back on for the same root part URI.
                repo.Deactivate(session.DataScope.RootPartUri);
                var foldedPart = ((TcSpaceClaimPart)cadPartPdmObject.CadPartGeometry.SpaceClaimCADPart).GetFoldedPart();
                TsReNotchSettings renotchSettings = cadPartPdmObject.GetNotchReplacementOptions();

                // HasValidGeometry is true only for a component that exists, is not deleted and
                // has at least one body.
                if (HasValidGeometry(cadPartPdmObject.Component))
                {
                    TsGeoServiceTransformations transformations;
                    var sheetmetalModel = CreateSheetMetalModel(foldedPart, ((DocObject)foldedPart).Document, renotchSettings, out transformations);

                    // A null model means the flat pattern export or the re-import failed. The
                    // failed export has already been logged in CreateSheetMetalModel.
                    if (sheetmetalModel == null)
                    {
                        return;
                    }

                    try
                    {
                        Line line = Line.Create(Point.Origin, Direction.DirZ);
                        // The constant is pi/180, so the orientation angle is converted from
                        // degrees to radians, for example 90 becomes about 1.5708. The rotation
                        // axis is world Z through the origin.
                        double angle = 0.017453292519943295 * transformations.OrientationAngle;
                        Matrix rotationMtx = Matrix.CreateRotation(line, angle);
                        Matrix translation = Matrix.CreateTranslation(Vector.Create(transformations.XTranslation, transformations.YTranslation, 0));
                        // The anchor face is looked up on an unfolded body built with bend lines.
                        // If none is found there, the lookup falls back to the folded part itself.
                        var anchorFace = RetrieveValidAnchorFace(new TcUnfoldBuilder(foldedPart, UNFOLD_OPTION.BendLine), foldedPart);

                        // Stays identity when there is no anchor face or the anchor face is not
                        // planar, so only the inverse export rotation and translation are applied.
                        Matrix referencePlaneMat = Matrix.Identity;

                        if (anchorFace != null)
                        {
                            Plane anchorFacePlane = GetFacePlane(anchorFace.Shape);
                            if (anchorFacePlane != null)
                            {
                                referencePlaneMat = Matrix.CreateMapping(anchorFacePlane.Frame);
                            }
                        }

                        // The combined matrix joins the anchor-face frame mapping with the
                        // inverses of the rotation and translation that SaveFlatPattern reported.
                        // It is used both to place the plane and to position the curves.
                        Create2DGeometry(referencePlaneMat * rotationMtx.Inverse * translation.Inverse, foldedPart, sheetmetalModel);

                        // Errors found on the folded part for these transformations go to a
                        // separate reporting task. They do not stop the command.
                        List<Ts2DImportErrorInfo> feedback = TcSpaceClaimUtils.GetExportErrors(foldedPart, transformations).ToList();

                        if (feedback.Any())
                        {
                            TcTaskTypeIdentification tid = new TcTaskTypeIdentification("Export_Error_Reporting_Task");
                            TcExportErrorParam exportErrorParam = new TcExportErrorParam(feedback);
                            session.TaskFactory.CreateAndExecuteTask(tid, exportErrorParam);
                        }

                        // This warning task runs after every successful geometry creation, with a
                        // bend index of 0 and no PDM objects.
                        TcTaskTypeIdentification tid2 = new TcTaskTypeIdentification("Update_Cutting_Geometry_Plane_Warning_Task");
                        TcCADParam cadParam = new TcCADParam(null, bendIndex: 0);
                        session.TaskFactory.CreateAndExecuteTask(tid2, cadParam);
                    }
                    catch (Exception)
                    {
                        TcMessageUtility.ReportStatus(23311135, Common.Infrastructure.Logging.TeMessageType.Error);
                    }
                }
                else if (!foldedPart.DatumPlanes.Where(dp => dp.Name.Equals(TcSpaceClaimUtils.Get2DExportPlaneName(), StringComparison.CurrentCultureIgnoreCase)).Any())
                {
                    var activeDatum = DatumPlane.Create(foldedPart, TcSpaceClaimUtils.Get2DExportPlaneName(), Plane.PlaneXY);
                    Window.ActiveWindow.ActiveContext.ActiveDatum = activeDatum.GetOccurrence(TcComponentRegistry.Instance.GetRegisteredComponent<TiActiveComponentHelper>().GetActiveComponent());
                }
            }

            base.OnExecute(command, context, buttonRect);
        }

        /// <summary>
        /// Subscribing to Executed here means the tracker reactivation runs for every execution of
        /// this command.
        /// </summary>
        protected override void OnInitialize(global::SpaceClaim.Api.V16.Command command)
        {
            command.Executed += Command_Executed;
            base.OnInitialize(command);
        }

        /// <summary>
        /// Starts disabled. It is enabled only if there is an active document, AutoMode is false,
        /// the root part has components, an active component is found among them, and that
        /// component is not an assembly.
        /// </summary>
        protected override void OnUpdate(global::SpaceClaim.Api.V16.Command command)
        {
            command.IsEnabled = false;
            TiDocument document = TcActiveDocumentHelper.GetActiveDocument();
            bool autoMode = TcComponentRegistry.Instance.GetRegisteredComponent<TiApplicationSettingsManager>().GetValue<bool>("AutoMode");

            if (document != null && !autoMode && document.RootPart.Components.ToList().Any())
            {
                TcComponent activeComponent = TcComponentRegistry.Instance.GetRegisteredComponent<TiActiveComponentHelper>().GetActiveComponent(document.RootPart.Components);
                if (activeComponent != null)
                {
                    command.IsEnabled = !TcSpaceClaimComponentUtils.IsAssembly(activeComponent);
                }
            }
        }

        /// <summary>
        /// Picks the first skin face of the unfolded body that has an "AnchorFace" text attribute,
        /// is planar and appears in the flat pattern's face map. Null-reference and
        /// invalid-operation errors during the search are swallowed and treated as no match.
        /// Otherwise TcSpaceClaimUtils.GetAnchorFace on the folded part is used, and the result can
        /// still be null.
        /// </summary>
        private static DesignFace RetrieveValidAnchorFace(TcUnfoldBuilder unfold, Part foldedPart)
        {
            DesignFace anchorFace = null;

            try
            {
                if (unfold != null && unfold.UnfoldedBody != null)
                {
                    foreach (DesignFace face in unfold.GetSkinFaces())
                    {
                        string _;
                        if (face.TryGetTextAttribute("AnchorFace", out _) &&
                            null != face.Shape.GetGeometry<Plane>() && unfold.FlatPattern.FaceMap.ContainsKey(face.Shape))
                        {
                            anchorFace = face;
                            break;
                        }
                    }
                }
            }
            catch (NullReferenceException)
            {
            }
            catch (InvalidOperationException)
            {
            }

            if (anchorFace == null && foldedPart != null)
            {
                anchorFace = TcSpaceClaimUtils.GetAnchorFace(foldedPart);
            }

            return anchorFace;
        }

        /// <summary>
        /// Reuses the first plane with the export name and deletes all of its child objects, so old
        /// curves don't pile up. A new plane is created only when none exists.
        /// </summary>
        private static void Create2DGeometry(Matrix effectiveTransform, Part foldedPart, TcSheetMetalModel sheetmetalModel)
        {
            IEnumerable<DatumPlane> existingDatumPlane = GetExistingDatumPlane(foldedPart);

            DatumPlane exportPlane = null;

            if (existingDatumPlane.Any())
            {
                exportPlane = existingDatumPlane.First();
                var childrens = exportPlane.GetChildren<DocObject>();

                if (childrens.Any())
                {
                    foreach (var child in childrens)
                    {
                        child.Delete();
                    }
                }

                foreach (DatumPlane datum in existingDatumPlane)
                {
                    // Each matching plane is moved by effectiveTransform combined with the inverse
                    // of its own current frame mapping. This cancels where an earlier export left
                    // it, so transforms from repeated exports do not add up.
                    var matrix = Matrix.CreateMapping(datum.Shape.Geometry.Frame).Inverse;
                    var effectiveTransformTemp = effectiveTransform * matrix;
                    datum.Transform(effectiveTransformTemp);
                }
            }

            if (exportPlane == null)
            {
                // A fresh plane is world XY moved by the same transform, which matches where the
                // reused planes are placed.
                Plane plane = Plane.PlaneXY.CreateTransformedCopy(effectiveTransform);
                exportPlane = DatumPlane.Create(foldedPart, TcSpaceClaimUtils.Get2DExportPlaneName(), plane);
            }

            TcModelerWrapper.Create2DGeometryOnGivenPlane(exportPlane, sheetmetalModel, effectiveTransform);
            // Making the export plane the active datum in the active component's occurrence sets
            // the active window's sketch context to the new 2D geometry.
            Window.ActiveWindow.ActiveContext.ActiveDatum = exportPlane.GetOccurrence(TcComponentRegistry.Instance.GetRegisteredComponent<TiActiveComponentHelper>().GetActiveComponent());
        }

        /// <summary>
        /// The out value is set to the default transformations first, so it is defined even when
        /// the export throws. The temp file name is fixed, so each run overwrites the previous
        /// file. On failure the error is logged and null is returned. Otherwise the model comes
        /// from GetSheetModel, which can also return null.
        /// </summary>
        private static TcSheetMetalModel CreateSheetMetalModel(Part foldedPart, IHasUnits document, TsReNotchSettings renotchSettings, out TsGeoServiceTransformations transformations)
        {
            transformations = TsGeoServiceTransformations.DefaultTransformations;
            var path = System.IO.Path.Combine(TcComponentRegistry.Instance.GetRegisteredComponent<TcTempFileFactoryProvider>().TempPathProvider.GetPath(), "2DExportTemp.geo");

            try
            {
                var applicationSettings = TcComponentRegistry.Instance.GetRegisteredComponent<TiApplicationSettingsManager>();
                // Thickness comes from GetPartThickness and can be 0 if neither the committed
                // material nor the active component template gives a value.
                transformations = TcExport.SaveFlatPattern(foldedPart, path, document.Units.ActiveUnitsSystem, isSalvageMode: false, thickness: GetPartThickness(), applicationSettings: applicationSettings, replacementOptions: renotchSettings);
            }
            catch (Exception)
            {
                TcMessageUtility.LogMessageInEnglish(23395098, Common.Infrastructure.Logging.TeLoggingLevel.Error);
                return null;
            }

            return GetSheetModel(path);
        }

        /// <summary>
        /// Returns null for a non-planar face. For a reversed face the DirY axis is negated while
        /// origin and DirX are kept, which flips the plane normal to match the face's outward side.
        /// </summary>
        private static Plane GetFacePlane(Face face)
        {
            Plane anchorFacePlane = face.GetGeometry<Plane>();

            if (face.IsReversed && anchorFacePlane != null)
            {
                anchorFacePlane = Plane.Create(Frame.Create(anchorFacePlane.Frame.Origin, anchorFacePlane.Frame.DirX, -anchorFacePlane.Frame.DirY));
            }

            return anchorFacePlane;
        }

        /// <summary>
        /// Returns null if the temp file is missing or the import throws. After a successful import
        /// the file is deleted and the model's length unit is set to millimeters.
        /// </summary>
        private static TcSheetMetalModel GetSheetModel(string tempGeoPath)
        {
            TcSheetMetalModel tcSheetMetalModel = null;

            try
            {
                if (System.IO.File.Exists(tempGeoPath))
                {
                    TcImportOptions tcImportOptions = TcImport.CreateImportOptions(new TcImportInput(tempGeoPath));
                    tcImportOptions.InteractiveMode = true;
                    tcImportOptions.GeoThickenUpOption = TeGeoThickenUpOptions.None;
                    tcImportOptions.IsAutomaticBendNotches = false;
                    tcImportOptions.SmoothingMode = TeSmoothingMode.AllSplines;
                    tcImportOptions.AngleInterpretation = TeAngleInterpretation.Magnitude;
                    TcImport tcImport = TcImport.Create(new TcImportInput(tempGeoPath), tcImportOptions);
                    tcSheetMetalModel = tcImport.SheetMetalModel;
                    tcSheetMetalModel.LengthUnit = TeLengthUnit.Millimeter;
                    System.IO.File.Delete(tempGeoPath);
                }
            }
            catch (Exception)
            {
                tcSheetMetalModel = null;
            }

            return tcSheetMetalModel;
        }

        /// <summary>
        /// Deletes every datum plane whose name matches the export plane name, ignoring case.
        /// </summary>
        private static void DeletePreviousDatumPlane(Part foldedPart)
        {
            foreach (var datum in foldedPart.DatumPlanes.Where(dp => dp.Name.Equals(TcSpaceClaimUtils.Get2DExportPlaneName(), StringComparison.CurrentCultureIgnoreCase)))
            {
                datum.Delete();
            }
        }

        private static IEnumerable<DatumPlane> GetExistingDatumPlane(Part foldedPart)
        {
            // ToList fixes the result, so Any, First and the foreach in Create2DGeometry all see
            // the same planes.
            var exportDatumPlanes = foldedPart.DatumPlanes.Where(dp => dp.Name.Equals(TcSpaceClaimUtils.Get2DExportPlaneName(), StringComparison.CurrentCultureIgnoreCase)).ToList();
            return exportDatumPlanes;
        }

        /// <summary>
        /// Prefers the thickness committed for the current data scope. If there is no session or
        /// that value equals 0 within TcAccuracy tolerance, it uses the active component template's
        /// sheet-metal thickness. It returns 0 when neither is available.
        /// </summary>
        private static double GetPartThickness()
        {
            double thickness = 0;
            var sessionMgr = TcComponentRegistry.Instance.GetRegisteredComponent<TiDataSessionManager>();

            if (sessionMgr.CurrentDataSession != null)
            {
                var dataScope = sessionMgr.CurrentDataSession.DataScope;
                thickness = TcComponentRegistry.Instance.GetRegisteredComponent<TiCommitedMaterialInfoProvider>().GetAssignedThickenss(dataScope);
            }

            if (TcAccuracy.EqualLengths(thickness, 0))
            {
                var activeComponent = TcComponentRegistry.Instance.GetRegisteredComponent<TiActiveComponentHelper>().GetActiveComponent();

                if (activeComponent != null)
                {
                    thickness = activeComponent.Template.SheetMetal.Thickness;
                }
            }

            return thickness;
        }

        private void Command_Executed(object sender, EventArgs e)
        {
            var session = TcComponentRegistry.Instance.GetRegisteredComponent<TiDataSessionManager>().CurrentDataSession;
            TcComponentRegistry.Instance.GetRegisteredComponent<TcCadPartTrackerRepo>().Activate(session.DataScope.RootPartUri);
        }

        /// <summary>
        /// A null or deleted component counts as having no geometry.
        /// </summary>
        private bool HasValidGeometry(TcComponent c)
        {
            bool hasValidGeo = false;

            if (c != null && !c.IsDeleted)
            {
                hasValidGeo = c.Bodies.Any();
            }

            return hasValidGeo;
        }
    }
}
