/*
 * Extension methods on TcCADBendFeature that pick upper and lower bend tools through a
 * TiBendTechnologyProvider and keep tool and unfold-strategy choices as text attributes on the
 * feature's SheetMetalBend. GetToolTypesForBendFeature goes through GetComputedUpperToolType and
 * GetComputedLowerToolType, which keep a stored tool type when the provider still finds it and
 * otherwise search fallback candidates, reporting warnings and TcProblem entries on the way.
 * GetDefaultToolType and GetDefaultToolTypeOnlyByBendMethodAndBendingType first call
 * SetBendingMethodsForFeature, because their provider queries read the StrBendingMethod it may
 * write. The GetCADFeatureWithToolTypes and GetCadBendFeatureToolTypeInfo variants collect tool
 * names, categories, radii and die data into a TsCADBendFeatureToolTypeInfo. Bumping step settings
 * come from the application settings manager in TcComponentRegistry.
 */
using System;
using System.Collections.Generic;

using System.Linq;

using Valdano.DradaRio.SpaceClaimInfra.SpaceClaimInfraInterface;

using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;
using Valdano.DradaRio.ValdanoTechInfraInterface;
using Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders;
using Valdano.DradaRio.BoostDesign.Tasks;
using Valdano.DradaRio.BoostDesign.Utilities;
using Valdano.DradaRio.CADInfrastructure;
using Valdano.DradaRio.ProcessDataModel;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.ToolLibrary;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.BendLibrary;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.CoreComponents.TaskFramework;
using Valdano.DradaRio.CoreComponents.Interface.TaskFramework;
using Valdano.DradaRio.SystemFW.Helper;
using Valdano.DradaRio.AppFW.BaseFramework.ApplicationSettings;

namespace Valdano.DradaRio.BoostDesign
{
	/// <summary>
	/// The class keeps no state of its own; everything read or written lives on the feature, its
	/// SheetMetalBend, the provider or the registered settings.
	/// </summary>
	internal static class TcCADBendFeatureExtensionForToolType
	{
		/// <summary>
		/// Joggle and Bead bends do not use the geometric radius of the sheet metal bend. They use
		/// the configured "Bend.Bumping.BendStepRadius" instead, and GetDefaultToolType passes this
		/// value on to the tool query.
		/// </summary>
		internal static double GetBendInnerRadius(this TcCADBendFeature cadBendFeature)
		{
			var innerRadius = cadBendFeature.SheetMetalBend.GetBendInnerRadius();
			if (cadBendFeature.BendingType == TeBendingType.Joggle || cadBendFeature.BendingType == TeBendingType.Bead)
			{
				innerRadius = TcComponentRegistry.Instance.GetRegisteredComponent<TiApplicationSettingsManager>()
					.GetValue<double>("Bend.Bumping.BendStepRadius");
			}

			return innerRadius;
		}

		/// <summary>
		/// Each field of paramToSet overrides the feature's value whenever it is not null, so an
		/// empty string in paramToSet also overrides. ToolTypeSetByUser uses IsNullOrEmpty, so that
		/// empty string does not count as a user choice.
		/// </summary>
		internal static TsCADBendFeatureToolTypeInfo GetCADFeatureWithToolTypes(this TcCADBendFeature cadBendFeature,
			TiBendTechnologyProvider toolTypeProvider, TcCADToolTypesTaskParam paramToSet)
		{
			var tupel = new TsCADBendFeatureToolTypeInfo
			{
				CadBendFeature = cadBendFeature,
				UpperToolType = paramToSet.UpperToolType ?? cadBendFeature.UpperToolType,
				LowerToolType = paramToSet.LowerToolType ?? cadBendFeature.LowerToolType,
				UpperToolCategory = paramToSet.UpperToolCategory ?? cadBendFeature.UpperToolCategory,
				LowerToolCategory = paramToSet.LowerToolCategory ?? cadBendFeature.LowerToolCategory,
				ToolTypeSetByUser = (!string.IsNullOrEmpty(paramToSet.LowerToolType) ||
				                     !string.IsNullOrEmpty(paramToSet.UpperToolType))
			};
			var upperToolType = tupel.UpperToolType;
			var upperToolCategory = tupel.UpperToolCategory;
			// When the type or the category equals the NONE resource text, the upper side is
			// cleared completely and no radius is looked up.
			if ((!string.IsNullOrEmpty(upperToolType) && upperToolType == BoostDesign.Resources.CADViewModelResource.UPPER_LOWER_TOOLTYPE_NONE) ||
			    (!string.IsNullOrEmpty(upperToolCategory) && upperToolCategory == BoostDesign.Resources.CADViewModelResource.UPPER_LOWER_TOOLTYPE_NONE)
			)
			{
				tupel.UpperToolType = null;
				tupel.UpperToolCategory = null;
				tupel.UpperBendTool = null;
			}
			else
			{
				// The type name is tried first, and the first matching tool wins and overwrites
				// the category with its own category name. The category search runs only when the
				// name finds nothing. In both branches the chosen tool is kept in upperTool so
				// that the radius lookup below works either way.
				var tools = toolTypeProvider.GetToolsByToolTypename(upperToolType);
				TiLightWeightBendTool upperTool = null;
				if (tools != null && tools.Any())
				{
					upperTool = tools.FirstOrDefault();
					tupel.UpperBendTool = upperTool;
					tupel.UpperToolCategory = upperTool.ToolCategory.Name;
				}
				else if (!string.IsNullOrEmpty(upperToolCategory))
				{
					tools = toolTypeProvider.GetUpperToolsByToolCategoryName(upperToolCategory);
					if (tools.Any())
					{
						upperTool = tools.FirstOrDefault();
						tupel.UpperToolCategory = upperTool.ToolCategory.Name;
					}
				}

				if (upperTool != null)
				{
					tupel.UpperToolRadius = toolTypeProvider.GetToolRadiusByToolType(upperTool.Name).ToMeter();
				}
			}

			var lowerToolType = tupel.LowerToolType;
			var lowerToolCategory = tupel.LowerToolCategory;
			// There are no inner parentheses here, but && binds tighter than ||, so the test
			// groups the same way as the upper-side test above.
			if (!string.IsNullOrEmpty(lowerToolType) && lowerToolType == BoostDesign.Resources.CADViewModelResource.UPPER_LOWER_TOOLTYPE_NONE ||
			    !string.IsNullOrEmpty(lowerToolCategory) && lowerToolCategory == BoostDesign.Resources.CADViewModelResource.UPPER_LOWER_TOOLTYPE_NONE)
			{
				tupel.LowerBendTool = null;
				tupel.LowerToolCategory = null;
				tupel.LowerToolType = null;
			}
			else
			{
				var tools = toolTypeProvider.GetToolsByToolTypename(lowerToolType);
				if (tools != null && tools.Any())
				{
					var lowerTool = tools.FirstOrDefault();
					tupel.LowerBendTool = lowerTool;
					tupel.LowerToolCategory = lowerTool.ToolCategory.Name;
				}
				else if (!string.IsNullOrEmpty(lowerToolCategory))
				{
					tools = toolTypeProvider.GetLowerToolsByToolCategoryName(lowerToolCategory);
					if (tools.Any())
					{
						var lowerTool = tools.FirstOrDefault();
						tupel.LowerBendTool = lowerTool;
						tupel.LowerToolCategory = lowerTool.ToolCategory.Name;
					}
				}

				// The die width, radius, angle and groove values are filled only when a lower tool
				// was resolved; otherwise they keep the values the new struct started with.
				if (tupel.LowerBendTool != null)
				{
					tupel.DieWidth = toolTypeProvider.GetToolWidthByToolType(tupel.LowerBendTool.Name).ToMeter();
					tupel.LowerToolRadius = toolTypeProvider.GetToolRadiusByToolType(tupel.LowerBendTool.Name).ToMeter();
					tupel.DieAngle = toolTypeProvider.GetDieAngleByToolType(tupel.LowerBendTool.Name).ToDegree();
					tupel.GrooveRadius = toolTypeProvider.GetToolGrooveRadius(tupel.LowerBendTool.Name).ToMeter();
					tupel.GrooveGroundWidth = toolTypeProvider.GetToolGrooveWidth(tupel.LowerBendTool.Name).ToMeter();
				}
			}

			// If paramToSet carries no upper type, the feature's stored assignment state is kept;
			// otherwise the text is the enum name of TeToolTypeErrorState.Manual.
			tupel.UpperToolTypeInfo =
				string.IsNullOrEmpty(paramToSet.UpperToolType)
					? cadBendFeature.AssignedUpperToolTypeState
					: TeToolTypeErrorState.Manual.ToString();
			tupel.LowerToolTypeInfo =
				string.IsNullOrEmpty(paramToSet.LowerToolType)
					? cadBendFeature.AssignedLowerToolTypeState
					: TeToolTypeErrorState.Manual.ToString();

			return tupel;
		}

		/// <summary>
		/// reAssignToolType is passed as true, so a stored type that the tool list no longer finds
		/// is replaced, and the fallbacks report through addProblem. Names fall back to
		/// string.Empty when a side resolves to no tool.
		/// </summary>
		internal static TsToolTypePair GetToolTypesForBendFeature(this TcCADBendFeature cadBendFeature,
			TiBendTechnologyProvider toolTypeProvider, TcMaterial material, double flangeLength, double lengthOfCumulatedBendZoneAndFlanges, bool considerInnerContours, System.Action<TcProblem> addProblem)
		{
			var toolTypes = new TsToolTypePair
			{
				UpperToolType = GetComputedUpperToolType(cadBendFeature, toolTypeProvider, material, flangeLength, considerInnerContours, true, addProblem),
				LowerToolType = GetComputedLowerToolType(cadBendFeature, toolTypeProvider, material, flangeLength, lengthOfCumulatedBendZoneAndFlanges, considerInnerContours, true, addProblem)
			};

			toolTypes.UpperToolTypeName = toolTypes.UpperToolType != null ? toolTypes.UpperToolType.Name : string.Empty;
			toolTypes.LowerToolTypeName = toolTypes.LowerToolType != null ? toolTypes.LowerToolType.Name : string.Empty;
			return toolTypes;
		}

		/// <summary>
		/// This variant ignores the stored tool types. It takes the first default candidate for
		/// each side and reports no problems.
		/// </summary>
		internal static TsToolTypePair GetToolTypesForBendFeatureGad(this TcCADBendFeature cadBendFeature,
			TiBendTechnologyProvider toolTypeProvider, TcMaterial material, double flangeLength, double lengthOfCumulatedBendZoneAndFlanges, bool considerInnerContours)
		{
			var toolTypes = new TsToolTypePair
			{
				UpperToolType =
					cadBendFeature.GetUpperToolType(toolTypeProvider, material, flangeLength, considerInnerContours)
						.FirstOrDefault(),
				LowerToolType =
					cadBendFeature.GetLowerToolType(toolTypeProvider, material, flangeLength, considerInnerContours, lengthOfCumulatedBendZoneAndFlanges)
						.FirstOrDefault()
			};

			toolTypes.UpperToolTypeName = toolTypes.UpperToolType != null ? toolTypes.UpperToolType.Name : string.Empty;
			toolTypes.LowerToolTypeName = toolTypes.LowerToolType != null ? toolTypes.LowerToolType.Name : string.Empty;
			return toolTypes;
		}

		internal static IEnumerable<TiLightWeightBendTool> GetLowerToolType(this TcCADBendFeature cadBendFeature,
			TiBendTechnologyProvider toolTypeProvider, TcMaterial material, double flangeLength, bool considerInnerContours, double lengthOfBendZoneAndFlanges)
		{
			// The cumulated bend-zone-and-flange length is forwarded only for lower tools.
			return GetDefaultToolType(cadBendFeature, toolTypeProvider, material, flangeLength, considerInnerContours, lengthOfBendZoneAndFlanges, TeToolType.Lower);
		}

		internal static IEnumerable<TiLightWeightBendTool> GetUpperToolType(this TcCADBendFeature cadBendFeature,
			TiBendTechnologyProvider toolTypeProvider, TcMaterial material, double flangeLength, bool considerInnerContours)
		{
			// Upper tool queries always pass 0 as the bend-zone-and-flange length.
			return GetDefaultToolType(cadBendFeature, toolTypeProvider, material, flangeLength, considerInnerContours, 0, TeToolType.Upper);
		}

		/// <summary>
		/// Builds the info from plain type names. The provider supplies the category and the
		/// dimensions, and the feature's stored category fills in whenever the provider gives an
		/// empty category or no name was passed.
		/// </summary>
		internal static TsCADBendFeatureToolTypeInfo GetCadBendFeatureToolTypeInfo(this TcCADBendFeature cadBendFeature,
			TiBendTechnologyProvider toolTypeProvider, string upperToolTypeName, string lowerToolTypeName)
		{
			var tupel = new TsCADBendFeatureToolTypeInfo
			{
				UpperToolType = upperToolTypeName,
				LowerToolType = lowerToolTypeName
			};

			if (!string.IsNullOrEmpty(tupel.UpperToolType))
			{
				tupel.UpperToolCategory = toolTypeProvider.GetToolCategoryByToolTypeName(tupel.UpperToolType);
				tupel.UpperToolRadius = toolTypeProvider.GetToolRadiusByToolType(tupel.UpperToolType).ToMeter();
			}

			if (string.IsNullOrEmpty(tupel.UpperToolCategory))
				tupel.UpperToolCategory = cadBendFeature.UpperToolCategory;

			if (!string.IsNullOrEmpty(tupel.LowerToolType))
			{
				// Die data is read only when a lower type name is present; otherwise those fields
				// keep their defaults.
				tupel.LowerToolCategory = toolTypeProvider.GetToolCategoryByToolTypeName(tupel.LowerToolType);
				tupel.DieWidth = toolTypeProvider.GetToolWidthByToolType(tupel.LowerToolType).ToMeter();
				tupel.LowerToolRadius = toolTypeProvider.GetToolRadiusByToolType(tupel.LowerToolType).ToMeter();
				tupel.DieAngle = toolTypeProvider.GetDieAngleByToolType(tupel.LowerToolType).ToDegree();
				tupel.GrooveRadius = toolTypeProvider.GetToolGrooveRadius(tupel.LowerToolType).ToMeter();
				tupel.GrooveGroundWidth = toolTypeProvider.GetToolGrooveWidth(tupel.LowerToolType).ToMeter();
			}

			if (string.IsNullOrEmpty(tupel.LowerToolCategory))
				tupel.LowerToolCategory = cadBendFeature.LowerToolCategory;

			// The unfold strategy is copied only when the USER_UPDATED_FEATURE marker is set, so
			// that only user-chosen strategies travel with the info.
			if (cadBendFeature.IsModifiedByUser())
			{
				tupel.IsUserModifiedUnfoldStrategy = true;
				tupel.UnfoldStrategy = cadBendFeature.UnfoldStrategyType;
			}

			tupel.CadBendFeature = cadBendFeature;

			return tupel;
		}


		/// <summary>
		/// This overload uses a precomputed TsToolTypePair with a separate provider for each side.
		/// The error states of the pair become the info strings whatever tools end up chosen.
		/// </summary>
		internal static TsCADBendFeatureToolTypeInfo GetCadBendFeatureToolTypeInfo(this TcCADBendFeature cadBendFeature,
			string upperToolTypeName, string lowerToolTypeName, TsToolTypePair toolTypePairData, IEnumerable<TiLightWeightBendToolLower> lowerTools)
		{
			var upperToolTypeProvider = toolTypePairData.UpperToolTypeProvider;
			var lowerToolTypeProvider = toolTypePairData.LowerToolTypeProvider;

			var tupel = new TsCADBendFeatureToolTypeInfo
			{
				UpperToolType = upperToolTypeName,
				LowerToolType = lowerToolTypeName,	
				UpperToolTypeInfo = toolTypePairData.UpperToolErrorState.ToString(),
				LowerToolTypeInfo = toolTypePairData.LowerToolErrorState.ToString()
			};

			if (!string.IsNullOrEmpty(tupel.UpperToolType))
			{
				// The upperToolTypeName argument only decides whether this block runs. The tool
				// and the name are then taken from toolTypePairData, so a different name in the
				// argument is replaced.
				tupel.UpperBendTool = toolTypePairData.UpperToolType;
				tupel.UpperToolType = toolTypePairData.UpperToolTypeName;
				// The category comes from the pair's UpperToolTypes list by exact name match; the
				// result is empty when the name is not in that list.
				tupel.UpperToolCategory = GetToolCategoryByToolTypeName(toolTypePairData.UpperToolTypes, tupel.UpperToolType);
				tupel.UpperToolRadius = upperToolTypeProvider.GetToolRadiusByToolType(tupel.UpperToolType).ToMeter();
				tupel.IsRadiusBendTool = toolTypePairData.UpperToolType is TiLightWeightBendToolRadius;
			}

			// Unlike the other overload, the stored category fills in only when an upper type name
			// exists, so an empty upper side stays without a category.
			if (string.IsNullOrEmpty(tupel.UpperToolCategory) && !string.IsNullOrEmpty(tupel.UpperToolType))
				tupel.UpperToolCategory = cadBendFeature.UpperToolCategory;

			if (!string.IsNullOrEmpty(tupel.LowerToolType))
			{
				TiLightWeightBendTool lowerTool = null;
				tupel.LowerToolType = lowerToolTypeName;
				
				// A tool in lowerTools whose name matches is preferred; the first match wins.
				// Example: lowerToolTypeName "A" with no "A" in lowerTools and "B" in the pair
				// gives LowerToolType "B" and the tool of the pair.
				if (lowerTools != null && lowerTools.Any())
				{
					lowerTool = lowerTools.Where(t => t.Name == lowerToolTypeName).FirstOrDefault();
				}

				if (lowerTool == null)
				{
					tupel.LowerToolType = toolTypePairData.LowerToolTypeName;
					lowerTool = toolTypePairData.LowerToolType;
				}

				tupel.LowerBendTool = lowerTool;
				// The name is read again from the chosen tool, so the result always matches
				// LowerBendTool; it is empty when neither source gave a tool.
				tupel.LowerToolType = lowerTool != null ? lowerTool.Name : string.Empty;

				if (!string.IsNullOrEmpty(tupel.LowerToolType))
				{
					tupel.LowerToolCategory = lowerTool.ToolCategory.Name;
				}

				// The die dimensions are read through the lower-side provider of the pair by the
				// final resolved name.
				tupel.DieWidth = lowerToolTypeProvider.GetToolWidthByToolType(tupel.LowerToolType).ToMeter();
				tupel.LowerToolRadius = lowerToolTypeProvider.GetToolRadiusByToolType(tupel.LowerToolType).ToMeter();
				tupel.DieAngle = lowerToolTypeProvider.GetDieAngleByToolType(tupel.LowerToolType).ToDegree();
				tupel.GrooveRadius = lowerToolTypeProvider.GetToolGrooveRadius(tupel.LowerToolType).ToMeter();
				tupel.GrooveGroundWidth = lowerToolTypeProvider.GetToolGrooveWidth(tupel.LowerToolType).ToMeter();
			}

			if (string.IsNullOrEmpty(tupel.LowerToolCategory) && !string.IsNullOrEmpty(tupel.LowerToolType))
				tupel.LowerToolCategory = cadBendFeature.LowerToolCategory;

			if (cadBendFeature.IsModifiedByUser())
			{
				tupel.IsUserModifiedUnfoldStrategy = true;
				tupel.UnfoldStrategy = cadBendFeature.UnfoldStrategyType;
			}

			tupel.CadBendFeature = cadBendFeature;

			return tupel;
		}

		internal static void SetUnfoldStrategyType(this TcCADBendFeature cadBendFeature, string unfoldStrategyType)
		{
			// Passing null or an empty string removes BEND_ALLOWANCE_TYPE instead of storing an
			// empty value.
			SetTextAttribute(cadBendFeature, "BEND_ALLOWANCE_TYPE", unfoldStrategyType);
		}

		internal static void SetIsModifiedByUser(this TcCADBendFeature cadBendFeature)
		{
			// The stored value must stay exactly "CAD_FEATURE_UNFOLD_STRATEGY", because
			// IsModifiedByUser compares against that string.
			SetTextAttribute(cadBendFeature, "USER_UPDATED_FEATURE", "CAD_FEATURE_UNFOLD_STRATEGY");
		}

		internal static void RemoveIsModifiedByUser(this TcCADBendFeature cadBendFeature)
		{
			// The attribute is removed directly, whatever value it held.
			cadBendFeature.SheetMetalBend.RemoveTextAttribute("USER_UPDATED_FEATURE");
		}

		internal static void SetInvalidUpperToolType(this TcCADBendFeature cadBendFeature, string invalidUpperToolType)
		{
			// The given state text is stored under ASSIGNED_UPPER_TOOL_TYPE_STATE; a null or empty
			// text removes the attribute.
			SetTextAttribute(cadBendFeature, "ASSIGNED_UPPER_TOOL_TYPE_STATE", invalidUpperToolType);
		}

		internal static void SetInvalidLowerToolType(this TcCADBendFeature cadBendFeature, string invalidLowerToolType)
		{
			// The lower counterpart, using ASSIGNED_LOWER_TOOL_TYPE_STATE.
			SetTextAttribute(cadBendFeature, "ASSIGNED_LOWER_TOOL_TYPE_STATE", invalidLowerToolType);
		}

		internal static void SetBendSteps(this TcCADBendFeature cadBendFeature)
		{
			// Only step counts of 1 or less are touched, so a bend that already has several steps
			// keeps them. Example: a Joggle in the Bending work step with the setting at 3 gets 3
			// steps; with the setting at 0 or below, or in any other work step, it gets 1.
			if (cadBendFeature.SheetMetalBend.BendSteps <= 1)
			{
				if (cadBendFeature.BendingType == TeBendingType.Joggle || cadBendFeature.BendingType == TeBendingType.Bead)
				{
					int bendSteps = 1;
					if (cadBendFeature.WorkStep == TeWorkStep.Bending)
					{
						int bumpSteps = TcComponentRegistry.Instance.GetRegisteredComponent<TiApplicationSettingsManager>()
																	.GetValue<int>("Bend.Bumping.BendSteps");
						if (bumpSteps > 0)
							bendSteps = bumpSteps;
					}
					cadBendFeature.SheetMetalBend.BendSteps = bendSteps;
				}
			}
		}

		internal static void SetBendingMethodsForFeature(this TcCADBendFeature cadBendFeature,
			TiBendTechnologyProvider bendTechProvider)
		{
			IEnumerable<string> strBendingMethods;
			// The included angle is only used by the provider query in the default branch.
			var includedAngle = cadBendFeature.SheetMetalBend.GetBendIncludedAngle();
			switch (cadBendFeature.BendingType)
			{
				case TeBendingType.Hem:
					// For a hem, the hem style also becomes the feature's StrBendingMethod right
					// away.
					strBendingMethods = new List<string> { cadBendFeature.SheetMetalBend.GetHemStyle().ToString() };
					cadBendFeature.StrBendingMethod = cadBendFeature.SheetMetalBend.GetHemStyle().ToString();
					break;
				//Joggle must be set to "AIR_BENDING"
				//Bead must be set to "AIR_BENDING"
				case TeBendingType.Joggle:
				case TeBendingType.Bead:
					strBendingMethods = new List<string> { "AIR_BENDING" };
					break;
				default:
					// Any bending type not named above asks the provider which methods fit the
					// included angle.
					strBendingMethods = bendTechProvider.BendingMethods(includedAngle);
					break;
			}

			// A method already set on a BendingZ feature is kept. Otherwise the provider's list
			// must contain "COINING", because First throws InvalidOperationException when no
			// element matches.
			if (cadBendFeature.BendingType == TeBendingType.BendingZ && string.IsNullOrEmpty(cadBendFeature.StrBendingMethod))
			{
				cadBendFeature.StrBendingMethod = strBendingMethods.First(bendingMethod => bendingMethod == "COINING");
			}
		}

		internal static void SetLowerToolCategory(this TcCADBendFeature cadBendFeature, string lowerToolCategory)
		{
			// Category setters store the given text as is, and do not map the NONE placeholder.
			SetTextAttribute(cadBendFeature, "LOWER_TOOL_GROUP", lowerToolCategory);
		}

		internal static void SetLowerToolType(this TcCADBendFeature cadBendFeature, string lowerToolType)
		{
			// The NONE placeholder shown in the UI becomes null here, so the attribute is removed
			// instead of storing that text.
			if (lowerToolType == BoostDesign.Resources.CADViewModelResource.UPPER_LOWER_TOOLTYPE_NONE)
				lowerToolType = null;
			SetTextAttribute(cadBendFeature, "LOWER_TOOL_TYPE", lowerToolType);
		}

		internal static void SetTextAttributesOnCadFeature(this TcCADBendFeature cadBendFeature)
		{
			// Writes all five values in one call, so any of them left unset on the feature goes to
			// the utility unchanged.
			TcSheetMetalUtils.SetToolGroupAttibute(cadBendFeature.SheetMetalBend, cadBendFeature.UpperToolCategory, cadBendFeature.LowerToolCategory, cadBendFeature.UpperToolType, cadBendFeature.LowerToolType, cadBendFeature.StrBendingMethod);
		}

		internal static void SetUpperToolCategory(this TcCADBendFeature cadBendFeature, string upperToolCategory)
		{
			SetTextAttribute(cadBendFeature, "UPPER_TOOL_GROUP", upperToolCategory);
		}

		internal static void SetUpperToolType(this TcCADBendFeature cadBendFeature, string upperToolType)
		{
			// Same NONE-to-null mapping as SetLowerToolType, so UPPER_TOOL_TYPE is removed for
			// NONE.
			if (upperToolType == BoostDesign.Resources.CADViewModelResource.UPPER_LOWER_TOOLTYPE_NONE)
				upperToolType = null;
			SetTextAttribute(cadBendFeature, "UPPER_TOOL_TYPE", upperToolType);
		}

		internal static bool IsModifiedByUser(this TcCADBendFeature cadBendFeature)
		{
			string isModfied;
			var result = false;
			// The bool returned by TryGetTextAttribute is ignored, and a missing attribute gives a
			// null or empty value, which yields false.
			cadBendFeature.SheetMetalBend.TryGetTextAttribute("USER_UPDATED_FEATURE", out isModfied);
			// The comparison is exact and case-sensitive; any other value counts as not modified.
			if (!string.IsNullOrEmpty(isModfied) && isModfied.Equals("CAD_FEATURE_UNFOLD_STRATEGY"))
			{
				result = true;
			}
			return result;
		}

		/// <summary>
		/// The stored lower type is looked up in the tool list, then through GetLowerToolTypes. A
		/// hit with a non-empty type is returned as is. A stored type that is empty, or a missed
		/// one when reassigning, goes through the fallback below.
		/// </summary>
		private static TiLightWeightBendTool GetComputedLowerToolType(TcCADBendFeature cadBendFeature, TiBendTechnologyProvider toolTypeProvider, TcMaterial material, double flangeLength, double lengthOfCumulatedBendZone, bool considerInnerContours, bool reAssignToolType, Action<TcProblem> addProblem)
		{
			var toolType = cadBendFeature.LowerToolType;
			var firstOrDefault = toolTypeProvider.GetToolsByToolTypename(toolType).FirstOrDefault();
			if (firstOrDefault == null)
			{
				firstOrDefault = toolTypeProvider.GetLowerToolTypes(toolType).FirstOrDefault();
			}
			var toolTypePair = firstOrDefault;
			var toolNotFoundProblemTaskTypeIdentification = new TcTaskTypeIdentification("Tool_Not_Found_In_Tool_List");
			var toolNotFoundForZParameterProblemTaskTypeIdentification = new TcTaskTypeIdentification("No_Appropriate_Z_Tool_Found_In_Tool_List");
			var reAssignToolAfterDelete = (reAssignToolType && toolTypePair == null);
			//To assign an appropriate lower tool/die(Z, U, V) in case the tool type has been deleted after opening the part/design
			if (string.IsNullOrEmpty(toolType) || reAssignToolAfterDelete)
			{
				// An empty stored type leaves this list empty, so the method returns null rather
				// than a default tool. A stored type that neither cache nor unfiltered lookup
				// knows also ends in null, with no problem reported.
				IEnumerable<TiLightWeightBendTool> tools = new List<TiLightWeightBendTool>();
				if (!string.IsNullOrEmpty(toolType))
				{
					var tool = toolTypeProvider.GetToolByNameFromCache(toolType).FirstOrDefault();
					if (tool == null)
					{
						tool = toolTypeProvider.GetLowerToolWithoutRespectToToolList(toolType).FirstOrDefault();
					}
					if (tool != null)
					{
						// For Z bends the replacement is the next best joggle tool for the old
						// finished height, with false selecting the lower side. The method returns
						// here, after a warning for a height change or a missing tool.
						if (cadBendFeature.BendingType == TeBendingType.BendingZ)
						{
							var teToolTypes = tool as TiLightWeightBendToolZBend;
							if (teToolTypes != null)
								toolTypePair = toolTypeProvider.GetNextBestJoggleTool(teToolTypes.HeightFinishedZ, false);

							var joggle = toolTypePair as TiLightWeightBendToolZBend;
							//Add Warning message if height of the new tool is not equal to previous tool
							if (joggle != null && joggle.HeightFinishedZ != teToolTypes.HeightFinishedZ)
							{
								TcMessageUtility.ReportStatus(23311169, Common.Infrastructure.Logging.TeMessageType.Warning, toolType, toolTypeProvider.ToolListFilterName);
								var problem = new TcProblem(toolNotFoundForZParameterProblemTaskTypeIdentification, new List<string> { toolType, toolTypeProvider.ToolListFilterName },
														new TcCADParam(default(IEnumerable<TcPDMObject>), 0, toolType));
								addProblem(problem);
							}
							//Add Warning while opening the part, if the tool in VR database does not exist in VPB tab tool list
							if (joggle == null)
							{
								TcMessageUtility.ReportStatus(23311152, Common.Infrastructure.Logging.TeMessageType.Warning, toolType, toolTypeProvider.ToolListFilterName);
								var problem = new TcProblem(toolNotFoundProblemTaskTypeIdentification, new List<string> { toolType, toolTypeProvider.ToolListFilterName },
														new TcCADParam(default(IEnumerable<TcPDMObject>), 0, toolType));
								addProblem(problem);
							}
							return toolTypePair;
						}
						
						// Other bends try candidates in order: dies of the same width, then
						// default tools filtered by full geometry and material, then tools chosen
						// only by bending method and type. Each later stage runs only when the one
						// before it found nothing.
						var teLowerToolTypes = tool as TiLightWeightBendToolLower;
						if (teLowerToolTypes != null)
						{
							tools = toolTypeProvider.GetLowerToolsByDieWidth(teLowerToolTypes.ToolWidth).ToList();
						}
						if (!tools.Any())
						{
							tools = GetDefaultToolType(cadBendFeature, toolTypeProvider, material, flangeLength, considerInnerContours, lengthOfCumulatedBendZone, TeToolType.Lower).ToList();
							//Special case: Die width - Tool list doesn't contains die width
							TcMessageUtility.ReportStatus(23311124, Common.Infrastructure.Logging.TeMessageType.Warning);
						}
						if (!tools.Any())
						{
							// Only this last fallback reports the tool as missing from the tool
							// list through addProblem.
							tools = GetDefaultToolTypeOnlyByBendMethodAndBendingType(cadBendFeature, toolTypeProvider, TeToolType.Lower).ToList();
							TcMessageUtility.ReportStatus(23311152, Common.Infrastructure.Logging.TeMessageType.Warning, toolType, toolTypeProvider.ToolListFilterName);
							var problem = new TcProblem(toolNotFoundProblemTaskTypeIdentification, new List<string> { toolType, toolTypeProvider.ToolListFilterName },
													new TcCADParam(default(IEnumerable<TcPDMObject>), 0, toolType));
							addProblem(problem);
						}
					}					
				}
				// The first candidate wins, and the result is null when every stage was empty.
				toolTypePair = tools.FirstOrDefault();
			}
			return toolTypePair;
		}


		/// <summary>
		/// Mirrors the lower-side logic, with upper-specific candidate searches and a filter on
		/// bend description.
		/// </summary>
		private static TiLightWeightBendTool GetComputedUpperToolType(TcCADBendFeature cadBendFeature, TiBendTechnologyProvider toolTypeProvider, TcMaterial material, double flangeLength,bool considerInnerContours, bool reAssignToolType, Action<TcProblem> addProblem)
		{
			var toolType = cadBendFeature.UpperToolType;
			var upperToolTypes = toolTypeProvider.GetToolsByToolTypename(toolType);
			// The GetUpperToolTypes fallback runs only when the first lookup returns null; an
			// empty result is kept as it is.
			if (upperToolTypes == null)
			{
				var toolTypes = toolTypeProvider.GetUpperToolTypes(toolType);
				upperToolTypes = toolTypes;
			}
			var teToolTypes = upperToolTypes;
			var toolNotFoundProblemTaskTypeIdentification = new TcTaskTypeIdentification("Tool_Not_Found_In_Tool_List");
			var toolNotFoundForZParameterProblemTaskTypeIdentification = new TcTaskTypeIdentification("No_Appropriate_Z_Tool_Found_In_Tool_List");
			TiLightWeightBendTool toolTypePair = null;
			if (teToolTypes != null)
			{
				// Tools described as Step, AirBending or Hold are skipped. A stored type that
				// matches only such tools therefore counts as missing and is reassigned.
				toolTypePair = teToolTypes.Where(bendTool => !bendTool.BendDescription.Equals(TeBendDescription.Step) && !bendTool.BendDescription.Equals(TeBendDescription.AirBending) && !bendTool.BendDescription.Equals(TeBendDescription.Hold)).FirstOrDefault();
			}
			var reAssignToolAfterDelete = (reAssignToolType && toolTypePair == null);
			//To assign an appropriate upper tool in case the tool type has been deleted after opening the part/design
			if (string.IsNullOrEmpty(toolType) || reAssignToolAfterDelete)
			{
				IEnumerable<TiLightWeightBendTool> tools = new List<TiLightWeightBendTool>();
				if (!string.IsNullOrEmpty(toolType))
				{
					var tool = toolTypeProvider.GetToolByNameFromCache(toolType).FirstOrDefault();
					if(tool == null)
					{
						tool = toolTypeProvider.GetUpperToolWithoutRespectToToolList(toolType).FirstOrDefault();
					}
					if (tool != null)
					{
						if (cadBendFeature.BendingType == TeBendingType.BendingZ)
						{
							var teToolTypes1 = tool as TiLightWeightBendToolZBend;
							if (teToolTypes1 != null)
								toolTypePair = toolTypeProvider.GetNextBestJoggleTool(teToolTypes1.HeightFinishedZ, true);

							var joggle = toolTypePair as TiLightWeightBendToolZBend;
							//Add warning message if the height of the new tool is not equal to height of the previous tool
							if (joggle != null && joggle.HeightFinishedZ != teToolTypes1.HeightFinishedZ)
							{
								TcMessageUtility.ReportStatus(23311169, Common.Infrastructure.Logging.TeMessageType.Warning, toolType, toolTypeProvider.ToolListFilterName);
								var problem = new TcProblem(toolNotFoundForZParameterProblemTaskTypeIdentification, new List<string> { toolType, toolTypeProvider.ToolListFilterName },
														new TcCADParam(default(IEnumerable<TcPDMObject>), 0, toolType));
								addProblem(problem);
							}
							//Add Warning while opening the part, if the tool in VR database does not exist in VPB tab tool list
							if (joggle == null)
							{
								TcMessageUtility.ReportStatus(23311152, Common.Infrastructure.Logging.TeMessageType.Warning, toolType, toolTypeProvider.ToolListFilterName);
								var problem = new TcProblem(toolNotFoundProblemTaskTypeIdentification, new List<string> { toolType, toolTypeProvider.ToolListFilterName },
														new TcCADParam(default(IEnumerable<TcPDMObject>), 0, toolType));
								addProblem(problem);
							}
							return toolTypePair;
						}
						// Non-Z candidates are tried in order: upper tools of the same category,
						// then upper tools of the same radius, then filtered defaults, then tools
						// chosen only by method and type.
						var teToolTypes2 = tool as TiLightWeightBendToolUpper;
						if (teToolTypes2 != null)
						{
							tools = toolTypeProvider.GetUpperToolsByToolCategoryName(teToolTypes2.ToolCategory.Name).ToList();
						}
						if (!tools.Any() && teToolTypes2 != null)
						{
							tools = toolTypeProvider.GetUpperToolsByRadius(teToolTypes2.ToolRadius).ToList();
						}
						if (!tools.Any())
						{
							tools = GetDefaultToolType(cadBendFeature, toolTypeProvider, material, flangeLength, considerInnerContours, 0, TeToolType.Upper).ToList();
							// This warning marks that defaults were used because neither the
							// category search nor the radius search found a tool.
							TcMessageUtility.ReportStatus(23311125, Common.Infrastructure.Logging.TeMessageType.Warning);
						}
						if (!tools.Any())
						{
							tools = GetDefaultToolTypeOnlyByBendMethodAndBendingType(cadBendFeature, toolTypeProvider, TeToolType.Upper).ToList();
							TcMessageUtility.ReportStatus(23311152, Common.Infrastructure.Logging.TeMessageType.Warning, toolType, toolTypeProvider.ToolListFilterName);
							var problem = new TcProblem(toolNotFoundProblemTaskTypeIdentification, new List<string> { toolType, toolTypeProvider.ToolListFilterName },
													new TcCADParam(default(IEnumerable<TcPDMObject>), 0, toolType));
							addProblem(problem);
						}
						toolTypePair = tools.FirstOrDefault();
					}
				}
			}
			return toolTypePair;
		}

		private static IEnumerable<TiLightWeightBendTool> GetDefaultToolType(TcCADBendFeature cadBendFeature, TiBendTechnologyProvider toolTypeProvider, TcMaterial material, double flangeLength,bool considerInnerContours,double lengthOfBendZoneAndFlanges , TeToolType teToolType)
		{
			// This call must come first, since it may set StrBendingMethod, which the query below
			// reads.
			cadBendFeature.SetBendingMethodsForFeature(toolTypeProvider);
			var bEEnableToolFiltering = false;
			// Tool filtering stays off unless the setting "Bend.ToolingPlan.EnableToolFiltering"
			// can be read.
			TcComponentRegistry.Instance.GetRegisteredComponent<TiApplicationSettingsManager>().TryGetValue<bool>("Bend.ToolingPlan.EnableToolFiltering", out bEEnableToolFiltering);
            
			// The query gets the bend geometry, the material data and the lengths. ToList runs it
			// once, so later Any and FirstOrDefault calls do not query again.
			return toolTypeProvider.GetToolTypes(teToolType,
															cadBendFeature.StrBendingMethod,
															cadBendFeature.StrBendingType,
															cadBendFeature.GetBendInnerRadius(),
															cadBendFeature.SheetMetalBend.GetJoggleHeight(),
															cadBendFeature.SheetMetalBend.GetBendIncludedAngle(),
															material.Name,
															material.Thickness.Value,
															material.TensileStrengthMax,
															cadBendFeature.Length.Value,
															flangeLength,
															considerInnerContours,
															bEEnableToolFiltering,
															lengthOfBendZoneAndFlanges).ToList();
		}

		private static IEnumerable<TiLightWeightBendTool> GetDefaultToolTypeOnlyByBendMethodAndBendingType(TcCADBendFeature cadBendFeature, TiBendTechnologyProvider toolTypeProvider, TeToolType teToolType)
		{
			cadBendFeature.SetBendingMethodsForFeature(toolTypeProvider);
			// The bool argument is true for upper tools; no geometry or material narrows this
			// search.
			return toolTypeProvider.GetUnfilteredToolTypes((teToolType == TeToolType.Upper),
															cadBendFeature.StrBendingMethod,
															cadBendFeature.StrBendingType).ToList();
		}

		private static void SetTextAttribute(TcCADBendFeature cadBendFeature, string attributeName, string attributeValue)
		{
			// Null or empty values remove the attribute, so callers clear a setting by passing
			// null.
			if (string.IsNullOrEmpty(attributeValue))
			{
				cadBendFeature.SheetMetalBend.RemoveTextAttribute(attributeName);
				return;
			}

			cadBendFeature.SheetMetalBend.SetTextAttribute(attributeName, attributeValue);
		}

		private static string GetToolCategoryByToolTypeName(IEnumerable<TiLightWeightBendTool> toolTypes, string toolTypeName)
		{
			// Scans the list in order and takes the category of the first tool whose name is
			// exactly equal; the result is an empty string when no tool matches.
			var toolCategory = string.Empty;
			foreach (var tuple in
			toolTypes.Select((tool, i) => new
			{
				teToolTypes = tool,
				Index = i
			}))
			{
				var item = tuple.teToolTypes;

				if (item.Name.Equals(toolTypeName))
				{
					toolCategory = item.ToolCategory.Name;
					break;
				}
			}

			return toolCategory;
		}
	}

}
