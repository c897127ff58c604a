// Replacement for the maker's platform (Valdano.DradaRio.ValdanoTechnologyInfra.ToolFilter): a small working replacement holding only the members the add-in calls.
using System.Collections.Generic;
using System.Linq;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.ToolLibrary;

namespace Valdano.DradaRio.ValdanoTechnologyInfra.ToolFilter
{
    public struct TsSelectedTools
    {
        public int BendingIndex { get; set; }
        public string BendingType { get; set; }
        public IEnumerable<TiLightWeightBendTool> SelectedToolsForBend { get; set; }
        public double BendInnerRadius { get; set; }
    }

    public static class TcToolFilter
    {
        // The tool library replacement reads its data once, so it is its own cache.
        public static TiToolUtilityFacade LightWeightCache(TiToolUtilityFacade facade) => facade;

        // Tools that more bends can use come first for every bend, so that bends share tools (and so tool heights).
        public static IEnumerable<TsSelectedTools> OptimizeToolHeightsForSelectedTools(TiToolUtilityFacade facade, IEnumerable<TsSelectedTools> selectedTools)
        {
            var list = selectedTools.ToList();
            var usage = list.SelectMany(s => (s.SelectedToolsForBend ?? Enumerable.Empty<TiLightWeightBendTool>()).Select(t => t.Name).Distinct())
                .GroupBy(n => n).ToDictionary(g => g.Key, g => g.Count());
            return list.Select(s =>
            {
                s.SelectedToolsForBend = (s.SelectedToolsForBend ?? Enumerable.Empty<TiLightWeightBendTool>()).OrderByDescending(t => usage[t.Name]).ToList();
                return s;
            }).ToList();
        }
    }

    public static class Unfolder
    {
    }
}
