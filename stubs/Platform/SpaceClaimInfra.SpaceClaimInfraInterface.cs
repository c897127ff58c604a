// Replacement for the maker's platform (Valdano.DradaRio.SpaceClaimInfra.SpaceClaimInfraInterface): a small working replacement holding only the members the add-in calls.
using System.Collections.Generic;
using System.Linq;

namespace Valdano.DradaRio.SpaceClaimInfra.SpaceClaimInfraInterface
{
    public enum Te2DTemplateCreationOption { None, Normal, Stamp, Dies, HoleContour, Complement, Intersection, ReplaceOriginal, AddToSheetMetalPartWithComplement, AddToSheetMetalPartWithIntersection }

    public enum Te2DProcessType { Invalid, Default, _2dNormal, CutPart, Foil_Removal }

    public enum TeThicknessFilteringUnitSystem { DefaultUnit, MM, INCH, Metric, ImperialSAE }




    public enum TeHemStyle { None, open, closed, teardrop, rope }

    public enum TeBendDirection { DirectionA, DirectionB }

    public enum TeSpaceClaimBendType { CylindricalBend, ConicalBend, HemsBend, Z_BEND }



    public enum TeFormingProfile
    {
        Trapezoid, Round, Rectangular, DoubleRectangular, Square, Oblong, UNKNOWN, RectangularOpening, Circular, FlatPetal,
        Circle, Null, PunchMakeShift3DFormTool,
    }

    public enum TeFormingType { None, PCSUSUnidentified, PCSUSUnitTool, CSTCVUnitTool, ILFUnitTool, IDSCUnitTool, ILGFUnitTool, CapMode, OpenedCrossection }


    public enum TeFormTemplateFileType { CustomerTemplates, FrameParts, GeoDotNet, Parametric_GMV, ScScript, TruToolgeo, VisiLine, VisiLinegeo }

    public enum TeFormCrossSection { Base, Depth, Width }

    public enum TeCurveType { Line, Arc, Spline }

    public enum TeTextAnchorEnum { MIDDLE_CENTER }


}

namespace Valdano.DradaRio.SpaceClaimInfra.SpaceClaimInfraInterface
{
    using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.PunchLibrary;

    // Named parameter values (name -> text) of a form tool or shape.
    public abstract class TcPropertyParameters : TiPropertyParameters
    {
        public Dictionary<string, string> PropertyParameters { get; } = new Dictionary<string, string>();
        public void Add(string name, string value) => PropertyParameters[name] = value;
        public void SetValue(string name, string value) => PropertyParameters[name] = value;
        public bool HasParameter(string name) => PropertyParameters.ContainsKey(name);
        public string GetValue(string name) => PropertyParameters.TryGetValue(name, out var value) ? value : null;
        public bool TryGetValue(string name, out string value) => PropertyParameters.TryGetValue(name, out value);
        public string GetDisplayValue(string name) => GetValue(name) ?? string.Empty;

        public override bool Equals(object obj) => obj is TcPropertyParameters other && other.GetType() == GetType()
            && other.PropertyParameters.Count == PropertyParameters.Count && !other.PropertyParameters.Except(PropertyParameters).Any();

        public override int GetHashCode() => PropertyParameters.Count;
    }

    public class TcFormShapeParameters : TcPropertyParameters
    {
    }
}
