// Replacement for the maker's platform (Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.ToolLibrary): a small working replacement holding only the members the add-in calls.
using System;
using System.Collections.Generic;
using System.Linq;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.BendLibrary;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.Foundation;
using Valdano.DradaRio.SpaceClaimInfra.SpaceClaimInfraInterface;

namespace Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.ToolLibrary
{
    public class TcNamedItem
    {
        public TcNamedItem(string name)
        {
            Name = name;
        }

        public string Name { get; }

        // The bend method this name stands for, when it is one; null otherwise.
        public TeBendMethod? EnumName => Enum.TryParse(Name, true, out TeBendMethod value) ? value : (TeBendMethod?)null;

        public override string ToString() => Name;
    }

    // The bend description of a tool; it equals its TeBendDescription value as well as another description.
    public class TcBendDescription
    {
        public TcBendDescription(TeBendDescription enumName)
        {
            EnumName = enumName;
        }

        public TeBendDescription EnumName { get; }

        public override bool Equals(object obj) =>
            obj is TeBendDescription value ? value == EnumName : obj is TcBendDescription other && other.EnumName == EnumName;

        public override int GetHashCode() => EnumName.GetHashCode();

        public override string ToString() => EnumName.ToString();
    }

    public interface TiLightWeightBendTool
    {
        string Name { get; }
        TcBendDescription BendDescription { get; }
        TcNamedItem DefaultBendMethod { get; }
        TcNamedItem ToolCategory { get; }
        TcNamedItem BendToolPosition { get; }
        TcLengthQuantity WorkingHeight { get; }
    }

    public interface TiLightWeightBendToolUpper : TiLightWeightBendTool
    {
        TcAngleQuantity Angle { get; }
        TcLengthQuantity ToolRadius { get; }
    }

    public interface TiLightWeightBendToolRadius : TiLightWeightBendToolUpper
    {
    }

    public interface TiLightWeightBendToolLower : TiLightWeightBendTool
    {
        TcLengthQuantity ToolWidth { get; }
        TcAngleQuantity ToolAngle { get; }
        TcLengthQuantity GrooveRadius { get; }
        TcLengthQuantity GrooveWidth { get; }
    }

    public interface TiLightWeightBendToolZBend : TiLightWeightBendTool
    {
        TcLengthQuantity DieWidth { get; }
        TcLengthQuantity HeightFinishedZ { get; }
    }

    public interface TiToolUtilityFacade
    {
        IEnumerable<TiLightWeightBendTool> GetLightWeightBendTools();
        IEnumerable<TiLightWeightBendTool> GetLightWeightBendToolsByToolList(string toolListName);
        TiLightWeightBendTool GetLightWeightBendTool(string toolName);
    }

    public class TcLightWeightBendTool : TiLightWeightBendTool
    {
        public string Name { get; set; }
        public string Kind { get; set; }
        public TcBendDescription BendDescription { get; set; }
        public TcNamedItem DefaultBendMethod { get; set; }
        public TcNamedItem ToolCategory { get; set; }
        public TcNamedItem BendToolPosition { get; set; }
        public TcAngleQuantity Angle { get; set; }
        public TcLengthQuantity ToolRadius { get; set; }
        public TcLengthQuantity ToolWidth { get; set; }
        public TcAngleQuantity ToolAngle => Angle;
        public TcLengthQuantity DieWidth => ToolWidth;
        public TcLengthQuantity HeightFinishedZ { get; set; }
        public TcLengthQuantity WorkingHeight { get; set; }
        public TcLengthQuantity GrooveRadius { get; set; }
        public TcLengthQuantity GrooveWidth { get; set; }

        public override string ToString() => Name;
    }

    // Upper, radius, lower and Z-bend tools are separate classes so that type tests (is/OfType) tell them apart.
    public class TcUpperBendTool : TcLightWeightBendTool, TiLightWeightBendToolUpper { }
    public class TcRadiusBendTool : TcLightWeightBendTool, TiLightWeightBendToolRadius { }
    public class TcLowerBendTool : TcLightWeightBendTool, TiLightWeightBendToolLower { }
    public class TcZBendTool : TcLightWeightBendTool, TiLightWeightBendToolZBend { }
}
