/*
 * Turns a raw cut-tool dimension into a display string labelled for the tool type. A static table
 * gives each TeCutToolType a first and a second dimension kind, and Convert picks one of them by
 * the dim2 flag. It then wraps the number in an angle or length unit so it is formatted in user
 * units, and inserts that text into a localized template looked up by the kind's enum name. A tool
 * type missing from the table, or a second dimension declared eNone, produces null instead of
 * text.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Valdano.DradaRio.AppFW.BaseFramework.Units;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.CutLibrary;
using Valdano.DradaRio.SystemFW.Units;
using TcCadViewResources = Valdano.DradaRio.BoostDesign.Resources.CadViewResources;

namespace Valdano.DradaRio.BoostDesign.PunchTools
{
	public class TcDimensionConverter
	{
		/// <summary>
		/// Member names are also resource-key suffixes, so renaming one changes which template
		/// string is found, and that includes the eBoundingBoxWiidth spelling.
		/// </summary>
		internal enum TeCutToolDimensions
		{
			eUnknown = 0,
			eNone = 1,
			eDiameter = 2,
			eLength = 3,
			eWidth = 4,
			eCoreDiameter = 5,
			eBoundingBoxLength = 6,
			eBoundingBoxWiidth = 7,
			eRadius = 8,
			eOpeningAngle = 9,
			eLengthToWidth = 10,
			eMaxFlangeWidth = 11
		}

		/// <summary>
		/// Item1 is the first dimension and Item2 the second; eNone marks a tool type with no
		/// second dimension. A tool type that has no entry here makes Convert return null for both
		/// dimensions.
		/// </summary>
		private static readonly Dictionary<TeCutToolType, Tuple<TeCutToolDimensions, TeCutToolDimensions>>
			MDimensionDecll =
				new Dictionary<TeCutToolType, Tuple<TeCutToolDimensions, TeCutToolDimensions>>
				{
					{TeCutToolType.eRoundPunch, new Tuple<TeCutToolDimensions, TeCutToolDimensions>(TeCutToolDimensions.eDiameter,TeCutToolDimensions.eNone)},
					{TeCutToolType.eRectangularPunch, new Tuple<TeCutToolDimensions, TeCutToolDimensions>(TeCutToolDimensions.eLength,TeCutToolDimensions.eWidth)},
					{TeCutToolType.eTangentNotcher, new Tuple<TeCutToolDimensions, TeCutToolDimensions>(TeCutToolDimensions.eLength,TeCutToolDimensions.eNone)},
					{TeCutToolType.eOpenEndPunch, new Tuple<TeCutToolDimensions, TeCutToolDimensions>(TeCutToolDimensions.eLength,TeCutToolDimensions.eWidth)},
					{TeCutToolType.eRoundAndChip,new Tuple<TeCutToolDimensions, TeCutToolDimensions>(TeCutToolDimensions.eDiameter,TeCutToolDimensions.eCoreDiameter) },
					{TeCutToolType.eShearCut, new Tuple<TeCutToolDimensions, TeCutToolDimensions>(TeCutToolDimensions.eLength,TeCutToolDimensions.eNone) },
					{TeCutToolType.eNibblingTool, new Tuple<TeCutToolDimensions, TeCutToolDimensions>(TeCutToolDimensions.eLength,TeCutToolDimensions.eWidth) },
					{TeCutToolType.eProfileCutting, new Tuple<TeCutToolDimensions, TeCutToolDimensions>(TeCutToolDimensions.eBoundingBoxLength,TeCutToolDimensions.eBoundingBoxWiidth) },
					{TeCutToolType.eConventionalTool, new Tuple<TeCutToolDimensions, TeCutToolDimensions>(TeCutToolDimensions.eDiameter,TeCutToolDimensions.eNone) },
					{TeCutToolType.eEngravingLamp, new Tuple<TeCutToolDimensions, TeCutToolDimensions>(TeCutToolDimensions.eLength,TeCutToolDimensions.eWidth) },
					{TeCutToolType.eEngravingLaserKrs, new Tuple<TeCutToolDimensions, TeCutToolDimensions>(TeCutToolDimensions.eLength,TeCutToolDimensions.eWidth) },
					{TeCutToolType.eSlittingTool, new Tuple<TeCutToolDimensions, TeCutToolDimensions>(TeCutToolDimensions.eRadius,TeCutToolDimensions.eLengthToWidth) },
					{TeCutToolType.eClinchPressingTool, new Tuple<TeCutToolDimensions, TeCutToolDimensions>(TeCutToolDimensions.eRadius,TeCutToolDimensions.eWidth) },
					{TeCutToolType.eBracketClinchTool, new Tuple<TeCutToolDimensions, TeCutToolDimensions>(TeCutToolDimensions.eOpeningAngle,TeCutToolDimensions.eLength) },
					{TeCutToolType.eBracketClinchToolMatrix, new Tuple<TeCutToolDimensions, TeCutToolDimensions>(TeCutToolDimensions.eLength,TeCutToolDimensions.eWidth) },
					{TeCutToolType.eHemmingTool, new Tuple<TeCutToolDimensions, TeCutToolDimensions>(TeCutToolDimensions.eLength,TeCutToolDimensions.eWidth) },
					{TeCutToolType.eRollClinchTool, new Tuple<TeCutToolDimensions, TeCutToolDimensions>(TeCutToolDimensions.eDiameter,TeCutToolDimensions.eNone) },
					{TeCutToolType.eFlangingTool, new Tuple<TeCutToolDimensions, TeCutToolDimensions>(TeCutToolDimensions.eMaxFlangeWidth,TeCutToolDimensions.eNone) },
					{TeCutToolType.eLaserCutKrs, new Tuple<TeCutToolDimensions, TeCutToolDimensions>(TeCutToolDimensions.eDiameter,TeCutToolDimensions.eNone) }
				};

		/// <summary>
		/// The arguments are reordered for convertDimension; dim2 false asks for the first
		/// dimension and true for the second.
		/// </summary>
		public string Convert(double dimension, TeCutToolType toolType, bool dim2)
		{
			return convertDimension(dimension, dim2, toolType);
		}

		private string convertDimension(double dim, bool dim2, TeCutToolType toolType)
		{
			string dimensionString = null;
			Tuple<TeCutToolDimensions, TeCutToolDimensions> dimTuple;
			// This stays eUnknown when the tool type has no table entry, and the check below then
			// turns it into a null result.
			var dimensionDeclaration = TeCutToolDimensions.eUnknown;
			if (MDimensionDecll.TryGetValue(toolType, out dimTuple))
			{
				dimensionDeclaration = dim2 ? dimTuple.Item2 : dimTuple.Item1;
			}
			// Both eNone and eUnknown skip formatting, so callers get null, not an empty string.
			if (dimensionDeclaration != TeCutToolDimensions.eNone &&
				dimensionDeclaration != TeCutToolDimensions.eUnknown)
			{
				TcUnitBase length = null;
				switch (dimensionDeclaration)
				{
					case TeCutToolDimensions.eOpeningAngle:
						// Degrees become radians here, e.g. 90 gives 90 / 180 × π ≈ 1.5708.
						length = new TcAngle(dim / 180.0 * Math.PI);
						break;
					case TeCutToolDimensions.eDiameter:
					case TeCutToolDimensions.eLength:
					case TeCutToolDimensions.eWidth:
					case TeCutToolDimensions.eCoreDiameter:
					case TeCutToolDimensions.eBoundingBoxLength:
					case TeCutToolDimensions.eBoundingBoxWiidth:
					case TeCutToolDimensions.eRadius:
					case TeCutToolDimensions.eLengthToWidth:
					case TeCutToolDimensions.eMaxFlangeWidth:
						// Every other kind is scaled by 1/1000 before it is wrapped, e.g. 12.5
						// becomes 0.0125 for TcLength.
						length = new TcLength(dim / 1000.0);
						break;
				}
				// Every kind that reaches this line has a case above, so length is always set. The
				// N2 fallback (e.g. 12.5 gives "12.50" in the current culture) is used only if
				// FormatUserUnit returns null.
				string shortFormattedLength = length?.FormatUserUnit() ?? dim.ToString("N2");
				var tltDimensionLiteral = new StringBuilder("ToolDimension_");
				tltDimensionLiteral.Append(dimensionDeclaration.ToString());
				// For a round punch's first dimension the key is "ToolDimension_eDiameter".
				var resourceDeclaration = TcCadViewResources.ResourceManager.GetString(tltDimensionLiteral.ToString());
				// The resource is used as a composite format string with the value as argument
				// {0}; when no resource exists, the bare value is returned without a label.
				dimensionString = resourceDeclaration != null
					? string.Format(resourceDeclaration, shortFormattedLength)
					: shortFormattedLength;
			}
			return dimensionString;
		}
	}
}
