/*
 * Reads, writes and checks the text and number attributes on sheet metal bends that record tool
 * assignment, bending method, manufacturing radius and deduction, and work step.
 * SetToolGroupAttibute writes the attributes through SetAttributes, also onto each secondary bend
 * of a double-wall bend, and then reports completeness through IsToolAssignmentComplete. The two
 * Verify extensions walk CAD bend features and filter them by the exact SpaceClaim bend class.
 * Both treat a missing PROCESS_STATUS as current process through GetProcessStatus, and only
 * current-process bends are checked for tools. GetBendMethods maps a bend's bending type to
 * candidate bending methods, and GetWorkStep picks a work step from a bend attribute, an
 * unsupported-bend fallback or an application setting. The attribute names are plain string keys
 * shared by the writers and the readers here, so renaming a key on one side silently breaks the
 * other.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SpaceClaim.Api.V16;
using Valdano.DradaRio.BendProcessDataModel.Interfaces;
using Valdano.DradaRio.AppFW.MVVM.ViewModel;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.Extensions;
using Valdano.DradaRio.SpaceClaimInfra.SpaceClaimInfraInterface;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.ValdanoTechInfraInterface;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;

namespace Valdano.DradaRio.BoostDesign.Utilities
{
    /// <summary>
    /// SheetMetal utility methods
    /// </summary>
    public static class TcSheetMetalUtils
    {
        /// <summary>
        /// Determines whether all necessary properties (bending type, bending method, upper and lower tool) have been set on the given bend.
        /// </summary>
        /// <returns></returns>
        public static bool IsToolAssignmentComplete(TcModelerEntity bend)
        {
            // The return value of each GetTextAttribute call is ignored, so completeness is
            // decided only by whether each out value comes back null or empty.
            string bendType;
            bend.GetTextAttribute("BEND_TYPE", out bendType);

            string bendingMethod;
            bend.GetTextAttribute("BENDING_METHOD", out bendingMethod);

            string upperToolCategory;
            bend.GetTextAttribute("UPPER_TOOL_GROUP", out upperToolCategory);

            string lowerToolCategory;
            bend.GetTextAttribute("LOWER_TOOL_GROUP", out lowerToolCategory);

            // All four attributes must be non-empty. UPPER_TOOL_TYPE and LOWER_TOOL_TYPE are not
            // checked, so a bend with both tool groups but no tool types still counts as complete.
            if (string.IsNullOrEmpty(upperToolCategory) || string.IsNullOrEmpty(lowerToolCategory) || string.IsNullOrEmpty(bendType) || string.IsNullOrEmpty(bendingMethod))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sets the tool group attibute.
        /// </summary>
        /// <param name="bend">The bend.</param>
        /// <param name="upperToolCategory">The upper tool category.</param>
        /// <param name="lowerToolCategory">The lower tool category.</param>
        /// <param name="upperToolType">The name of the upper tool</param>
        /// <param name="lowerToolType">The name of the lower die</param>
        /// <param name="bendingMethod">The bending method.</param>
        /// <returns>True if all necessary attributes are set on the given bend, false otherwise.</returns>
        public static bool SetToolGroupAttibute(TcSheetMetalBend bend, string upperToolCategory, string lowerToolCategory,string upperToolType, string lowerToolType, string bendingMethod)
        {
            // The bending type is taken from the primary bend and reused for every secondary bend,
            // so all parts of a double-wall bend carry the same BEND_TYPE string.
            TeBendingType bendingType = bend.GetBendingType();

            SetAttributes(bend, bendingType, bendingMethod, upperToolCategory, lowerToolCategory, upperToolType, lowerToolType);

            // The cast yields null for ordinary bends, so only double-wall bends have their
            // attributes copied to their secondary bends.
            TcSheetMetalDoubleWallBend sheetMetalDoubleWallBend = bend as TcSheetMetalDoubleWallBend;

            if (sheetMetalDoubleWallBend != null)
            {
                foreach (TcSheetMetalBend secondarySheetMetalBend in sheetMetalDoubleWallBend.SecondarySheetMetalBends)
                {
                    SetAttributes(secondarySheetMetalBend, bendingType, bendingMethod, upperToolCategory, lowerToolCategory, upperToolType, lowerToolType);
                }
            }

            // Completeness is judged on the primary bend only. SetAttributes skips empty tool
            // arguments, so a call with an empty category can still return true if an earlier call
            // stored a category.
            return IsToolAssignmentComplete(bend);
        }

        /// <summary>
        /// BEND_TYPE and BENDING_METHOD are written on every call, even when bendingMethod is null
        /// or empty. The four tool attributes are written only for non-empty arguments, so passing
        /// an empty value keeps the earlier value, and RemoveToolGroupAttributes is the way to
        /// clear them.
        /// </summary>
        private static void SetAttributes(TcSheetMetalBend bend, TeBendingType bendingType, string bendingMethod, string upperToolCategory, string lowerToolCategory, string upperToolType, string lowerToolType)
        {
            // The enum member name is stored as text; for example, TeBendingType.radius_bend is
            // stored as "radius_bend".
            bend.SetTextAttribute("BEND_TYPE", bendingType.ToString());
            bend.SetTextAttribute("BENDING_METHOD", bendingMethod);

            if (!string.IsNullOrEmpty(upperToolCategory))
            {
                bend.SetTextAttribute("UPPER_TOOL_GROUP", upperToolCategory);
            }

            if (!string.IsNullOrEmpty(lowerToolCategory))
            {
                bend.SetTextAttribute("LOWER_TOOL_GROUP", lowerToolCategory);
            }

            if (!string.IsNullOrEmpty(upperToolType))
            {
                bend.SetTextAttribute("UPPER_TOOL_TYPE", upperToolType);
            }

            if (!string.IsNullOrEmpty(lowerToolType))
            {
                bend.SetTextAttribute("LOWER_TOOL_TYPE", lowerToolType);
            }
        }

        /// <summary>
        /// Verifies features for complete sheet metal attributes
        /// </summary>
        /// <param name="features">The features.</param>
        /// <returns></returns>
        public static IList<bool> VerifySheetMetalAttributes(this IEnumerable<TcCADBendFeature> features)
        {
            // Null input returns null rather than an empty list, so callers must check for null
            // before using the result.
            IList<bool> attributesValid = null; 
           
            if (features != null)
            {
                // The capacity is taken from Count(), which enumerates the features once before
                // the loop enumerates them again.
                attributesValid = new List<bool>(features.Count());
                foreach (TcCADBendFeature feature in features)
                {
                    // The wrapped SpaceClaim bend type is compared for exact equality, so a
                    // subclass of the four listed bend classes does not match and falls through to
                    // the next test.
                    Type cadBendFeatureType = feature.SheetMetalBend.SheetMetalBend.GetType();
                    if (typeof(CylindricalBend) == cadBendFeatureType || typeof(HemBend) == cadBendFeatureType || typeof(JoggleBend) == cadBendFeatureType || typeof(ConicalBend) == cadBendFeatureType)
                    {
                        string lowerToolCategory = feature.LowerToolCategory;
                        string upperToolCategory = feature.UpperToolCategory;
                        string lowerToolType = feature.LowerToolType;
                        string upperToolType = feature.UpperToolType;
                        // bendType, bendingMethod and the two tool types are read but do not
                        // affect the result; only the tool categories and the process status
                        // decide each entry.
                        string bendType = null;
                        ((DocObject)feature.SheetMetalBend.SheetMetalBend).TryGetTextAttribute("BEND_TYPE", out bendType);
                        string bendingMethod;
                        ((DocObject)feature.SheetMetalBend.SheetMetalBend).TryGetTextAttribute("BENDING_METHOD", out bendingMethod);
                        string processStatusStr;
                        ((DocObject)feature.SheetMetalBend.SheetMetalBend).TryGetTextAttribute("PROCESS_STATUS", out processStatusStr);
                        // A bend with no PROCESS_STATUS attribute is treated as current process,
                        // so bends without the marker are still checked for tool categories.
                        if (string.IsNullOrEmpty(processStatusStr))
                        {
                            processStatusStr = "CURRENT_PROCESS";
                        }

                        // Pre-process and post-process bends skip the category check and are
                        // recorded as valid.
                        if (TcSheetMetalUtils.GetProcessStatus(processStatusStr) == TeProcessStatus.CurrentProcess)
                        {
                            // Only the two tool categories are required here. Tool types are not
                            // checked, unlike in VerifySheetMetalAttributesGad.
                            if (string.IsNullOrEmpty(lowerToolCategory) || string.IsNullOrEmpty(upperToolCategory))
                            {
                                attributesValid.Add(false);
                                continue;
                            }
                        }

                        attributesValid.Add(true);
                    }
                    else if(typeof(SheetMetalForm) == feature.GetType())
                    {
                        attributesValid.Add(true);
                    }
                }
            }

            return attributesValid;
        }

        /// <summary>
        /// verfiy the features for no tools defined for GAD.
        /// </summary>
        /// <param name="features">The features.</param>
        /// <returns></returns>
        public static IEnumerable<TcCADBendFeature> VerifySheetMetalAttributesGad(this IEnumerable<TcCADBendFeature> features)
        {            
            // Null input gives an empty list here, not null as in VerifySheetMetalAttributes. The
            // non-null input is enumerated once for the capacity and again in the loop.
            List<TcCADBendFeature> invalidFeatures = new List<TcCADBendFeature>(features != null ? features.Count() : 0);

            if (features != null)
            {
                foreach (TcCADBendFeature feature in features)
                {
                    // The same exact-type filter is used as in VerifySheetMetalAttributes, but
                    // features that fail it are simply ignored and never reported.
                    Type cadBendFeatureType = feature.SheetMetalBend.SheetMetalBend.GetType();
                    if (typeof(CylindricalBend) == cadBendFeatureType || typeof(HemBend) == cadBendFeatureType || typeof(JoggleBend) == cadBendFeatureType || typeof(ConicalBend) == cadBendFeatureType)
                    {
                        string lowerToolCategory = feature.LowerToolCategory;
                        string upperToolCategory = feature.UpperToolCategory;
                        string lowerToolType = feature.LowerToolType;
                        string upperToolType = feature.UpperToolType;
                        string bendType = null;
                        ((DocObject)feature.SheetMetalBend.SheetMetalBend).TryGetTextAttribute("BEND_TYPE", out bendType);
                        string bendingMethod;
                        ((DocObject)feature.SheetMetalBend.SheetMetalBend).TryGetTextAttribute("BENDING_METHOD", out bendingMethod);
                        string processStatusStr;
                        ((DocObject)feature.SheetMetalBend.SheetMetalBend).TryGetTextAttribute("PROCESS_STATUS", out processStatusStr);
                        // As above, a missing process status defaults to "CURRENT_PROCESS", so
                        // unmarked bends are checked.
                        if (string.IsNullOrEmpty(processStatusStr))
                        {
                            processStatusStr = "CURRENT_PROCESS";
                        }

                        if (TcSheetMetalUtils.GetProcessStatus(processStatusStr) == TeProcessStatus.CurrentProcess)
                        {
                            // This check is stricter than VerifySheetMetalAttributes: both
                            // categories and both tool types must be set. The result collects the
                            // failing features themselves rather than one flag per feature.
                            if (string.IsNullOrEmpty(lowerToolCategory) || string.IsNullOrEmpty(upperToolCategory) || string.IsNullOrEmpty(lowerToolType) || string.IsNullOrEmpty(upperToolType))
                            {
                                invalidFeatures.Add(feature);
                            }
                        }
                    }
                }
            }

            return invalidFeatures;
        }

        /// <summary>
        /// Gets the possible bending types for the given cad feature to bendingMethods.
        /// </summary>
        /// <param name="cadFeature">The cad feature.</param>
        /// <returns></returns>
        public static IEnumerable<TeBendingMethod> GetBendMethods(TcCADFeature cadFeature)
        {
            List<TeBendingMethod> bendingMethods = new List<TeBendingMethod>();
            // Any feature that is not a TcCADBendFeature skips the switch and gets a list holding
            // only Undefined.
            TcCADBendFeature cadBendFeature = cadFeature as TcCADBendFeature;

            if (cadBendFeature != null)
            {
                switch (cadBendFeature.BendingType)
                {
                    // sharp_corner and flanging offer AirBending with Undefined as a second
                    // choice. radius_bend, curve, jogging and post_bent_operation offer only
                    // AirBending.
                    case TeBendingType.sharp_corner:
                        bendingMethods.Add(TeBendingMethod.AirBending);
                        bendingMethods.Add(TeBendingMethod.Undefined);
                        break;

                    case TeBendingType.radius_bend:
                        bendingMethods.Add(TeBendingMethod.AirBending);
                        break;

                    case TeBendingType.curve:
                    case TeBendingType.jogging:
                        bendingMethods.Add(TeBendingMethod.AirBending);
                        break;

                    case TeBendingType.hem:
                        // The hem style picks exactly one method: closed gives HemmingWithBending,
                        // open gives HemmingWithoutBending, teardrop gives DropHemming, and rope
                        // gives RollHemming. Any other style leaves the list empty.
                        TeHemStyle hemStyle = cadBendFeature.SheetMetalBend.GetHemStyle();

                        if (hemStyle == TeHemStyle.closed)
                        {
                            bendingMethods.Add(TeBendingMethod.HemmingWithBending);
                        }
                        else if (hemStyle == TeHemStyle.open)
                        {
                            bendingMethods.Add(TeBendingMethod.HemmingWithoutBending);
                        }
                        else if (hemStyle == TeHemStyle.teardrop)
                        {
                            bendingMethods.Add(TeBendingMethod.DropHemming);
                        }
                        else if (hemStyle == TeHemStyle.rope)
                        {
                            bendingMethods.Add(TeBendingMethod.RollHemming);
                        }

                        break;

                    case TeBendingType.flanging:
                        bendingMethods.Add(TeBendingMethod.AirBending);
                        bendingMethods.Add(TeBendingMethod.Undefined);
                        break;

                    case TeBendingType.post_bent_operation:
                        bendingMethods.Add(TeBendingMethod.AirBending);
                        break;

                    // Bending types not listed above return an empty list. Non-bend features
                    // differ, because they get Undefined.
                    default:
                        break;
                }
            }
            else
            {
                bendingMethods.Add(TeBendingMethod.Undefined);
            }

            return bendingMethods;
        }
        
        /// <summary>
        /// Removes the tool group attributes.
        /// </summary>
        /// <param name="bend">The bend.</param>
        public static void RemoveToolGroupAttributes(TcModelerEntity bend)
        {
            // Only the four tool attributes are removed. BEND_TYPE and BENDING_METHOD stay on the
            // bend.
            bend.RemoveTextAttribute("UPPER_TOOL_GROUP");
            bend.RemoveTextAttribute("LOWER_TOOL_GROUP");
            bend.RemoveTextAttribute("UPPER_TOOL_TYPE");
            bend.RemoveTextAttribute("LOWER_TOOL_TYPE");
        }

        /// <summary>
        /// Removes the tool group attributes.
        /// </summary>
        /// <param name="bendFeature">The bend feature.</param>
        public static void RemoveToolTypeAttribute(TcCADBendFeature bendFeature)
        {
            // Despite its name, this clears all four tool attributes on the wrapped sheet metal
            // bend, the tool groups as well as the tool types.
            TcSheetMetalUtils.RemoveToolGroupAttributes(bendFeature.SheetMetalBend);
        }

        /// <summary>
        /// Gets the part of the currently active cad document
        /// </summary>
        /// <returns></returns>
        public static TcCADPart GetCadPart()
        {
            // The session manager is looked up from the component registry on every call. When no
            // data session is current, the method returns null instead of a part.
            TiDataSession dataSession = TcComponentRegistry.Instance.GetRegisteredComponent<Valdano.DradaRio.AppFW.MVVM.ViewModel.TiDataSessionManager>().CurrentDataSession;
            TcCADPart cadPart = null;
            if (dataSession != null)
            {
                cadPart = dataSession.InteractionResourceManager.DataScope.GetPDMObject<TcCADPart>();
            }

            return cadPart;
        }

        /// <summary>
        /// Set the mfg radius and deduction information to the bend
        /// </summary>
        /// <param name="cadBendFeature">CAD bend for setting attributes</param>
        /// <param name="manufacturingBendDeduction">Bend deduction</param>
        /// <param name="manufacturingRadius">Bend radius</param>
        public static void SetManufacturingRadiusDeduction(TcCADBendFeature cadBendFeature, double manufacturingBendDeduction, double manufacturingRadius)
        {
            // Both number attributes are overwritten on the wrapped sheet metal bend with the
            // given values.
            TcSheetMetalBend sheetMetalBend = cadBendFeature.SheetMetalBend;
            sheetMetalBend.SetNumberAttribute("MANUFACTURING_BEND_DEDUCTION", manufacturingBendDeduction);
            sheetMetalBend.SetNumberAttribute("MANUFACTURING_BEND_RADIUS", manufacturingRadius);
        }

        /// <summary>
        /// Sets the bump step information to the bend
        /// </summary>
        /// <param name="cadBendFeature">The cad bend feature.</param>
        /// <param name="deductionOuterStep">The deduction outer step.</param>
        /// <param name="deductionInnerStep">The deduction inner step.</param>
        /// <param name="radiusOuterStep">The radius outer step.</param>
        /// <param name="radiusInnerStep">The radius inner step.</param>
        [Obsolete("Bumping is supported during corner assignment. Please use SetMfgRadiusDeductionInfo instead.")]
        public static void SetMfgRadiusDeductionInfoForBumping(TcCADBendFeature cadBendFeature, double deductionOuterStep, double deductionInnerStep, double radiusOuterStep, double radiusInnerStep)
        {
            // The outer-step values go into the same two keys that SetManufacturingRadiusDeduction
            // writes, so code reading those keys sees the outer step. The inner-step values go
            // into separate keys.
            TcSheetMetalBend sheetMetalBend = cadBendFeature.SheetMetalBend;
            sheetMetalBend.SetNumberAttribute("MANUFACTURING_BEND_DEDUCTION", deductionOuterStep);
            sheetMetalBend.SetNumberAttribute("MANUFACTURING_BEND_RADIUS", radiusOuterStep);
            sheetMetalBend.SetNumberAttribute("MANUFACTURING_BEND_DEDUCTION_INNER_STEP", deductionInnerStep);
            sheetMetalBend.SetNumberAttribute("MANUFACTURING_BEND_RADIUS_INNER_STEP", radiusInnerStep);
        }

        /// <summary>Converts the process status string to TeProcessStatus</summary>
        /// <param name="processStatusStr">THe process status string</param>
        /// <returns>the Process status as TeProcessStatus enum</returns>
        public static TeProcessStatus GetProcessStatus(string processStatusStr)
        {
            TeProcessStatus prcstatus = TeProcessStatus.CurrentProcess;
            // The match is exact and case-sensitive. Any other string, including null, gives
            // CurrentProcess; for example, "pre_process" maps to CurrentProcess, not PreProcess.
            switch (processStatusStr)
            {
                case "PRE_PROCESS":
                    prcstatus = TeProcessStatus.PreProcess;
                    break;
                case "POST_PROCESS":
                    prcstatus = TeProcessStatus.PostProcess;
                    break;
                default:
                    prcstatus = TeProcessStatus.CurrentProcess;
                    break;
            }

            return prcstatus;
        }

        /// <summary>Return the workstep used for fold or bump</summary>
        /// <param name="bend">must be of type TcSheetMetalFoldingBend or TcSheetMetalBumpBend.</param>
        /// <returns>Workstep for fold/bump</returns>
        public static TeWorkStep GetWorkStep(TcSheetMetalBend bend)
        {
            string workStepStr;
            // Bending is the final fallback. The order of precedence is the bend's own WorkStep
            // attribute, then the unsupported-bend rule, then the application setting.
            TeWorkStep workStep = TeWorkStep.Bending;
            bend.GetTextAttribute("WorkStep", out workStepStr);
            if (!string.IsNullOrEmpty(workStepStr))
            {
                // Enum.Parse(Type, string) is case-sensitive and throws ArgumentException when the
                // text is not a TeWorkStep member name or number, so the stored attribute must
                // hold an exact member name.
                workStep = (TeWorkStep)Enum.Parse(typeof(TeWorkStep), workStepStr);
            }
            else if (!bend.IsSupportedBendType())
            {
                // Unsupported bend types without a WorkStep attribute take their step from the
                // bend itself and never consult the application setting.
                workStep = bend.GetWorkStepForUnsupportedBends();
            }
            else
            {
                // The application setting applies only to supported bends without a WorkStep
                // attribute. An empty setting leaves the default of Bending, and a non-empty
                // setting must parse as a TeWorkStep member name like the attribute above.
                string defaultStepString = TcComponentRegistry.Instance.GetRegisteredComponent<Valdano.DradaRio.AppFW.BaseFramework.ApplicationSettings.TiApplicationSettingsManager>().GetValue<string>("SheetMetal.Design.DefaultWorkStep");
                if (!string.IsNullOrEmpty(defaultStepString))
                {
                    workStep = (TeWorkStep)Enum.Parse(typeof(TeWorkStep), defaultStepString);
                }
            }

            return workStep;
        }
    }
}
