/*
 * Reports pairs of sheet-metal features that sit closer together than a minimum distance read from
 * application settings. Execute reads that limit and passes the part's bends to two checks. The
 * first compares bends within each set of parallel bends. The second compares each bend's inner
 * face with the faces of every form. Each failing pair becomes a problem carrying the measured
 * separation, a formatted message and a distance readout. The measured and allowed values are
 * converted before each message is built, because GetFailureMessage and the readouts read
 * ActualValue and AllowedLimit.
 */
using System.Collections.Generic;
using System.Linq;
using Valdano.DradaRio.TaskFramework;
using Valdano.DradaRio.AppFW.BaseFramework.ApplicationSettings;
using Valdano.DradaRio.BoostDesign.Reactors;
using Valdano.DradaRio.BoostDesign.Resources;
using Valdano.DradaRio.Common.TtngSerializerInterface;
using Valdano.DradaRio.CoreComponents.Interface.TaskFramework;
using Valdano.DradaRio.SpaceClaimInfra.DFMInfrastructure;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SystemFW;

namespace Valdano.DradaRio.BoostDesign.DfMRules
{
    /// <summary>
    /// DFM rule for Closest Separation check.
    /// </summary>
    internal class TcClosestSeparationRule : TcDfMTaskModel
    {
         #region Constants

        /// <summary>
        /// Constant defining problem id.
        /// </summary>
        private const string BEND_TO_BEND_CLOSEST_SEPARATION_PROBLEM = "DFM_Bend_ClosestSeparation_Problem";

        /// <summary>
        /// Constant defining problem id.
        /// </summary>
        private const string BEND_FORM_CLOSEST_SEPARATION_PROBLEM = "DFM_Bend_Form_ClosestSeparation_Problem";

          /// <summary>
        /// Constant defining solution id.
        /// </summary>
        private const string BEND_CLOSEST_SEPARATION_TASK = "DFM_Bend_ClosestSeparation_Solution";

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="dfmReactorData">dfm reactor data.</param>
        internal TcClosestSeparationRule(TsDfMReactorData dfmReactorData) : base(dfmReactorData)
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Execute the task.
        /// </summary>
        /// <param name="task">Task</param>
        public override void Execute(TiTask task)
        {
            // The node is opened before the checks and committed after them even if the task
            // parameter has the wrong type.
            InitializeDfMNode();

            var dfmParam = task.AdditionalParam as TcDFMRulesParam;

            if (dfmParam != null)
            {
                // The limit is read once per run from the setting
                // "SheetMetal.DFM.MinimumClosestSeparation" through the component registry and
                // shared by both checks.
                var allowedMinimumDistance =
                    TcComponentRegistry.Instance.GetRegisteredComponent<TiApplicationSettingsManager>()
                        .GetValue<double>("SheetMetal.DFM.MinimumClosestSeparation");
                // OfType is deferred, so the feature list is filtered again each time allBends is
                // enumerated in the nested loops.
                var allBends = dfmParam.FeatureList.OfType<TcSheetMetalBend>();
                ValidateClosestSeperationBetweenBends(allBends, allowedMinimumDistance);

                var allForms = dfmParam.FeatureList.OfType<TcSheetMetalForm>();
                ValidateClosestSeperationBetweenBendAndForm(allForms, allBends, allowedMinimumDistance);
            }

            CommitNode();
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Gets the message
        /// </summary>
        /// <param name="message">The message to use</param>
        /// <returns>The failure message</returns>
        internal override string GetFailureMessage(string message)
        {
            // Inserts ActualValue as {0} and AllowedLimit as {1} into the resource text using the
            // current culture, so both must already hold the values for the pair being reported.
            return string.Format(System.Globalization.CultureInfo.CurrentCulture, message, ActualValue, AllowedLimit);
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Return the actual distance between parameter face and parameter inner face.
        /// </summary>
        /// <param name="formFace">the form face</param>
        /// <param name="bendInnerFace">the bend inner face</param>
        /// <returns>returns the closet separation</returns>
        private static double GetActualDistance(TcFace formFace, TcFace bendInnerFace, out TcSeparation actualSeperation)
        {
            // The separation object is passed out as well as its distance so the caller can attach
            // the geometry to the problem.
            actualSeperation = formFace.GetClosestSeparation(bendInnerFace);
            return actualSeperation.Distance;
        }

        /// <summary>
        /// Validates the closest separation between/among all the bends
        /// </summary>
        /// <param name="allBends">collection of all bends in a part</param>
        private void ValidateClosestSeperationBetweenBends(IEnumerable<TcSheetMetalBend> allBends, double allowedMinimumDistance)
        {
            // Only bends in the same parallel set are compared; non-parallel bends are never
            // measured against each other here.
            foreach (var parallelBendsSet in TcParallelBendSetsUtility.GetParallelBendsSet(allBends))
            {
                // The first bend of a set is measured against each other member, but the others
                // are not measured among themselves; for a set [A, B, C] the pairs are A–B and
                // A–C.
                var masterBend = parallelBendsSet.ParallelBends.First();

                foreach (var slaveBend in parallelBendsSet.ParallelBends.Except(new List<TcSheetMetalBend> { masterBend }))
                {
                    var closestSeparation = masterBend.InnerBendFace.GetClosestSeparation(slaveBend.InnerBendFace);

                    var actualDistance = closestSeparation.Distance;

                    // CompareLengths returning -1 means shorter than the limit within tolerance; a
                    // distance equal to or above the limit skips the pair.
                    if (TcAccuracy.CompareLengths(actualDistance, allowedMinimumDistance) != -1)
                    {
                        continue;
                    }

                    // This conversion must run before the problem data is built, since the
                    // message, the display parameters and the readout all read ActualValue and
                    // AllowedLimit.
                    SetValuesInUserUnits(actualDistance, allowedMinimumDistance);

                    var problemData = new TsDfMProblemData
                    {
                        ProblemId = BendToBendClosestSeparationProblem,
                        AffectedFeatures = new List<TiSerializable> { masterBend, slaveBend },
                        FailureMessage = GetFailureMessage(DFMResource.BendToBendClosestSeparationFailureMsg),
                        DisplayNameParams = new List<string> { ActualValue, AllowedLimit },
                        Readouts =
                            AddDisplayReadOuts(DFMResource.DFM_RULE_DISPLAYTEXT_DISTANCE, ActualValue,
                                TeReadOutValueConverter.Distance),
                        ClosetSeparation = closestSeparation
                    };
                    // Each failing pair is reported on its own, so one master bend can appear in
                    // several problems.
                    HandleProblem(problemData, true);
                }
            }
        }

        /// <summary>
        /// Validates the closest separation between bend and from faces.
        /// </summary>
        /// <param name="allForms">colelction of all the forms</param>
        /// <param name="allBends">collection of all bends</param>
        private void ValidateClosestSeperationBetweenBendAndForm(IEnumerable<TcSheetMetalForm> allForms, IEnumerable<TcSheetMetalBend> allBends, double allowedMinimumDistance)
        {
            // Every bend is paired with every form, so the work grows with bends × forms × form
            // faces.
            foreach (var bend in allBends)
            {
                foreach (var form in allForms)
                {
                    // The lambda below captures this local to pass the current bend's inner face
                    // to each distance query.
                    var currentBend = bend;

                    TcSeparation actualSeparation = null;

                    // Any stops at the first face below the limit, so actualSeparation holds that
                    // face's separation. At most one problem is raised per bend–form pair even if
                    // several faces fail.
                    if (form.FormFaces.Any(face => TcAccuracy.CompareLengths(GetActualDistance(face, currentBend.InnerBendFace, out actualSeparation), allowedMinimumDistance) == -1))
                    {
                        var actualDistance = actualSeparation.Distance;

                        // As in the bend-to-bend check, the values are converted before
                        // GetFailureMessage and the readout use them.
                        SetValuesInUserUnits(actualDistance, allowedMinimumDistance);

                        var problemData = new TsDfMProblemData
                        {
                            ProblemId = BendFormClosestSeparationProblem,
                            AffectedFeatures = new List<TiSerializable> { bend, form },
                            FailureMessage = GetFailureMessage(DFMResource.BendToFormClosestSeparationFailureMsg),
                            DisplayNameParams = new List<string> { ActualValue, AllowedLimit },
                            Readouts =
                                AddDisplayReadOuts(DFMResource.DFM_RULE_DISPLAYTEXT_DISTANCE, ActualValue,
                                    TeReadOutValueConverter.Distance),
                            ClosetSeparation = actualSeparation
                        };
                        // Both the bend and the form are passed as affected features, so the
                        // problem is attached to the pair.
                        HandleProblem(problemData, true);
                    }
                }
            }
        }
        #endregion

        #region DesignFeatureChecker Overrides

        /// <summary>
        /// Task id
        /// </summary>
        public override TcTaskTypeIdentification SolutionId
        {
            get { return new TcTaskTypeIdentification(BEND_CLOSEST_SEPARATION_TASK); }
        }

        /// <summary>
        /// Problem ids
        /// </summary>
        public override IEnumerable<TcTaskTypeIdentification> ProblemIds
        {
            // The two problem kinds let a bend–bend failure and a bend–form failure be told apart
            // under the one solution id.
            get { return new List<TcTaskTypeIdentification> { BendToBendClosestSeparationProblem, BendFormClosestSeparationProblem }; }
        }
        #endregion

        /// <summary>
        ///  Problem ids for bend to bend closest separation
        /// </summary>
        private static TcTaskTypeIdentification BendToBendClosestSeparationProblem
        {
            // A new identification is built on each access from the constant id string.
            get { return new TcTaskTypeIdentification(BEND_TO_BEND_CLOSEST_SEPARATION_PROBLEM); }
        }

        /// <summary>
        ///  Problem ids for bend to form closest separation
        /// </summary>
        private static TcTaskTypeIdentification BendFormClosestSeparationProblem
        {
            get { return new TcTaskTypeIdentification(BEND_FORM_CLOSEST_SEPARATION_PROBLEM); }
        }
    }
}
