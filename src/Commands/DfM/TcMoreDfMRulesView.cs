using System.Linq;
using System.Windows.Controls;
using Valdano.DradaRio.SpaceClaimInfra.DFMInfrastructure;

namespace Valdano.DradaRio.BoostDesign.Commands.DfM
{
    /// <summary>
    /// Lists the DfM rules beyond the built-in ones (those read from the rule files).
    /// </summary>
    public class TcMoreDfMRulesView : UserControl
    {
        public TcMoreDfMRulesView()
        {
            Content = new ListBox
            {
                ItemsSource = TcDfMRuleRepository.Instance.AllRules.Where(rule => !rule.IsHardCodedRule).Select(rule => rule.Name).ToList()
            };
        }
    }
}
