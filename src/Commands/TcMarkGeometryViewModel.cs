using System.Collections.Generic;
using System.Linq;
using SpaceClaim.Api.V16;
using Valdano.DradaRio.AppFW.BaseFramework.Command;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SpaceClaimInfra.SpaceClaimInfraInterface;

namespace Valdano.DradaRio.BoostDesign.Commands
{
    /// <summary>
    /// Writes the 2D processing type of selected sketch curves and edges as their
    /// "CurveProcessingType" / "EdgeProcessingType" text attribute (marking is "MARK", as the hatch
    /// definition writes it), or removes it so the default processing applies.
    /// </summary>
    public class TcMarkGeometryViewModel
    {
        private const string CurveAttribute = "CurveProcessingType";
        private const string EdgeAttribute = "EdgeProcessingType";

        private static readonly Dictionary<Te2DProcessType, string> sAttributeValues = new Dictionary<Te2DProcessType, string>
        {
            { Te2DProcessType._2dNormal, "MARK" },
            { Te2DProcessType.CutPart, "CUT" },
            { Te2DProcessType.Foil_Removal, "FOIL_REMOVAL" },
            { Te2DProcessType.Invalid, "NONE" },
        };

        /// <summary>
        /// True when something is selected and every selected object is a sketch curve or an edge.
        /// </summary>
        public bool CanExecute(ICollection<IDocObject> selection)
        {
            return selection != null && selection.Any() && selection.All(o => GetAttributeName(o) != null);
        }

        /// <summary>
        /// Sets the processing type on every curve and edge; the default type removes it. With
        /// <paramref name="asCommand"/> the change runs as one undoable modeling command.
        /// </summary>
        public void ExecuteMarkGeometry(IEnumerable<IDocObject> objects, Te2DProcessType processType, bool asCommand)
        {
            var targets = objects.ToList();
            if (processType == Te2DProcessType.Default)
            {
                Run(asCommand, () => Remove(targets));
                return;
            }

            var value = sAttributeValues[processType];
            Run(asCommand, () =>
            {
                foreach (var docObject in targets)
                {
                    var name = GetAttributeName(docObject);
                    if (name != null)
                    {
                        docObject.Master.SetTextAttribute(name, value);
                    }
                }
            });
        }

        /// <summary>
        /// Removes the processing type from every curve and edge, as one undoable command.
        /// </summary>
        public void RemoveProcessingTypeAttribute(IEnumerable<IDocObject> objects)
        {
            var targets = objects.ToList();
            Run(true, () => Remove(targets));
        }

        private static void Remove(IEnumerable<IDocObject> targets)
        {
            foreach (var docObject in targets)
            {
                var name = GetAttributeName(docObject);
                if (name != null)
                {
                    docObject.Master.RemoveTextAttribute(name);
                }
            }
        }

        private static void Run(bool asCommand, System.Action action)
        {
            if (asCommand)
            {
                TcKernel.Execute("MarkGeometry", new TdCommandTask(action));
            }
            else
            {
                action();
            }
        }

        private static string GetAttributeName(IDocObject docObject)
        {
            var master = docObject?.Master;
            return master is DesignCurve ? CurveAttribute : master is DesignEdge ? EdgeAttribute : null;
        }
    }
}
