/*
 * Flags sheet-metal forms in the task's feature list that do not share one form direction. Execute
 * reads the DfM rule parameter and, when forms exist, checks forms with a height against the
 * folded part's anchor face, or against each other when there is no anchor face. It then checks
 * custom forms against the faces opposite the anchor's connected faces. The affected features go
 * into one problem, added or removed by pass or fail, and the node is always committed.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using SpaceClaim.Api.V16.Geometry;
using Valdano.DradaRio.BoostDesign.Reactors;
using Valdano.DradaRio.BoostDesign.Resources;
using Valdano.DradaRio.Common.TtngSerializerInterface;
using Valdano.DradaRio.CoreComponents.Interface.TaskFramework;
using Valdano.DradaRio.SpaceClaimInfra.DFMInfrastructure;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.Forms;
using Valdano.DradaRio.TaskFramework;
using SpaceClaim.Api.V16;

namespace Valdano.DradaRio.BoostDesign.DfMRules
{
    public class TcDifferentFormDirectionRule : TcDfMTaskModel
    {
        /// <summary>
        /// TcDifferentFormDirectionRule
        /// </summary>
        public TcDifferentFormDirectionRule(TsDfMReactorData dfmReactorData) : base(dfmReactorData)
        { }

        /// <summary>
        /// To execute the task
        /// </summary>
        public override void Execute(TiTask task)
        {
            // Must precede HandleProblem and CommitNode so the rules node exists.
            InitializeDfMNode();

            var dfmParam = task.AdditionalParam as TcDFMRulesParam;

            // With any other parameter type no rule is evaluated, but the node is still committed.
            if (dfmParam != null)
            {
                var formFeaturesList = dfmParam.FeatureList.OfType<TcSheetMetalForm>().ToList();

                // Without forms the problem is neither added nor removed, so earlier problem state
                // on the node stays.
                if (formFeaturesList.Any())
                {
                    var affectedFeatures = new List<TiSerializable>();
                    bool isRuleFailed = false;

                    TcSpaceClaimPart cadPart = dfmParam.FeatureList.OfType<TcSpaceClaimPart>().FirstOrDefault();
                    var listOfFormWithHeightAttribute = formFeaturesList.Where(f => f is TiHasHeight).ToList();

                    if (listOfFormWithHeightAttribute.Any())
                    {
                        // A height form fails when its face is not among the faces connected to
                        // the folded part's anchor face.
                        if (cadPart != null && cadPart.GetFlodedPartAnchorFace() != null)
                        {
                            var anchorFace = cadPart.GetFlodedPartAnchorFace();
                            var connectedFaces = Tc2DProcessingUtility.GetConnectedFaces(anchorFace.SCFace.Face);
                            affectedFeatures.AddRange(listOfFormWithHeightAttribute.Where(f => !connectedFaces.Contains(f.FormFace.SCFace.Face)));
                            isRuleFailed = affectedFeatures.Any();
                        }
                        else
                        {
                            // Without an anchor face, every normal is compared with the first
                            // form's normal. Example: +Z, +Z, -Z fails, and all three forms are
                            // listed as affected even when the rule passes.
                            var firstForm = listOfFormWithHeightAttribute.First();
                            isRuleFailed = listOfFormWithHeightAttribute.Any(form => !firstForm.FormFace.GetNormal().IsInSameDirection(form.FormFace.GetNormal()));
                            affectedFeatures.AddRange(listOfFormWithHeightAttribute);
                        }
                    }

                    // Custom forms without a form face are excluded from the opposite-face check.
                    List<TcCustomForm> customForms = formFeaturesList.OfType<TcCustomForm>().Where(f => f.FormFace != null).ToList();

                    if (customForms.Any() && cadPart != null && cadPart.GetFlodedPartAnchorFace() != null)
                    {
                        var colinearFaceFeaturesList = new List<TiSerializable>();
                        var anchorFace = cadPart.GetFlodedPartAnchorFace();
                        var connectedFaces = Tc2DProcessingUtility.GetConnectedFaces(anchorFace.SCFace.Face).ToList();
                        // Opposite faces of the connected faces on the folded sheet metal; faces
                        // with no opposite are dropped.
                        var oppositeFaces = connectedFaces.Select((DesignFace connectedFace) => cadPart.GetFoldedPart().SheetMetal.GetOppositeFace(connectedFace)).Where(oppositeFace => oppositeFace != null).ToList();

                        foreach (var customForm in customForms.Where(form => !connectedFaces.Contains(form.FormFace.SCFace.Face)))
                        {
                            DesignFace oppositeFace = oppositeFaces.FirstOrDefault(f => f.Equals(customForm.SheetMetalForm.Substrate));
                            // A custom form off the connected faces is flagged when its substrate
                            // is one of those opposite faces and any of its faces not adjacent to
                            // that face lies a positive distance from it.
                            if (oppositeFace != null && customForm.FormFaces.Where(f => !oppositeFace.AdjacentFaces.Contains(f.SCFace.Face)).Any(f => Accuracy.CompareLengths(f.SCFace.Face.Shape.GetClosestSeparation(oppositeFace.Shape).Distance, 0) > 0))
                            {
                                colinearFaceFeaturesList.Add(customForm);
                            }
                        }

                        // OR keeps a failure already found by the height-form check.
                        isRuleFailed = isRuleFailed || colinearFaceFeaturesList.Any();
                        affectedFeatures.AddRange(colinearFaceFeaturesList);
                    }

                    var problemData = new TsDfMProblemData
                    {
                        AffectedFeatures = affectedFeatures,
                        FailureMessage = GetFailureMessage(DFMResource.DifferentFormDirectionFailureMessage),
                        ProblemId = DfmFormDifferentDirectionProblem
                    };

                    // A false flag removes any earlier instance of this problem from the node.
                    HandleProblem(problemData, isRuleFailed);
                }
            }

            // Runs on every path, including an unrecognized parameter.
            CommitNode();
        }

        /// <summary>
        /// To get failure message of this rule
        /// </summary>
        internal override string GetFailureMessage(string message)
        {
            // No format arguments are supplied, so the resource text must contain no placeholders.
            return string.Format(CultureInfo.CurrentCulture, message);
        }

        public override TcTaskTypeIdentification SolutionId
        {
            get
            {
                return new TcTaskTypeIdentification("DFM_Form_Different_Direction_Solution");
            }
        }

        public override IEnumerable<TcTaskTypeIdentification> ProblemIds
        {
            get
            {
                return new List<TcTaskTypeIdentification>
                {
                    DfmFormDifferentDirectionProblem
                };
            }
        }

        private static TcTaskTypeIdentification DfmFormDifferentDirectionProblem
        {
            // A new identification is built on each access; ProblemIds and the problem data both
            // use this same id string.
            get { return new TcTaskTypeIdentification("DFM_Form_Different_Direction_Problem"); }
        }
    }
}
