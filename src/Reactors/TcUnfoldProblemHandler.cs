/*
 * Turns the unfold state of a sheet-metal CAD part into problem entries stored through the PDM
 * accessor, and reports whether the part still has usable geometry. HandleProblem hands the state
 * to SetUnfoldProblems. That method first removes the earlier unfold problems, then chooses
 * between a modeling-error path and a general path. The modeling-error path checks bend lengths
 * and adds warnings. The general path adds one problem for each detected fault, or a generic one
 * if it finds none. The helpers share the part and accessor held by the base class and write
 * problems in the order the checks run.
 */
using System.Collections.Generic;
using System.Linq;
using Valdano.DradaRio.AppFW.BaseFramework.TechInterfaces;
using Valdano.DradaRio.AppFW.BaseFramework.Units;
using Valdano.DradaRio.BoostDesign.Tasks;
using Valdano.DradaRio.CADInfrastructure;
using Valdano.DradaRio.CoreComponents.Interface.DataScope;
using Valdano.DradaRio.CoreComponents.Interface.TaskFramework;
using Valdano.DradaRio.CoreComponents.ReactorFramework.Reactors;
using Valdano.DradaRio.CoreComponents.TaskFramework;
using Valdano.DradaRio.ProcessDataModel;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.ValdanoTechInfraInterface;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;

namespace Valdano.DradaRio.BoostDesign.Reactors
{
    /// <summary>
    /// Handles the CAD part unfold related states.
    /// </summary>
    public class TcUnfoldProblemHandler : TcCADProblemHandlerBase, TiProblemStrategy
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public TcUnfoldProblemHandler(TcCADPart cadPart, TiDataScope dataScope, TcPDMAccessor pdmAccessor)
            : base(cadPart, dataScope, pdmAccessor)
        { }

        /// <summary>
        /// Handles the problems by setting the specified tasks.
        /// </summary>
        /// <param name="unfoldErrorType">unfold error type.</param>
        /// <param name="param">parameter to be passed to create problem</param>
        /// <param name="subTypeInfo"> Ti sub problem type </param>
        /// <returns>If the component has working geometry.</returns>
        public bool HandleProblem(TeCADPartState unfoldErrorType, object param, TeCADErrorSubTypeInfo subTypeInfo = TeCADErrorSubTypeInfo.None)
        {
            // Only the state is passed on, so the result is exactly the working-geometry flag from
            // SetUnfoldProblems.
            return SetUnfoldProblems(unfoldErrorType);
        }

        /// <summary>
        /// Returns true only for surface-only parts or for the modeling-error cases that reach a
        /// warning; every other path returns false.
        /// </summary>
        private bool SetUnfoldProblems(TeCADPartState unfoldErrorType)
        {
            var workingGeomPresent = false;

            // Clearing comes first so each call replaces the problems from the last evaluation
            // instead of piling on duplicates, including on the early surface-only return.
            ClearUnfoldTasks();
            // A part made only of surfaces has nothing to unfold, so it is treated as having
            // working geometry and gets no new problems.
            if (CADPart.HasOnlySurfaces())
            {
                return true;
            }

            // Both states enter this branch, but only ModelingError runs checks inside it, so
            // ErrorDuringUpdation adds nothing and returns false.
            if (unfoldErrorType == TeCADPartState.ModelingError || unfoldErrorType == TeCADPartState.ErrorDuringUpdation)
            {
                if (unfoldErrorType == TeCADPartState.ModelingError)
                {
                    // When bend lengths are corrupted, the corner and edge warnings are skipped
                    // and geometry is not marked as working from here.
                    if (!AreBendsCorrupted(unfoldErrorType))
                    {
                        if (CADPart.HasOverlappingCorners())
                        {
                            AddUnfoldProblem(TeCADPartState.CornerOverlap, TcCadProblemIdentifiers.FoldUnfoldWarning);
                        }

                        if (CADPart.HasFusedEdges())
                        {
                            AddUnfoldProblem(TeCADPartState.FlangeFlangeTouch, TcCadProblemIdentifiers.FoldUnfoldWarning);
                        }

                        // Overlapping corners and fused edges are only warnings, so the part
                        // counts as having working geometry even when both are found.
                        workingGeomPresent = true;
                    }

                    if (CADPart.HasUnrecognizedEngravingForms())
                    {
                        // Unlike AddUnfoldProblem, this problem carries no display strings, only
                        // the part and the engraving state.
                        var engravingParam = new TcCADParam(new List<TcPDMObject> { CADPart }, TeCADPartState.UnrecognizedEngravingForms);

                        var engravingProblem = new TcProblem(
                            TcCadProblemIdentifiers.PartNotCompletlyUnfoldWarning,
                            engravingParam);

                        PDMAccessor.AddProblemFor(CADPart, engravingProblem);
                        // The engraving check runs whether or not bends were corrupted, so it
                        // alone can set the flag to true after a bend-length failure.
                        workingGeomPresent = true;
                    }
                }
            }
            else
            {
                // Tracks whether any specific cause was recorded; if none was, a generic unfold
                // error is added at the end.
                var hasUnfoldProblems = false;

                if (CADPart.HasOverlaps())
                {
                    hasUnfoldProblems = true;
                    AddUnfoldProblem(TeCADPartState.OverlappingFlanges, TcCadProblemIdentifiers.FoldUnfoldProblem);
                }

                if (CADPart.HasUnknownBends() || CADPart.HasUnrecognizedForms())
                {
                    hasUnfoldProblems = true;
                    // Unknown bends and unrecognized forms share one not-completely-unfolded
                    // problem whose parameter has no state, so both conditions together still add
                    // only one entry.
                    var notUnfoldedParam = new TcCADParam(new List<TcPDMObject> { CADPart });

                    var notUnfoldedProblem = new TcProblem(
                        TcCadProblemIdentifiers.PartNotCompletlyUnfoldProblem,
                        notUnfoldedParam);

                    PDMAccessor.AddProblemFor(CADPart, notUnfoldedProblem);
                }

                if (CADPart.HasFailedBends())
                {
                    hasUnfoldProblems = true;
                    AddUnfoldProblem(TeCADPartState.FoldFlatState, TcCadProblemIdentifiers.FoldUnfoldProblem);
                }

                if (CADPart.HasIncompatibleBends())
                {
                    hasUnfoldProblems = true;
                    AddUnfoldProblem(TeCADPartState.IncompatibleBends, TcCadProblemIdentifiers.FoldUnfoldProblem);
                }

                if (CADPart.HasMissingFlange())
                {
                    hasUnfoldProblems = true;
                    AddUnfoldProblem(TeCADPartState.MissingFlange, TcCadProblemIdentifiers.FoldUnfoldProblem);
                }

                if (CADPart.HasBendsWithNegativeAllowance())
                {
                    hasUnfoldProblems = true;
                    AddUnfoldProblem(TeCADPartState.BendAllowanceProb, TcCadProblemIdentifiers.FoldUnfoldProblem);
                }

                if (CADPart.HasConnectivityProblem())
                {
                    hasUnfoldProblems = true;
                    AddUnfoldProblem(TeCADPartState.ConnectivityProblem, TcCadProblemIdentifiers.FoldUnfoldProblem);
                }

                // This fallback makes sure every failing state outside the modeling-error branch
                // leaves at least one FoldUnfoldProblem on the part.
                if (!hasUnfoldProblems)
                {
                    AddUnfoldProblem(TeCADPartState.UnfoldError, TcCadProblemIdentifiers.FoldUnfoldProblem);
                }
            }

            return workingGeomPresent;
        }

        /// <summary>
        /// Adds a problem for each bend of the part whose length cannot be accessed.
        /// </summary>
        /// <param name="unfoldErrorType">unfold error type.</param>
        /// <returns>whether bends are corrupted or the update failed.</returns>
        private bool AreBendsCorrupted(TeCADPartState unfoldErrorType)
        {
            // Despite its name, this local becomes true when bends are corrupted or the update
            // failed, and the caller reads true as a reason to skip its warnings.
            var workingGeomPresent = false;
            var hasCurruptedBends = false;
            // Every bend has its length recomputed and written back, so the loop also refreshes
            // the Length of each bend as a side effect.
            foreach (var bend in CADPart.Bends)
            {
                var bendIndex = CADPart.GetCADBendFeatureIndex(bend);
                // This index is shown to the user in the problem text, while the feature index
                // goes into the serializable parameter.
                var bendId = Utilities.TcBendToolAssignmentTableHelper.GetBendIndex(CADPart, bend);
                var cadTiSerializableParam = new List<TcCADFeature> { bend };
                var serializable = new TcCADTiSerializableParam<TcCADPart>(new List<TcPDMObject>(), bendIndex, cadTiSerializableParam) { PDMTiSerializableValue = CADPart };
                var bendLength = CADPart.GetBendLenth(bend.SheetMetalBend.SheetMetalBend);
                bend.Length = new TcLength(bendLength);
                // A length equal to zero within the accuracy tolerance counts as unreadable. For
                // example, lengths 12.5, 0 and 30 give one problem, for the second bend only.
                if (TcAccuracy.EqualLengths(bend.Length.Value, 0d))
                {
                    hasCurruptedBends = true;

                    var problem = new TcProblem(
                        TcCadProblemIdentifiers.BendLengthAccessProblem,
                        new List<string> { bendId.ToString(System.Globalization.CultureInfo.CurrentCulture) },
                        serializable);

                    PDMAccessor.AddProblemFor(CADPart, problem);
                }
            }

            // Bending-program alternatives depend on valid bends, so their problems are cleared
            // whenever this method reports a failure.
            if (hasCurruptedBends || unfoldErrorType == TeCADPartState.ErrorDuringUpdation)
            {
                workingGeomPresent = true;
                ClearBendingProgramTasks();
            }

            return workingGeomPresent;
        }

        private void AddUnfoldProblem(TeCADPartState unfoldErrorState, TcTaskTypeIdentification taskidentification)
        {
            // GetDisplayParams always returns exactly one string, so each problem carries one
            // display parameter.
            var problemString = GetDisplayParams(unfoldErrorState).ToList();

            // The state is stored in the parameter next to the part, so problems that share an
            // identifier can still be told apart by their cause.
            var cadTiSerializableParam = new TcCADParam(new List<TcPDMObject> { CADPart }, unfoldErrorState);

            var problem = new TcProblem(
                taskidentification,
                problemString,
                cadTiSerializableParam);

            PDMAccessor.AddProblemFor(CADPart, problem);
        }

        /// <summary>
        /// These identifiers cover every category SetUnfoldProblems and AreBendsCorrupted can add,
        /// so nothing from an earlier run survives a new evaluation.
        /// </summary>
        private void ClearUnfoldTasks()
        {
            PDMAccessor.ClearAllProblemsFor(CADPart, TcCadProblemIdentifiers.UnfoldNotCreatedProblem);
            PDMAccessor.ClearAllProblemsFor(CADPart, TcCadProblemIdentifiers.FoldUnfoldProblem);
            PDMAccessor.ClearAllProblemsFor(CADPart, TcCadProblemIdentifiers.BendLengthAccessProblem);
            PDMAccessor.ClearAllProblemsFor(CADPart, TcCadProblemIdentifiers.FoldUnfoldWarning);
            PDMAccessor.ClearAllProblemsFor(CADPart, TcCadProblemIdentifiers.PartNotCompletlyUnfoldProblem);
            PDMAccessor.ClearAllProblemsFor(CADPart, TcCadProblemIdentifiers.PartNotCompletlyUnfoldWarning);
        }

        private void ClearBendingProgramTasks()
        {
            // This runs only from AreBendsCorrupted, so bending-program problems stay in place
            // when the bends are readable and the state is not ErrorDuringUpdation.
            PDMAccessor.ClearAllProblemsFor(CADPart, TcCadProblemIdentifiers.GenerateAlternativesProblem);
        }

        private void ClearTasks()
        {
            ClearUnfoldTasks();
            ClearBendingProgramTasks();
        }

        private IEnumerable<string> GetDisplayParams(TeCADPartState unfoldErrorType)
        {
            var param = string.Empty;

            // States without a case here, such as UnfoldError and MissingFlange, keep the empty
            // starting value and still produce a one-element list.
            switch (unfoldErrorType)
            {
                case TeCADPartState.OverlappingFlanges:
                    param = Resources.CADTasks.OVERLAPPING_FLANGES_TASK_DISPLAY_PARAM;
                    break;
                case TeCADPartState.NonPlanarUnfoldAnchorFace:
                    param = Resources.CADTasks.NON_PLANAR_UNFOLD_ANCHOR_FACE_TASK_DISPLAY_PARAM;
                    break;
                case TeCADPartState.NonPlanarFoldedAnchorFace:
                    param = Resources.CADTasks.NON_PLANAR_FOLDED_ANCHOR_FACE_TASK_DISPLAY_PARAM;
                    break;
                case TeCADPartState.OppFaceNotFound:
                    param = Resources.CADTasks.OPPOSITE_FACE_NOT_FOUND_TASK_DISPLAY_PARAM;
                    break;
                case TeCADPartState.BendAllowanceProb:
                    param = Resources.CADTasks.NEGATIVE_BEND_ALLOWANCE_TASK_DISPLAY_PARAM;
                    break;
                case TeCADPartState.FoldFlatState:
                    param = Resources.CADTasks.FAILED_BENDS_DISPLAY_PARAM;
                    break;
                case TeCADPartState.FlangeFlangeTouch:
                    param = Resources.CADTasks.FLANGE_FLANGE_TOUCH_TASK_DISPLAY_PARAM;
                    break;
                case TeCADPartState.CornerOverlap:
                    param = Resources.CADTasks.ERROR_CORNER_OVERLAP;
                    break;
                case TeCADPartState.ConnectivityProblem:
                    param = Resources.CADTasks.ERROR_UNFOLD_PART_CONNECTIVITY_PROBLEM;
                    break;
                case TeCADPartState.IncompatibleBends:
                    param = Resources.CADTasks.ERROR_UNFOLD_INCOMPACTIBLE_BENDS;
                    break;
            }

            return new List<string> { param };
        }
    }
}
