using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Valdano.DradaRio.Common.Infrastructure.Logging;
using Valdano.DradaRio.CoreComponents.MVVMLib;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SystemFW.Helper;

namespace Valdano.DradaRio.BoostDesign.Tools
{
    /// <summary>
    /// Compares the profiles of selected forms: forms of the same forming type, punch form type,
    /// outline and form parameters have the same profile.
    /// </summary>
    public class TcFormProfileComparisonToolViewModel : TcBaseViewModel
    {
        /// <summary>
        /// The form numbers of each group of forms with the same profile, from the last comparison.
        /// </summary>
        public List<List<int>> SameProfileGroups { get; } = new List<List<int>>();

        public void CompareForms(IEnumerable<TsFormComparisonData> forms)
        {
            SameProfileGroups.Clear();
            var remaining = forms.Where(f => f.Form != null).ToList();
            while (remaining.Any())
            {
                var first = remaining[0];
                var same = remaining.Where(f => HaveSameProfile(first.Form, f.Form)).ToList();
                remaining.RemoveAll(same.Contains);
                SameProfileGroups.Add(same.Select(f => f.FormNumber).OrderBy(n => n).ToList());
            }

            foreach (var group in SameProfileGroups.Where(g => g.Count > 1))
            {
                TcMessageUtility.ReportStatus(string.Join(" = ", group.Select(n => n.ToString(CultureInfo.CurrentCulture))), TeMessageType.Result);
            }
        }

        private static bool HaveSameProfile(TcSheetMetalForm first, TcSheetMetalForm second)
        {
            return first.FormingType == second.FormingType
                   && first.GetPunchFormType() == second.GetPunchFormType()
                   && first.GetFormProfileType() == second.GetFormProfileType()
                   && first.FormParameters.Equals(second.FormParameters);
        }
    }
}
