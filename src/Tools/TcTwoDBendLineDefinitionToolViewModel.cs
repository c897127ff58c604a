/*
 * View model for a tool that marks free-standing selected line curves with bend-line attributes.
 * LineCurves reads the current selection, keeps only line curves, and drops any that share an
 * endpoint with another line in the part. CanExecute asks LineCurves for its result, and
 * AddBendLineAttributes attaches the default values of the bend-line attribute group to the given
 * lines. No state is cached, so every read of LineCurves rescans the selection and the part.
 */
namespace Valdano.DradaRio.BoostDesign.Tools
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Valdano.DradaRio.CoreComponents.Interface.QualityAttribute;
    using Valdano.DradaRio.CoreComponents.MVVMLib;
    using Valdano.DradaRio.SpaceClaimInfra.BaseFramework;
    using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
    using SpaceClaim.Api.V16;
    using SpaceClaim.Api.V16.Geometry;

    internal class TcTwoDBendLineDefinitionToolViewModel : TcBaseViewModel
    {
        /// <summary>
        /// True only when at least one qualifying line is selected and none of them is already a
        /// bend line; each Any re-evaluates LineCurves.
        /// </summary>
        public bool CanExecute()
        {
            var canExecute = false;
           
            if (LineCurves.Any())
            {
                if (!LineCurves.Any(c => c.IsBendLine()))
                {
                    canExecute = true;
                }
            }

            return canExecute;
        }

        /// <summary>
        /// Example: if the selection holds line A-B and the part also has line B-C, A-B shares
        /// point B and is left out.
        /// </summary>
        public IEnumerable<TcLineCurve> LineCurves
        {
            get
            {
                List<IDesignCurve> selectedCurves =
                    Window.ActiveWindow.ActiveContext.Selection.OfType<IDesignCurve>().ToList();
                if (selectedCurves.Any())
                {
                    var selectedLines =
                        selectedCurves.Select(c => TcModelerEntityFactory.Create(c.Master, true) as TcLineCurve).Where(l => l != null).ToList();
                    if (selectedLines.Any())
                    {
                        var partCurves = Tc2DProcessingUtility.GetAllCurvesInPart();
                        // Except takes the selected lines out of the comparison set, using the
                        // equality TcLineCurve defines.
                        List<TcLineCurve> allLines = partCurves.Select(c => TcModelerEntityFactory.Create(c, true) as TcLineCurve).Where(l => l != null).Except(selectedLines).ToList();
                        // Endpoints match only when Point.Equals holds; the returned sequence is
                        // lazy and is recomputed on each enumeration.
                        return
                            selectedLines.Where(
                                lineCurve =>
                                !allLines.Any(
                                    l =>
                                    l.GetStartPoint().Equals(lineCurve.GetStartPoint())
                                    || l.GetStartPoint().Equals(lineCurve.GetEndPoint())
                                    || l.GetEndPoint().Equals(lineCurve.GetStartPoint())
                                    || l.GetEndPoint().Equals(lineCurve.GetEndPoint())));
                    }
                }

                // Returned when nothing is selected or no selected curve is a line.
                return Enumerable.Empty<TcLineCurve>();
            }
        }

        public void AddBendLineAttributes(IEnumerable<TcLineCurve> selectedLines)
        {
            foreach (TcLineCurve line in selectedLines)
            {
                // The group is looked up by the line's runtime type; lines whose type has no
                // bend-line group are skipped.
                TcQualityGroupInfo group =
                    TcMetaInfoProvider.GetAttributeGroups(line.GetType(), string.Empty, false).FirstOrDefault(
                        g => g.GroupID == "VALDANO.DradaRio.BendLineDefinition");
                if (group != null)
                {
                    foreach (TiQualityAttributeSpecification att in @group.GroupElements)
                    {
                        string defaultValue = att.GetDefaultAttributeValue();
                        var attributes = new List<TsQualtityAttribute>();
                        attributes.Add(new TsQualtityAttribute(att.QualityAttribute.Key, defaultValue, att.QualityAttribute.AttributeSpecification));
                        var transientAttributes = attributes;
                        // Each group element is added in its own call, as a one-item list holding
                        // its default value.
                        line.AddAttribute(transientAttributes);
                    }
                }
            }
        }
    }
}
