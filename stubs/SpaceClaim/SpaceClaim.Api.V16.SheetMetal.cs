// Stand-in for the CAD host's API (SpaceClaim.Api.V16): a plain stand-in, not a modeler; it holds only the members the add-in calls.
using System;
using System.Collections.Generic;
using System.Linq;
using SpaceClaim.Api.V16.Geometry;
using Point = SpaceClaim.Api.V16.Geometry.Point;

namespace SpaceClaim.Api.V16
{
    public interface ISheetMetalAspect
    {
        double Thickness { get; }
        ICollection<Bend> Bends { get; }
        ICollection<SheetMetalForm> Forms { get; }
        IDesignFace GetOppositeFace(IDesignFace face);
    }

    // The sheet-metal view of a part: its thickness, the bends, forms, corners and notes made on it,
    // and each face's opposite.
    public class SheetMetalAspect : ISheetMetalAspect
    {
        private readonly List<Bend> bends = new List<Bend>();
        private readonly List<SheetMetalForm> forms = new List<SheetMetalForm>();
        private readonly List<SheetMetalCorner> corners = new List<SheetMetalCorner>();
        private readonly List<ILightweightNote> notes = new List<ILightweightNote>();
        private readonly Dictionary<IDesignFace, IDesignFace> oppositeFaces = new Dictionary<IDesignFace, IDesignFace>();

        public SheetMetalAspect(Part part, double thickness)
        {
            Owner = part;
            Thickness = thickness;
        }

        public Part Owner { get; }
        public double Thickness { get; set; }
        public ICollection<Bend> Bends => bends.Where(b => !b.IsDeleted).ToList();
        public ICollection<SheetMetalForm> Forms => forms.Where(f => !f.IsDeleted).ToList();
        public ICollection<SheetMetalCorner> Corners => corners;
        public ICollection<ILightweightNote> LightweightNotes => notes;

        // A bend made on the part; the host tells the registered bend handlers.
        public Bend AddBend(Bend bend, IDocObject reference = null)
        {
            bends.Add(bend);
            foreach (var handler in Application.SheetMetalBendHandlers)
            {
                handler.BendCreated(bend, reference);
            }

            return bend;
        }

        public SheetMetalForm AddForm(SheetMetalForm form)
        {
            forms.Add(form);
            return form;
        }

        public void SetOppositeFaces(DesignFace a, DesignFace b)
        {
            oppositeFaces[a] = b;
            oppositeFaces[b] = a;
        }

        /// <summary>
        /// In this stub, a face has an opposite only after SetOppositeFaces has named the pair, and
        /// that link runs both ways; any other face, and null, gives null. The host's modeler, by
        /// contrast, works opposite faces out from the part's geometry.
        /// </summary>
        public IDesignFace GetOppositeFace(IDesignFace face) => face != null && oppositeFaces.TryGetValue(face, out IDesignFace o) ? o : null;
        public DesignFace GetOppositeFace(DesignFace face) => GetOppositeFace((IDesignFace)face) as DesignFace;
    }

    public abstract class CornerRelief
    {
    }

    public class CircularRelief : CornerRelief
    {
        public CircularRelief(double diameter) => Diameter = diameter;
        public double Diameter { get; }
    }

    public class RectangularRelief : CornerRelief
    {
        public RectangularRelief(double length1, double length2)
        {
            Length1 = length1;
            Length2 = length2;
        }

        public double Length1 { get; }
        public double Length2 { get; }
    }

    public class DiagonalRelief : CornerRelief
    {
        public DiagonalRelief(double length1, double length2)
        {
            Length1 = length1;
            Length2 = length2;
        }

        public double Length1 { get; }
        public double Length2 { get; }
    }

    public class TriangularRelief : CornerRelief
    {
        public TriangularRelief(double width, double height)
        {
            Width = width;
            Height = height;
        }

        public double Width { get; }
        public double Height { get; }
    }

    public class SquareRelief : CornerRelief
    {
        public SquareRelief(double width) => Width = width;
        public double Width { get; }
    }

    public class LaserEdgeRelief : CornerRelief
    {
        public LaserEdgeRelief(double diameter) => Diameter = diameter;
        public double Diameter { get; }
    }

    public class LaserSymmetricRelief : CornerRelief
    {
        public LaserSymmetricRelief(double diameter) => Diameter = diameter;
        public double Diameter { get; }
    }

    public class SheetMetalCorner
    {
        public SheetMetalCorner(IEnumerable<Bend> bends, CornerRelief relief)
        {
            Bends = bends.ToList();
            Relief = relief;
        }

        public IList<Bend> Bends { get; }
        public CornerRelief Relief { get; set; }
    }

    public enum AnnotationSpace
    {
        Modeling,
        Sheetmetal
    }

    public interface ILightweightNote : IDocObject
    {
        IDesignFace AnchorFace { get; }
        Point Location { get; }
    }

    public interface IBend : IDocObject
    {
        new Bend Master { get; }
        new IPart Parent { get; }
        double InnerRadius { get; }
        double Angle { get; }
    }

    public interface ICylindricalBend : IBend
    {
    }

    public interface IHemBend : IBend
    {
    }

    public interface IConicalBend : IBend
    {
    }

    public interface IJoggleBend : IBend
    {
    }

    public enum BendType
    {
        Cylindrical,
        Conical,
        Hem,
        Joggle
    }

    public abstract class Bend : DocObject, IBend
    {
        public abstract BendType Type { get; }

        protected Bend(Part parent, double innerRadius, double angle, IEnumerable<DesignFace> faces)
            : base(parent)
        {
            InnerRadius = innerRadius;
            Angle = angle;
            Faces = faces?.ToList() ?? new List<DesignFace>();
        }

        public double InnerRadius { get; set; }
        public double Angle { get; set; }
        public double Allowance { get; set; }
        public double? BendAllowanceOverride { get; set; }
        public IList<DesignFace> Faces { get; }
        public new Part Parent => (Part)base.Parent;
        IPart IBend.Parent => Parent;
        public new Bend Master => this;

        // Bend deduction from a bend allowance: twice the outside setback less the allowance. The
        // setback runs to the virtual sharp up to 90 degrees and to the flange tangent beyond.
        public static double ToDeduction(double allowance, double innerRadius, double thickness, double angle)
        {
            double setback = Math.Abs(angle) <= Math.PI / 2 ? Math.Tan(Math.Abs(angle) / 2) * (innerRadius + thickness) : innerRadius + thickness;
            return 2 * setback - allowance;
        }
    }

    public class CylindricalBend : Bend, ICylindricalBend
    {
        public CylindricalBend(Part parent, double innerRadius, double angle, IEnumerable<DesignFace> faces)
            : base(parent, innerRadius, angle, faces)
        {
        }

        public override BendType Type => BendType.Cylindrical;
    }

    public class ConicalBend : Bend, IConicalBend
    {
        public ConicalBend(Part parent, double innerRadius, double angle, IEnumerable<DesignFace> faces)
            : base(parent, innerRadius, angle, faces)
        {
        }

        public override BendType Type => BendType.Conical;
    }

    public class HemBend : Bend, IHemBend
    {
        public HemBend(Part parent, double innerRadius, double angle, IEnumerable<DesignFace> faces)
            : base(parent, innerRadius, angle, faces)
        {
        }

        public override BendType Type => BendType.Hem;
    }

    public class JoggleBend : Bend, IJoggleBend
    {
        public JoggleBend(Part parent, double innerRadius, double angle, IEnumerable<DesignFace> faces)
            : base(parent, innerRadius, angle, faces)
        {
        }

        public override BendType Type => BendType.Joggle;
    }

    public abstract class SheetMetalFeature : DocObject
    {
        protected SheetMetalFeature(Part parent, IEnumerable<DesignFace> faces)
            : base(parent)
        {
            Faces = faces?.ToList() ?? new List<DesignFace>();
        }

        public IList<DesignFace> Faces { get; }
        public new Part Parent => (Part)base.Parent;
    }

    public interface ISheetMetalForm : IDocObject
    {
        new SheetMetalForm Master { get; }
    }

    public class SheetMetalForm : SheetMetalFeature, ISheetMetalForm
    {
        public SheetMetalForm(Part parent, Profile profile)
            : this(parent, profile, null, null)
        {
        }

        public SheetMetalForm(Part parent, Profile profile, DesignFace substrate, IEnumerable<DesignFace> faces)
            : base(parent, faces)
        {
            Profile = profile;
            Substrate = substrate;
        }

        public Profile Profile { get; set; }
        public DesignFace Substrate { get; }
        public new SheetMetalForm Master => this;
    }

    public abstract class SheetMetalBendHandler
    {
        public virtual void BendCreated(IBend bend, IDocObject reference)
        {
        }
    }

    public abstract class FileHandler
    {
        protected FileHandler(string formatName, string extension)
        {
            FormatName = formatName;
            Extension = extension;
        }

        public string FormatName { get; }
        public string Extension { get; }
    }

    public abstract class FileSaveHandler : FileHandler
    {
        protected FileSaveHandler(string formatName, string extension)
            : base(formatName, extension)
        {
        }

        public abstract void SaveFile(string path);
    }

    public abstract class FileOpenHandler : FileHandler
    {
        protected FileOpenHandler(string formatName, string extension)
            : base(formatName, extension)
        {
        }

        public abstract void OpenFile(string path, Window window);
    }
}
