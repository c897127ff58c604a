/*
 * Turns a task's profile contours into 2D form geometry and registers it as a form feature on the
 * CAD part. Execute passes the task to Update2DFormFeature, which builds template curves on the
 * datum plane inside a write block and tags them with form metadata. It then wraps them as wire
 * curves and either adds one feature, built from a descriptor the curves share, or has CadPart
 * rebuild its form features. Finally the part is marked invalid, problems are refreshed and the
 * part is committed.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using SpaceClaim.Api.V16;
using Valdano.DradaRio.BoostDesign.Tasks;
using Valdano.DradaRio.CoreComponents.Interface.QualityAttribute;
using Valdano.DradaRio.CoreComponents.ReactorFramework.Reactors;
using Valdano.DradaRio.Interface.AppFW.BaseFramework;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.FormToolProfiles;
using Valdano.DradaRio.TaskFramework;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;

namespace Valdano.DradaRio.BoostDesign.Reactors
{
    /// <summary>
    /// Task Executor Class for Create 2D Form Feature Tasks
    /// </summary>
    [TcTaskTypeIdentification("Create_2DForm_Feature_Task")]
    sealed class TcCreate2DFormFeatureTask : TcCadTaskExecutorBase, TiDesignCadTask
    {
        /// <summary>
        /// Creates a 2D Form Feature Task Executor object
        /// </summary>
        /// <param name="reactorCore">Reactor core object for document related settings</param>
        /// <param name="model">CAD data model object</param>
        /// <param name="pdmAccessor">PDM accessor object</param>
        [ImportingConstructor]
        public TcCreate2DFormFeatureTask(TcReactorCore reactorCore, TiCADModel model, TcPDMAccessor pdmAccessor) : base(reactorCore, model, pdmAccessor)
        {
        }

        /// <summary>
        /// Main function for Executing the 2D profile creation
        /// </summary>
        /// <param name="task">Task information</param>
        public void Execute(TiTask task)
        {
            Update2DFormFeature(task);
        }

        /// <summary>
        /// Sets the Attributes on the 2D geometry
        /// </summary>
        /// <param name="formProfile2D">2D geometry</param>
        /// <param name="formData">The Form Data</param>
        /// <param name="alternativeText">Form Alternative text</param>
        static void SetTextAttributesOn2DGeometry(IEnumerable<DocObject> formProfile2D, TsSheetMetalFormData formData, string alternativeText)
        {
            // A database tool id takes precedence: when one is set and is not "0", the alternative
            // text is never attached, so the two attributes are mutually exclusive.
            if (!string.IsNullOrEmpty(formData.DatabaseToolId) && formData.DatabaseToolId != "0")
            {
                TcQualityAttributeSetter.AddConnectedAttribute(new TsQualtityAttribute("VALDANO.DradaRio.FormToolId",
                                                                                       formData.DatabaseToolId,
                                                                                       TeQualityAttributeType.String),
                                                                                       formProfile2D);
            }
            else
            {
                // Alternative text is attached only when it is non-empty and not the literal
                // "None".
                if (!string.IsNullOrEmpty(alternativeText) && alternativeText != "None")
                {
                TcQualityAttributeSetter.AddConnectedAttribute(new TsQualtityAttribute("VALDANO.DradaRio.TextProcessingSample",
                                                                                       alternativeText,
                                                                                       TeQualityAttributeType.String),
                                                                                       formProfile2D);
                }
            }

            // InvariantCulture keeps the decimal point as '.', so the stored Double reads back the
            // same under any locale.
            var formRotationAngle = new TsQualtityAttribute("VALDANO.DradaRio.FormRotationAngle",
                                                            formData.RotationAngle.ToString(CultureInfo.InvariantCulture), TeQualityAttributeType.Double);

            // Each coordinate is formatted invariantly, so commas separate only the components; a
            // point (1.5, -2, 0) becomes "1.5,-2,0".
            var startPoint = formData.StartPoint.X.ToString(CultureInfo.InvariantCulture) + "," + formData.StartPoint.Y.ToString(CultureInfo.InvariantCulture) + "," + formData.StartPoint.Z.ToString(CultureInfo.InvariantCulture);
            var startPointAttribute = new TsQualtityAttribute("VALDANO.DradaRio.FormReferencePoint",
                                                                      startPoint,
                                                                      TeQualityAttributeType.Array);

            foreach (var form2D in formProfile2D)
            {
                var tempModelerEntity = TcModelerEntityFactory.Create(form2D, true) as TcModelerEntity;
                // The same two attribute instances, rotation angle and reference point, are
                // attached to every curve in the profile.
                tempModelerEntity.AddAttributeUsingID(new List<TsQualtityAttribute>() { formRotationAngle, startPointAttribute });
            }
        }

        /// <summary>
        /// Updates the CAD Feature for 2D Form Feature
        /// </summary>
        /// <param name="task">The task object contains the parameters of the 2D form creation.</param>
        void Update2DFormFeature(TiTask task)
        {
            // When AdditionalParam is not this parameter type, cadParam is null and the whole
            // method does nothing, with no commit.
            TcCreate2DFormsTaskParam cadParam = task.AdditionalParam as TcCreate2DFormsTaskParam;

            if (cadParam != null)
            {
                InitializeDesignNodeData();
                var wireCurves = new List<TcWireCurve>();

                // With no contours, wireCurves stays empty, so the feature list is rebuilt in the
                // else branch below.
                if (cadParam.ProfileContours != null)
                {
                    // wireCurves is filled inside this lambda, so the checks below see the curves
                    // only after the write block has run it.
                    WriteBlock.ExecuteTask("CreateCurves", new Task((() =>
                    {
                        List<DesignCurve> formProfile2D = Tc2DTemplateCreator.Create2DTemplate(cadParam.TemplateCreationOption, cadParam.ProfileContours, cadParam.DatumPlane, false).ToList();
                        SetTextAttributesOn2DGeometry(formProfile2D, cadParam.FormData, cadParam.FormData.AlternativeText);

                        // Curves whose modeler entity is not a TcWireCurve are dropped by OfType
                        // and are not part of the feature.
                        wireCurves.AddRange(formProfile2D.Select(curve => {
                            var modelerEntity = TcModelerEntityFactory.Create(curve, true);
                            return modelerEntity;
                        }).OfType<TcWireCurve>().ToList());
                    })));                    
                }

                // A single feature is added only for a fresh creation that produced curves;
                // otherwise CadPart regenerates all 2D form features.
                if (!cadParam.IsUpdateFeatureList && wireCurves.Any())
                {
                    var descriptor = string.Empty;

                    // All stops at the first curve that lacks the attribute, and each successful
                    // call overwrites descriptor, so on success it holds the value read from the
                    // last curve.
                    if (wireCurves.All(c=>c.GetTextAttribute("CONNECTED_OBJECTS_2DFormDefinition", out descriptor)))
                    {
                        var item2DFormFeature = new Tc2DFormFeature(new Ts2DFormProfile(descriptor, wireCurves));
                        CadPart.Add2DFormFeatures(item2DFormFeature);
                    }
                    else if (wireCurves.All(c => c.GetTextAttribute("CONNECTED_OBJECTS_TextProcessingSample", out descriptor)))
                    {
                        // The text-sample descriptor is used only when not every curve carries a
                        // form definition; if neither attribute is on all curves, no feature is
                        // added.
                        var item2DFormFeature = new Tc2DFormFeature(new Ts2DFormProfile(descriptor, wireCurves));
                        CadPart.Add2DFormFeatures(item2DFormFeature);
                    }
                }
                else
                {
                    CadPart.CreateAndUpdate2DFormFeatures();
                }

                // The part is invalidated before problem status and validation problems are
                // recomputed, so they reflect the changed features.
                CadPart.IsValid = false;

                UpdateProblemStatus();
                AddValidationProblem();

                // Commits the updated part only after every feature and problem update above has
                // run.
                UpdateAndCommitCadPart(CadPart);
            }
        }
    }
}
