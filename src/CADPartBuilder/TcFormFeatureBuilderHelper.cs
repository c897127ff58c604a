/*
 * Matches a sheet-metal form feature against the punch 3D form tools of its form type and writes
 * the result as text attributes on the form. Each tool's stored parameter string is parsed,
 * converted with the part thickness and compared with the feature's parameters and forming
 * direction. The first match supplies the returned display name and the tool attributes. If
 * nothing matches, a setting allows it and the feature is unidentified, Fourier descriptors of the
 * form geometry go to a registered provider, and the id and name it returns fill the attributes.
 * In the identification paths, FORM_TOOL_ID and AlternativeText are filled only when empty or
 * holding the placeholders "0" and "None".
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Geometry;
using Valdano.DradaRio.AppFW.BaseFramework;
using Valdano.DradaRio.AppFW.BaseFramework.ApplicationSettings;
using Valdano.DradaRio.AppFW.ViewManagement;
using Valdano.DradaRio.BoostDesign.Properties;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.CutLibrary;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.PunchLibrary;
using Valdano.DradaRio.DesignInfrastructure.EngineeringManager;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework._2DCompare;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.Forms;
using Valdano.DradaRio.SpaceClaimInfra.SpaceClaimInfraInterface;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;
using Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders;

namespace Valdano.DradaRio.BoostDesign.CADPartBuilder
{
    #region internal class

    /// <summary>
    /// The static Helper class for handling the processing of  TcCadFormFeatures.
    /// </summary>
    internal static class TcFormFeatureBuilderHelper
    {

        #region internal static methods

        /// <summary>
        ///   Returns the tool description for the given form feature.
        /// </summary>
        /// <remarks>
        ///   The attributes "FORM_TOOL_TYPE", "FORM_TOOL_ID" and "FORM_TOOL_NAME" are set from the matching form tool.
        ///   The attribute "AlternativeText" is set to the text of the matching form tool.
        /// </remarks>
        public static string GetFormToolDescription(TcCutTechnologyProvider toolProvider, TcCADFormFeature formFeature, double partThickness)
        {
            // The punch form type narrows the candidate tools requested from the provider, and the
            // parameters are what each candidate must equal.
            TePunch3DFormType punch3DFormType = formFeature.SheetMetalForm.GetPunchFormType();
            TsFormParameters formParameters = formFeature.SheetMetalForm.FormParameters;

            // Null when no active tool has equal parameters and the same forming direction. That
            // sends control to the descriptor-based identification below.
            TiPunch3DForm matchingPunch = SelectMatchingTool(toolProvider.GetPunch3DFormToolsByFormType(punch3DFormType), formParameters, partThickness, formFeature.SheetMetalForm);

            var toolType = string.Empty;
            if (matchingPunch != null)
            {
                toolType = matchingPunch.DisplayName;
                // A matched tool with a negative id or an empty display name writes no attributes,
                // but its display name is still returned.
                if (matchingPunch.Id >= 0 && !string.IsNullOrEmpty(toolType))
                {
                    string toolIdent = string.Empty;
                    // Without a punch tool the ident stays empty. SetFormToolAttributes then
                    // parses it as 0, so an existing FORM_TOOL_ID is never replaced from this
                    // path.
                    if (matchingPunch.PunchTool != null)
                    {
                        toolIdent = matchingPunch.PunchTool.IdentNumber;
                    }
                    SetFormToolAttributes(formFeature.SheetMetalForm, toolIdent, matchingPunch.Name, matchingPunch.Description, matchingPunch.Text);
                }
            }
            else
            {
                string toolIdent = string.Empty;
                string toolName = string.Empty;
                bool autoIdentifyForms;
                // Geometric identification runs only when this setting reads true and the feature
                // is marked as unidentified. Otherwise an unmatched feature gets no attributes at
                // all.
                TcComponentRegistry.Instance.GetRegisteredComponent<TiApplicationSettingsManager>().
                    TryGetValue("SheetMetal.Design.AutoIdentifyForms", out autoIdentifyForms);
                if (autoIdentifyForms && formFeature.FormingType == TeFormingType.PCSUSUnidentified)
                {
                    // Both items are null if the identification threw ArgumentNullException. The
                    // empty checks below then leave every attribute untouched.
                    Tuple<string, string> toolIdentification = GetToolIdentifierByMatchingDescriptors(formFeature);
                    toolIdent = toolIdentification.Item1;
                    toolName = toolIdentification.Item2;
                    string existingFormToolID;
                    formFeature.SheetMetalForm.GetTextAttribute("FORM_TOOL_ID", out existingFormToolID);
                    // An existing id of "0" counts as a placeholder and gets overwritten. Any
                    // other existing id is kept. A non-numeric existing id is also kept.
                    int existingIdValue;
                    if (!string.IsNullOrEmpty(existingFormToolID) && int.TryParse(existingFormToolID, out existingIdValue) && existingIdValue == 0 && !string.IsNullOrEmpty(toolIdent))
                    {
                        formFeature.SheetMetalForm.SetTextAttribute("FORM_TOOL_ID", toolIdent.ToString());
                    }
                    else if (string.IsNullOrEmpty(existingFormToolID) && !string.IsNullOrEmpty(toolIdent))
                    {
                        formFeature.SheetMetalForm.SetTextAttribute("FORM_TOOL_ID", toolIdent.ToString());
                    }

                    string existingFormToolName;
                    formFeature.SheetMetalForm.GetTextAttribute("AlternativeText", out existingFormToolName);
                    // "None" is the placeholder for AlternativeText, as "0" is for the id. This
                    // path writes neither FORM_TOOL_TYPE nor FORM_TOOL_NAME.
                    if (!string.IsNullOrEmpty(existingFormToolName) && existingFormToolName == "None" && !string.IsNullOrEmpty(toolName))
                    {
                        formFeature.SheetMetalForm.SetTextAttribute("AlternativeText", toolName);
                    }
                    else if (string.IsNullOrEmpty(existingFormToolName) && !string.IsNullOrEmpty(toolName))
                    {
                        formFeature.SheetMetalForm.SetTextAttribute("AlternativeText", toolName);
                    }
                }
            }

            // Stays empty when no tool matched, even if automatic identification wrote an id or a
            // name above.
            return toolType;
        }

        /// <summary>
        /// Copies the formtoolattributes to the new from feature
        /// </summary>
        public static void CopyFormToolAttributes(TcSheetMetalForm matchingForm, TcSheetMetalForm newForm)
        {
            // Each of the three tool attributes is copied only when the source form has a
            // non-empty value. Otherwise the value already on the new form is kept.
            string formToolTypeAttributeValue = string.Empty;
            matchingForm.GetTextAttribute("FORM_TOOL_TYPE", out formToolTypeAttributeValue);
            if (!string.IsNullOrEmpty(formToolTypeAttributeValue))
            {
				newForm.SetTextAttribute("FORM_TOOL_TYPE", formToolTypeAttributeValue);
			}

            string formToolIdAttributeValue = string.Empty;
            matchingForm.GetTextAttribute("FORM_TOOL_ID", out formToolIdAttributeValue);
            if (!string.IsNullOrEmpty(formToolIdAttributeValue))
            {
                newForm.SetTextAttribute("FORM_TOOL_ID", formToolIdAttributeValue);
            }

            string formToolNameAttributeValue = string.Empty;
            matchingForm.GetTextAttribute("FORM_TOOL_NAME", out formToolNameAttributeValue);
            if (!string.IsNullOrEmpty(formToolNameAttributeValue))
            {
                newForm.SetTextAttribute("FORM_TOOL_NAME", formToolNameAttributeValue);
            }

            string newformAlternativeTextAttributeValue = string.Empty;
            newForm.GetTextAttribute("AlternativeText", out newformAlternativeTextAttributeValue);
            // The source's AlternativeText is copied only when the new form has none and the
            // source carries no FORM_TOOL_ID. If the new form is empty and the source has an id,
            // nothing happens here.
            if (string.IsNullOrEmpty(newformAlternativeTextAttributeValue) && string.IsNullOrEmpty(formToolIdAttributeValue))
            {
                string matchingformAlternativeTextAttributeValue = string.Empty;
                matchingForm.GetTextAttribute("AlternativeText", out matchingformAlternativeTextAttributeValue);
                if (!string.IsNullOrEmpty(matchingformAlternativeTextAttributeValue))
                {
                    newForm.SetTextAttribute("AlternativeText", matchingformAlternativeTextAttributeValue);
                }
            }
            else if (!string.IsNullOrEmpty(newformAlternativeTextAttributeValue))
            {
                string matchingformAlternativeTextAttributeValue = string.Empty;
                matchingForm.GetTextAttribute("AlternativeText", out matchingformAlternativeTextAttributeValue);
                if (string.IsNullOrEmpty(matchingformAlternativeTextAttributeValue))
                {
                    newForm.RemoveTextAttribute("AlternativeText");
                }
            }
        }

        /// <summary>
        /// Selects a matching form tool by matching the form parameters with the stored parameters for a form tool.
        /// </summary>
        public static TiPunch3DForm SelectMatchingTool(IEnumerable<TiPunch3DForm> punchTools, TsFormParameters selectedFormParameters, double partThickness, TcSheetMetalForm formFeature)
        {
            TeFormingDirection formDirection = formFeature.GetFormDirection();
            string displayName;
            formFeature.GetTextAttribute("AlternativeText", out displayName);
            // Keeps active tools with a non-empty parameter string, parses that string and scales
            // it by the part thickness through GetFormParameters. A tool is kept when the result
            // equals the selected parameters and its forming direction matches the form's. The
            // first survivor in enumeration order wins, or null if none survive.
            return punchTools.
                Where(punch3DForm => punch3DForm.IsActive).
                Select(punch3DForm => new { punch3DForm, punchParameters = punch3DForm.Parameters }).
                Where(a => !string.IsNullOrEmpty(a.punchParameters)).
                Select(a => new { a, parameters = TcPunch3DFormInfoProvider.GetFormToolParameters(a.punchParameters) }).
                Select(a => new { a, formParameters = GetFormParameters(a.parameters, partThickness) }).
                Where(a => a.formParameters.Equals(selectedFormParameters) && a.a.a.punch3DForm.FormingDirection == formDirection).
                Select(a => a.a.a.punch3DForm).
                FirstOrDefault();
        }

        /// <summary>
        /// Identifies a formtool by evaluating the geometry and matching it against available descriptors.
        /// </summary>
        private static Tuple<string, string> GetToolIdentifierByMatchingDescriptors(TcCADFormFeature formFeature)
        {
			// Both values stay null if an ArgumentNullException escapes the geometry steps, so
			// callers must accept a tuple of nulls.
			string formToolIdentifier = null;
			string formToolName = null;
			try {
				SheetMetalForm sheetMetalForm = formFeature.SheetMetalForm.SheetMetalForm;
				var profile = sheetMetalForm.Profile;
				var plane = profile.Plane;
				DesignFace substrate = sheetMetalForm.Substrate;
				Part parentPart = sheetMetalForm.Parent;
				DesignFace anchorFace = parentPart.GetAnchorFace();
				// When the form's substrate does not touch the anchor face but the opposite sheet
				// face does, the profile is moved onto that face's plane. The descriptors are then
				// taken on the anchor side of the sheet.
				if (substrate != null && anchorFace != null) {
					var neighbours = anchorFace.GetConnectedFaces(false);
					if (!neighbours.Contains(substrate)) {
						DesignFace oppositeSheetFace = sheetMetalForm.Parent.SheetMetal.GetOppositeFace(substrate);
						if (oppositeSheetFace != null && neighbours.Contains(oppositeSheetFace)) {
							var testPlane = oppositeSheetFace.Shape.Geometry as Plane;
							// The new frame keeps the profile origin, projected onto the opposite
							// face, and takes its axes from that face's plane.
							var projectedFrame = Frame.Create(testPlane.ProjectPoint(profile.Plane.Frame.Origin).Point, testPlane.Frame.DirX, testPlane.Frame.DirY);
							plane = Plane.Create(projectedFrame);
							var projectedBoundary = profile.Boundary.Select(c => c.ProjectToPlane(plane)).ToList();
							profile = new Profile(plane, projectedBoundary);
						}
					}
				}
				// Descriptors of the base outline, from the profile as possibly projected above.
				var fourierDescriptors = Tc2DExport.GetFourierDescrptors(profile, TeFormCrossSection.Base).ToList();
				TcSpaceClaimFormUtils.CreateProfileCrossSection(TeFormCrossSection.Base, profile.Boundary, parentPart, false);
				// Item1 holds the depth cross-section descriptors and Item2 the width ones, as the
				// dictionary keys below show.
				var verticalCrossSections = TcSpaceClaimFormUtils.GetFormVerticalCrossSectionDescriptors(formFeature.SheetMetalForm.SheetMetalForm, plane, false);

				var fourierDataProvider = TcComponentRegistry.Instance.GetRegisteredComponent<TiFourierDataProvider>();
				var descriptors = new Dictionary<TeFormCrossSection, IEnumerable<TiFourierDescriptorData>>();
				// Only non-empty descriptor sets are added, so the provider may receive anywhere
				// from zero to three cross sections.
				if (fourierDescriptors.Any()) {
					descriptors.Add(TeFormCrossSection.Base, fourierDescriptors);
				}
				if (verticalCrossSections.Item1.Any()) {
					descriptors.Add(TeFormCrossSection.Depth, verticalCrossSections.Item1);
				}
				if (verticalCrossSections.Item2.Any()) {
					descriptors.Add(TeFormCrossSection.Width, verticalCrossSections.Item2);
				}
				// Item1 is the tool identifier and Item2 the tool name, which become FORM_TOOL_ID
				// and AlternativeText in the caller.
				Tuple<string, string> result = fourierDataProvider.GetFormToolIdentifier(descriptors);
				formToolIdentifier = result.Item1;
				formToolName = result.Item2;
			}
			catch (ArgumentNullException)
			{
			}
			return new Tuple<string, string>(formToolIdentifier, formToolName); 
        }

        /// <summary>
        /// Parse the parameters out of the CAD form feature definition
        /// </summary>
        /// <returns>
        /// The parameters defined by the TcCADFormFeature
        /// </returns>
        private static TsFormParameters GetFormParameters(TcFormParameters formParameters, double partThickness)
        {
            // A property is set only when its key is present, so keys the tool lacks keep the
            // default of a new TsFormParameters.
            TsFormParameters feature3DFormParameters = new TsFormParameters();

            // Keys accepted in either case (H, D, L, L1, L2) are resolved through
            // GetCaseSensitiveParameterValue with the part thickness. The other keys are parsed
            // with the invariant culture, so "1.5" reads as 1.5 on any locale.
            if (formParameters.HasParameter("H") || formParameters.HasParameter("h"))
            {
                feature3DFormParameters.Height = new TsFormParameter(TcPunch3DFormHelper.GetCaseSensitiveParameterValue(formParameters, "H", partThickness), true);
            }

            if (formParameters.HasParameter("R1"))
            {
                feature3DFormParameters.TopRadius = new TsFormParameter(Convert.ToDouble(formParameters.GetValue("R1"), CultureInfo.InvariantCulture), true);
            }
            if (formParameters.HasParameter("R2"))
            {
                feature3DFormParameters.BottomRadius = new TsFormParameter(Convert.ToDouble(formParameters.GetValue("R2"), CultureInfo.InvariantCulture), true);
            }

            if (formParameters.HasParameter("D1"))
            {
                feature3DFormParameters.InnerDiameter = new TsFormParameter(Convert.ToDouble(formParameters.GetValue("D1"), CultureInfo.InvariantCulture), true);
            }

            if (formParameters.HasParameter("D2"))
            {
                feature3DFormParameters.Diameter = new TsFormParameter(Convert.ToDouble(formParameters.GetValue("D2"), CultureInfo.InvariantCulture), true);
            }

            // D is assigned after D2, so when both are present D decides the diameter.
            if (formParameters.HasParameter("D") || formParameters.HasParameter("d"))
            {
                feature3DFormParameters.Diameter = new TsFormParameter(TcPunch3DFormHelper.GetCaseSensitiveParameterValue(formParameters, "D", partThickness), true);
            }

            if (formParameters.HasParameter("alpha"))
            {
                double taperAngle = Convert.ToDouble(formParameters.GetValue("alpha"), CultureInfo.InvariantCulture);
                // Stored in degrees and converted to radians, for example 90 becomes 90 / 180 × π
                // ≈ 1.5708.
                feature3DFormParameters.TaperAngle = new TsFormParameter(taperAngle / 180d * Math.PI, true);
            }

            if (formParameters.HasParameter("ThreadSize"))
            {
                feature3DFormParameters.ThreadSize = new TsFormParameter(Convert.ToDouble(formParameters.GetValue("ThreadSize"), CultureInfo.InvariantCulture), true);
            }

            if (formParameters.HasParameter("L1") || formParameters.HasParameter("l1"))
            {
                feature3DFormParameters.Length = new TsFormParameter(TcPunch3DFormHelper.GetCaseSensitiveParameterValue(formParameters, "L1", partThickness), true);
            }

            // L comes after L1, so L wins when both are given.
            if (formParameters.HasParameter("L") || formParameters.HasParameter("l"))
            {
                feature3DFormParameters.Length = new TsFormParameter(TcPunch3DFormHelper.GetCaseSensitiveParameterValue(formParameters, "L", partThickness), true);
            }

            if (formParameters.HasParameter("L2") || formParameters.HasParameter("l2"))
            {
                feature3DFormParameters.Width = new TsFormParameter(TcPunch3DFormHelper.GetCaseSensitiveParameterValue(formParameters, "L2", partThickness), true);
            }

            if (formParameters.HasParameter("Spacing"))
            {
                feature3DFormParameters.Spacing = new TsFormParameter(Convert.ToDouble(formParameters.GetValue("Spacing"), CultureInfo.InvariantCulture), true);
                // The width is rebuilt as twice the L2 width plus the spacing, for example L2 = 5
                // and Spacing = 3 give 2 × 5 + 3 = 13. The block must therefore stay after the L2
                // block.
                feature3DFormParameters.Width = new TsFormParameter((2 * feature3DFormParameters.Width.Value) + feature3DFormParameters.Spacing.Value, true);
            }

            if (formParameters.HasParameter("FormOutline"))
            {
                // Enum.Parse matches the outline by member name and throws on a name that is not a
                // TeFormingProfile member.
                feature3DFormParameters.FormOutline = (TeFormingProfile)Enum.Parse(typeof(TeFormingProfile), formParameters.GetValue("FormOutline"));
            }

            return feature3DFormParameters;
        }

        /// <summary>
        /// Builds a lower-case "type-subtype" key from the forming type and the form's profile. For
        /// example, PCSUSUnitTool becomes "punch-" plus the profile name, and IDSCUnitTool always
        /// gives "card guide-double rectangle". Other forming types use their enum name as the
        /// type.
        /// </summary>
        private static string GetValdanoFormType(TcCADFormFeature formFeature)
        {
            var subTypeString = TcSpaceClaimFormUtils.GetFormProfile(formFeature.SheetMetalForm.SheetMetalForm).ToString();
            var typeString = formFeature.FormingType.ToString();
            if (formFeature.FormingType == TeFormingType.PCSUSUnitTool) typeString = "PUNCH";
            else if (formFeature.FormingType == TeFormingType.CSTCVUnitTool) typeString = "FORM COUNTERSINK";
            else if (formFeature.FormingType == TeFormingType.ILFUnitTool) typeString = "KNOCK-OUT";
            else if (formFeature.FormingType == TeFormingType.IDSCUnitTool)
            {
                typeString = "CARD GUIDE";
                subTypeString = "DOUBLE RECTANGLE";
            }
            else if (formFeature.FormingType == TeFormingType.ILGFUnitTool) typeString = "THREAD PUNCH";

            return typeString.ToLower() + "-" + subTypeString.ToLower();
        }

        private static void SetFormToolAttributes(TcSheetMetalForm formFeature, string toolId, string toolName, string description, string text)
        {
            // Type and name are overwritten every time, unlike FORM_TOOL_ID and AlternativeText,
            // which are filled only when empty or placeholders.
            formFeature.SetTextAttribute("FORM_TOOL_TYPE", description);

            string existingFormToolID;
            formFeature.GetTextAttribute("FORM_TOOL_ID", out existingFormToolID);
            // An empty or non-numeric tool id parses as 0, which blocks both id writes below.
            int parsedValue = 0;
            int.TryParse(toolId, out parsedValue);
            int existingIdValue;
            // An existing "0" is replaced by any non-zero id, even a negative one, while an empty
            // id needs a positive one. For example, with a tool id of "-5", an existing "0" is
            // replaced but an empty id stays empty.
            if (!string.IsNullOrEmpty(existingFormToolID) && int.TryParse(existingFormToolID, out existingIdValue) && existingIdValue == 0 && parsedValue != 0)
            {
                formFeature.SetTextAttribute("FORM_TOOL_ID", toolId.ToString());
            }
            else if (string.IsNullOrEmpty(existingFormToolID) && parsedValue > 0)
            {
                formFeature.SetTextAttribute("FORM_TOOL_ID", toolId.ToString());
            }

            formFeature.SetTextAttribute("FORM_TOOL_NAME", toolName.ToString());

            string existingFormToolName;
            formFeature.GetTextAttribute("AlternativeText", out existingFormToolName);
            // The tool text fills AlternativeText only when it is empty or "None", so a text
            // already present is kept.
            if (string.IsNullOrEmpty(existingFormToolName) || existingFormToolName.Equals("None"))
            {
                if (!string.IsNullOrEmpty(text))
                {
                    formFeature.SetTextAttribute("AlternativeText", text);
                }
            }
        }

        /// <summary>
        /// Writes without any guard, replacing whatever AlternativeText the form already holds.
        /// </summary>
        private static void SetAlternativeTextAttribute(TcSheetMetalForm formFeature, string alternativeText)
        {
            formFeature.SetTextAttribute("AlternativeText", alternativeText);
        }

        #endregion
    }

    #endregion
}
