// Replacement for the maker's platform (Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.BendLibrary): a small working replacement holding only the members the add-in calls.
using System.Collections.Generic;
using Valdano.DradaRio.ValdanoTechInfraInterface;

namespace Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.BendLibrary
{
    public enum TeBendDescription
    {
        UpperRoundingElement,
        UpperSegmentRound,
        CustomTool,
        Folding,
        UniversalPunch,
        Hemming,
        Hooking,
        PunchDie,
        Step,
        AirBending,
        Hold,
    }

    // A design tool list ("bend segment list") of the bend library: its name and the tools it holds.
    public interface TiBendSegmentList
    {
        string Name { get; }
        IEnumerable<string> ToolNames { get; }
    }

    public interface TiBendUtilityFacade
    {
        IEnumerable<T> BendInfo<T>();
    }

    public class TsBendAllowanceAssignmentResult
    {
        public bool IsSuccess { get; set; }
        public bool IsUnfoldProper { get; set; }
        public TeCADPartState PartUnfoldState { get; set; }
        public TeUnfoldStrategyType UnfoldStrategyType { get; set; }
    }
}
