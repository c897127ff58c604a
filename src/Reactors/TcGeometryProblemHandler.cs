/*
 * Turns a CAD part's geometry failure state into a problem record on the PDM accessor, and clears
 * the geometry problems the part can carry. HandleProblem stores the error subtype in SubType,
 * then calls CreateProblemForUnSupportedPartGeometry. That method maps the part state to a problem
 * identifier, builds the problem with parameters specific to that state, and registers it.
 * Problems for unsupported contours or files also get ignore and unignore handlers, which write or
 * remove a text attribute named after the subtype on the part's import datum plane. SubType is
 * shared state: it must be set before a problem is created, because both the parameter object and
 * the display text read it.
 */
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Extensibility;
using Valdano.DradaRio.AppFW.BaseFramework.Command;
using Valdano.DradaRio.AppFW.BaseFramework.TechInterfaces;
using Valdano.DradaRio.AppFW.BaseFramework.Units;
using Valdano.DradaRio.AppFW.MVVM.ViewModel;
using Valdano.DradaRio.AppFW.UserTaskFramework;
using Valdano.DradaRio.BoostDesign.CADPartBuilder;
using Valdano.DradaRio.BoostDesign.Resources;
using Valdano.DradaRio.BoostDesign.Tasks;
using Valdano.DradaRio.CADInfrastructure;
using Valdano.DradaRio.CoreComponents.Interface.DataScope;
using Valdano.DradaRio.CoreComponents.Interface.PDMManager;
using Valdano.DradaRio.CoreComponents.Interface.TaskFramework;
using Valdano.DradaRio.CoreComponents.ReactorFramework.Reactors;
using Valdano.DradaRio.CoreComponents.TaskFramework;
using Valdano.DradaRio.ProcessDataModel;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.SystemFW.Helper;
using Valdano.DradaRio.SystemFW.Units;
using Valdano.DradaRio.TaskFramework;
using Valdano.DradaRio.ValdanoTechInfraInterface;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DataScopeInterface = Valdano.DradaRio.CoreComponents.Interface.DataScope;
using System.Threading.Tasks;

namespace Valdano.DradaRio.BoostDesign.Reactors
{
    /// <summary>
    /// Acts as the geometry problem strategy for one CAD part; the part, data scope and PDM
    /// accessor all come from the base class.
    /// </summary>
    public class TcGeometryProblemHandler : TcCADProblemHandlerBase, TiProblemStrategy
    {
        #region C o n s t r u c t o r / D e s t r u c t o r

        /// <summary>
        /// Only forwards its arguments to the base class, which exposes them as CADPart, DataScope
        /// and PDMAccessor.
        /// </summary>
        public TcGeometryProblemHandler(TcCADPart cadPart, DataScopeInterface.TiDataScope dataScope, TcPDMAccessor pdmAccessor) : base(cadPart, dataScope, pdmAccessor)
        {
        }

        #endregion

        #region P u b l i c  /  P r o t e c t e d  -  M e t h o d s

        /// <summary>
        /// Returns true when the state maps to no problem identifier, or is UnsupportedFile or
        /// PartAwayFromGlobalOrigin. Returns false for every other mapped state.
        /// </summary>
        public bool HandleProblem(TeCADPartState cadPartState, object param, TeCADErrorSubTypeInfo subTypeInfo = TeCADErrorSubTypeInfo.None)
        {
            // Has to be set before the call, because the parameter object and the display text
            // built in CreateProblemForUnSupportedPartGeometry both read SubType.
            this.SubType = subTypeInfo;
            return CreateProblemForUnSupportedPartGeometry(cadPartState);
        }

        #endregion

        #region I n t e r n a l  -  M e t h o d s

        /// <summary>
        /// Removes, for this part, one problem for each identifier in the list. The list holds
        /// every identifier that GetTaskTypeIdentification can return, so any new mapping there
        /// needs a matching entry here, or its problems will stay behind.
        /// </summary>
        internal void RemoveGeometryProblems()
        {
            // Wraps CADPart with an empty object list and normal node state. Unlike the creation
            // path, it passes no subtype.
            TcCADTiSerializableParam<TcCADPart> cadParams = new TcCADTiSerializableParam<TcCADPart>(new List<TcPDMObject>(), TeNodeState.NodeNormal)
            {
                PDMTiSerializableValue = CADPart,
            };

            // remove existing geo problems
            List<TcTaskTypeIdentification> geometryErrors = new List<TcTaskTypeIdentification>();
            geometryErrors.AddRange(new List<TcTaskTypeIdentification>()
            {
                TcCadProblemIdentifiers.GeoImportFailed,
                TcCadProblemIdentifiers.ImportFailed,
                TcCadProblemIdentifiers.BendAngleNotSupportedProblem,
                TcCadProblemIdentifiers.BendWithoutAdjacentFlangeProblem,
                TcCadProblemIdentifiers.AdjacentFlangeNotPlanerProblem,
                TcCadProblemIdentifiers.BumpingWithCutoutProblem,
                TcCadProblemIdentifiers.UnsupportedSheetGeometryProblem,
                TcCadProblemIdentifiers.BendFaceEdgesNonLinearProblem,
                TcCadProblemIdentifiers.InappropriateFeatureProblem,
                TcCadProblemIdentifiers.AsymmetricJoggleBends,
                TcCadProblemIdentifiers.GeometryThicknessMismatchProblem,
                TcCadProblemIdentifiers.PartContainsFormWithOpenProfile,
                TcCadProblemIdentifiers.PartAwayFromGlobalOrigin,
            });
            // Builds one TcProblem for each identifier, all sharing the same parameter object, and
            // asks the accessor to remove each in turn.
            foreach (TcProblem problem in geometryErrors.Select(problemType => new TcProblem(problemType, cadParams)))
            {
                this.PDMAccessor.RemoveProblemFor(CADPart, problem);
            }
        }

        /// <summary>
        /// Registers at most one problem per call. The branch taken decides whether the problem
        /// carries display strings, an object list that names the part, or only the basic part
        /// parameters.
        /// </summary>
        internal bool CreateProblemForUnSupportedPartGeometry(TeCADPartState geometryExceptionType)
        {
            TcCADTiSerializableParam<TcCADPart> cadParams = new TcCADTiSerializableParam<TcCADPart>(new List<TcPDMObject>(), TeNodeState.NodeNormal, SubType)
            {
                PDMTiSerializableValue = CADPart,
            };

            // Null for states with no mapping, such as TcGeometryProblemFound. In that case
            // nothing is added and the method returns true.
            TcTaskTypeIdentification problemType = GetTaskTypeIdentification(geometryExceptionType);

            if (problemType != null)
            {
                TcProblem problem;

                if (geometryExceptionType == TeCADPartState.NotSupportedBendingAngle)
                {
                    // The display value is an angle of Math.PI converted to the user's angle unit.
                    // It is formatted with the invariant culture, so the decimal separator does
                    // not change with the machine locale.
                    var displayParams = new List<string> { new TcAngle(Math.PI).ConvertToUserUnit().ToString(CultureInfo.InvariantCulture) };
                    problem = new TcProblem(problemType, displayParams, cadParams);
                }
                else if (geometryExceptionType == TeCADPartState.PartContainsFormWithOpenProfile)
                {
                    // Unlike cadParams, the object list here contains CADPart itself. No display
                    // strings are passed.
                    TcCADTiSerializableParam<TcCADPart> additionalParams = new TcCADTiSerializableParam<TcCADPart>(new List<TcPDMObject>() { CADPart }, TeNodeState.NodeNormal, SubType)
                    {
                        PDMTiSerializableValue = CADPart,
                    };
                    problem = new TcProblem(problemType, additionalParams);
                }
                else if (geometryExceptionType == TeCADPartState.UnsupportedContour || geometryExceptionType == TeCADPartState.UnsupportedFile)
                {
                    // The text comes from SubType. A subtype that GetDisplayParams does not list
                    // gives a single empty string.
                    var displayParams = this.GetDisplayParams(SubType).ToList();
                    problem = new TcProblem(problemType, displayParams, cadParams);
                    // Only these two states get the ignore and unignore handlers, so only their
                    // problems drive the datum plane attribute and the rebuild in
                    // OnProblemUnIgnored.
                    problem.ProblemIgnored += this.OnProblemIgnored;
                    problem.ProblemUnIgnored += this.OnProblemUnIgnored;
                }

                // PDMLevelIOConvertedFileContainEmptyList
                else if (geometryExceptionType == TeCADPartState.PDMLevelIOConvertedFileContainEmptyList)
                {
                    // Uses the same ": " prefix style as GetDisplayParams, but with fixed resource
                    // text about unsupported file content.
                    var displayParams = new List<string> { string.Format(": {0}", CADReactorsRes.UNSUPPORTED_FILE_CONTENT) };
                    problem = new TcProblem(problemType, displayParams, cadParams);
                }
                else if (geometryExceptionType == TeCADPartState.AsymmetricJoggleBendsNotAllowed)
                {
                    // Built the same way as the open profile case, with CADPart in the object list
                    // and no display strings.
                    TcCADTiSerializableParam<TcCADPart> additionalParams = new TcCADTiSerializableParam<TcCADPart>(new List<TcPDMObject>() { CADPart }, TeNodeState.NodeNormal, SubType)
                    {
                        PDMTiSerializableValue = CADPart,
                    };
                    problem = new TcProblem(problemType, additionalParams);
                }
                else
                {
                    // All remaining mapped states carry only the basic part parameters.
                    problem = new TcProblem(problemType, cadParams);
                }

                // Runs for every mapped state, whichever branch built the problem.
                this.PDMAccessor.AddProblemFor(CADPart, problem);

                // For example, UnsupportedContour adds a problem and returns false, while
                // UnsupportedFile adds the same kind of problem and returns true.
                if (geometryExceptionType == TeCADPartState.UnsupportedFile ||
                    geometryExceptionType == TeCADPartState.PartAwayFromGlobalOrigin)
                {
                    return true;
                }

                return false;
            }

            // Reached only when no identifier was found, so the caller sees true although no
            // problem was added.
            return true;
        }

        /// <summary>
        /// Maps a part state to its problem identifier. UnsupportedContour and UnsupportedFile both
        /// map to GeoImportFailed, so only the display text built from SubType tells them apart.
        /// </summary>
        private static TcTaskTypeIdentification GetTaskTypeIdentification(TeCADPartState geometryExceptionType)
        {
            TcTaskTypeIdentification problemType = null;
            switch (geometryExceptionType)
            {
                case TeCADPartState.UnsupportedContour:
                case TeCADPartState.UnsupportedFile:
                    problemType = TcCadProblemIdentifiers.GeoImportFailed;
                    break;
                case TeCADPartState.PDMLevelIOConvertedFileContainEmptyList:
                    problemType = TcCadProblemIdentifiers.ImportFailed;
                    break;
                case TeCADPartState.NotSupportedBendingAngle:
                    problemType = TcCadProblemIdentifiers.BendAngleNotSupportedProblem;
                    break;
                case TeCADPartState.CADFeatureWithoutFlange:
                    problemType = TcCadProblemIdentifiers.InappropriateFeatureProblem;
                    break;
                case TeCADPartState.CADBendElementWithNoneFlangeElement:
                    problemType = TcCadProblemIdentifiers.BendWithoutAdjacentFlangeProblem;
                    break;
                case TeCADPartState.CADBendElementWithNoPlanarFlangeElement:
                    problemType = TcCadProblemIdentifiers.AdjacentFlangeNotPlanerProblem;
                    break;
                case TeCADPartState.CADBendElementSandwichedWithCutoutElements:
                    problemType = TcCadProblemIdentifiers.BumpingWithCutoutProblem;
                    break;
                case TeCADPartState.CADBendFacesWithoutLinearCurveTypes:
                    problemType = TcCadProblemIdentifiers.BendFaceEdgesNonLinearProblem;
                    break;
                case TeCADPartState.UnsupportedArcTypeFound:
                    problemType = TcCadProblemIdentifiers.UnsupportedSheetGeometryProblem;
                    break;
                case TeCADPartState.CADElementsWithDifferentThicknessFound:
                    problemType = TcCadProblemIdentifiers.GeometryThicknessMismatchProblem;
                    break;
                case TeCADPartState.AsymmetricJoggleBendsNotAllowed:
                    problemType = TcCadProblemIdentifiers.AsymmetricJoggleBends;
                    break;
                case TeCADPartState.PartContainsFormWithOpenProfile:
                    problemType = TcCadProblemIdentifiers.PartContainsFormWithOpenProfile;
                    break;
                case TeCADPartState.PartAwayFromGlobalOrigin:
                    problemType = TcCadProblemIdentifiers.PartAwayFromGlobalOrigin;
                    break;
                // TcGeometryProblemFound and any unlisted state leave the result null, and callers
                // treat that as "no problem to create".
                case TeCADPartState.TcGeometryProblemFound:
                    break;
                default:
                    break;
            }
            return problemType;
        }

        /// <summary>
        /// Records the ignore on the model so it can be found again by subtype. It works only when
        /// the sender is a TcProblem and the part has an import datum plane.
        /// </summary>
        private void OnProblemIgnored(object sender, EventArgs e)
        {
            var problem = sender as TcProblem;

            if (problem == null)
            {
                return;
            }

            // With no datum plane, the ignore is not recorded anywhere in the geometry.
            DatumPlane datumPlane = Tc2DImportGeometryProblemHelper.GetImportDatumPlane(CADPart);

            if (datumPlane != null)
            {
                // The attribute write runs as a named kernel command task. Its name is the
                // subtype's enum name, for example "OpenContourFound", and its value is
                // "IsIgnored". If AdditionalParams is not a part parameter, nothing is written.
                TcKernel.Execute(
                    "IgnoredProblemAttribute",
                    new TdCommandTask(
                        () =>
                        {
                            var cadParameter = problem.AdditionalParams as TcCADTiSerializableParam<TcCADPart>;
                            if (cadParameter != null)
                            {
                                datumPlane.SetTextAttribute(cadParameter.TaskSubTypeInfo.ToString(), "IsIgnored");
                            }
                        }));
            }
        }

        /// <summary>
        /// Reverses OnProblemIgnored, but only once no problem on the part's node is still ignored.
        /// It then also marks the part invalid and queues a geometry rebuild task.
        /// </summary>
        private void OnProblemUnIgnored(object sender, EventArgs e)
        {
            var problem = sender as TcProblem;

            if (problem == null)
            {
                return;
            }

            // remove ignoreattribute in current partructure
            DatumPlane datumPlane = Tc2DImportGeometryProblemHelper.GetImportDatumPlane(CADPart);

            // Filled in by GetPDMObject through the ref argument. It is later read for the node's
            // problem list.
            TsNodeInfo globalNode = default(TsNodeInfo);

            try
            {
                // Acquires the node, which the finally block releases even when the node turns out
                // to be deleted.
                TcCADPart cadPart = PDMAccessor.GetPDMObject<TcCADPart>(true, ref globalNode);

                // True if any problem on this node is still marked ignored. In that case the
                // attribute and the part's validity are left untouched.
                bool isAnotherProblemOnIgnoreOnCurrentPart = globalNode.Problems.Where(p => p.IsIgnored).Any();

                // if no more ignored problem set isValid = false to build a new structure 
                if (datumPlane != null && !isAnotherProblemOnIgnoreOnCurrentPart)
                {
                    TcKernel.Execute(
                        "IgnoredProblemAttribute",
                        new TdCommandTask(
                            () =>
                            {
                                var cadParameter = problem.AdditionalParams as TcCADTiSerializableParam<TcCADPart>;
                                // Removes the attribute that OnProblemIgnored wrote under the same
                                // subtype name.
                                datumPlane.RemoveTextAttribute(cadParameter.TaskSubTypeInfo.ToString());

                                var crateNewGeometrySolutionTask = new TcTaskTypeIdentification("Create_New_Geometry_Solution");
                                // Marks the part invalid before queuing the
                                // Create_New_Geometry_Solution task on the root part's data
                                // session. With no session, the part stays invalid and no task is
                                // queued.
                                cadPart.IsValid = false;
                                var dataSession = TcComponentRegistry.Instance.GetRegisteredComponent<TiDataSessionManager>().GetDataSession(DataScope.RootPartUri);
                                if (dataSession != null)
                                {
                                    dataSession.TaskFactory.CreateAndQueueTask(
                                        crateNewGeometrySolutionTask,
                                        null,
                                        false);
                                }
                            }));
                }
            }
            catch (TcDeletedNodeAccessException x)
            {
                // A deleted node is only reported as a status message, and the handler then
                // returns normally.
                TcMessageUtility.ReportStatus(x);
            }
            finally
            {
                // Pairs with GetPDMObject above and runs on every path out of the try block.
                PDMAccessor.ReleaseNode<TcCADPart>();
            }
        }

        /// <summary>
        /// Always returns a list with exactly one string: ": " followed by the subtype's resource
        /// text. A subtype not listed, including None, gives string.Empty.
        /// </summary>
        private IEnumerable<string> GetDisplayParams(TeCADErrorSubTypeInfo subTypeInfo)
        {
            string displayParams = string.Empty;
            switch (subTypeInfo)
            {
                case TeCADErrorSubTypeInfo.SheetMetalBodySplit:
                    displayParams = ": " + CADTasks.SHEETMETAL_BODY_SPLIT_TASK_DISPLAY_PARAM;
                    break;
                case TeCADErrorSubTypeInfo.ZeroThickness:
                    displayParams = ": " + CADTasks.ZERO_THICKNESS_DEFINED_TASK_DISPLAY_PARAM;
                    break;
                case TeCADErrorSubTypeInfo.NegativeThickness:
                    displayParams = ": " + CADTasks.NEGATIVE_THICKNESS_TASK_DISPLAY_PARAM;
                    break;
                case TeCADErrorSubTypeInfo.NoOuterContour:
                    displayParams = ": " + CADTasks.NO_OUTER_CONTOUR_DISPLAY_PARAM;
                    break;
                case TeCADErrorSubTypeInfo.MultipleOuterContours:
                    displayParams = ": " + CADTasks.MULTIPLE_OUTER_CONTOURS_TASK_DISPLAY_PARAM;
                    break;
                case TeCADErrorSubTypeInfo.CircleContourMultipleElements:
                    displayParams = ": " + CADTasks.CIRCLE_CONTOUR_MULTIPLE_ELEMENTS_PARAM;
                    break;
                case TeCADErrorSubTypeInfo.OpenContourFound:
                    displayParams = ": " + CADTasks.OPEN_CONTOUR_TASK_DISPLAY_PARAM;
                    break;
                case TeCADErrorSubTypeInfo.GapsInBearingFaceContour:
                    displayParams = ": " + CADTasks.GAPS_IN_CONTOUR_TASK_DISPLAY_PARAM;
                    break;
                case TeCADErrorSubTypeInfo.NegativeBendAllowance:
                    displayParams = ": " + CADTasks.NEGATIVE_BEND_ALLOWANCE_TASK_DISPLAY_PARAM;
                    break;
                case TeCADErrorSubTypeInfo.BendLengthLesserThanLinearResolution:
                    displayParams = ": " + CADTasks.BEND_LENGTH_LESS_THAN_LINEAR_RESOLUTION_DISPLAY_PARAM;
                    break;
                case TeCADErrorSubTypeInfo.BendRadiusLesserThanLinearResolution:
                    displayParams = ": " + CADTasks.BEND_RADIUS_LESS_THAN_LINEAR_RESOLUTION_DISPLAY_PARAM;
                    break;
                case TeCADErrorSubTypeInfo.BendCreationFailed:
                    displayParams = ": " + CADTasks.BEND_CREATION_FAILED_DISPLAY_PARAM;
                    break;
                case TeCADErrorSubTypeInfo.UnsupportedElementType:
                    displayParams = ": " + CADTasks.UNSUPPORTED_ELEMENT_TYPE_DISPLAY_PARAM;
                    break;
                case TeCADErrorSubTypeInfo.MismatchInBendCreation:
                    displayParams = ": " + CADTasks.MISMATCH_BEND_CREATION;
                    break;
            }
            return new List<string>() { displayParams };
        }

        /// <summary>
        /// Set by HandleProblem and read during problem creation. It keeps the subtype passed on
        /// the last HandleProblem call until the next one.
        /// </summary>
        private TeCADErrorSubTypeInfo SubType { get; set; }
        #endregion
    }
}
