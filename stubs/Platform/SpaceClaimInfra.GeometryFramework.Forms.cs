// Replacement for the maker's platform (Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.Forms): a small working replacement holding only the members the add-in calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Valdano.DradaRio.SpaceClaimInfra.SpaceClaimInfraInterface;

namespace Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.Forms
{
    public struct TsFormParameter : IEquatable<TsFormParameter>
    {
        public TsFormParameter(double value, bool isSet)
        {
            Value = value;
            IsSet = isSet;
        }

        public double Value { get; }
        public bool IsSet { get; }
        public bool Visibility => IsSet;
        public bool Equals(TsFormParameter other) => IsSet == other.IsSet && (!IsSet || TcAccuracy.EqualLengths(Value, other.Value));
        public override bool Equals(object obj) => obj is TsFormParameter p && Equals(p);
        public override int GetHashCode() => IsSet.GetHashCode();
    }

    // The measured parameters of a form; parameters not set on both sides do not take part in a comparison.
    public struct TsFormParameters : IEquatable<TsFormParameters>
    {
        public TsFormParameter Height { get; set; }
        public TsFormParameter TopRadius { get; set; }
        public TsFormParameter BottomRadius { get; set; }
        public TsFormParameter InnerDiameter { get; set; }
        public TsFormParameter Diameter { get; set; }
        public TsFormParameter TaperAngle { get; set; }
        public TsFormParameter ThreadSize { get; set; }
        public TsFormParameter Length { get; set; }
        public TsFormParameter Width { get; set; }
        public TsFormParameter Spacing { get; set; }
        public TeFormingProfile FormOutline { get; set; }

        private TsFormParameter[] All => new[] { Height, TopRadius, BottomRadius, InnerDiameter, Diameter, TaperAngle, ThreadSize, Length, Width, Spacing };

        // Keeps the parameters that are set and equal in both.
        public TsFormParameters Intersect(TsFormParameters other)
        {
            TsFormParameter Keep(TsFormParameter a, TsFormParameter b) => a.Equals(b) ? a : new TsFormParameter(0, false);
            return new TsFormParameters
            {
                Height = Keep(Height, other.Height), TopRadius = Keep(TopRadius, other.TopRadius), BottomRadius = Keep(BottomRadius, other.BottomRadius),
                InnerDiameter = Keep(InnerDiameter, other.InnerDiameter), Diameter = Keep(Diameter, other.Diameter), TaperAngle = Keep(TaperAngle, other.TaperAngle),
                ThreadSize = Keep(ThreadSize, other.ThreadSize), Length = Keep(Length, other.Length), Width = Keep(Width, other.Width), Spacing = Keep(Spacing, other.Spacing),
                FormOutline = FormOutline == other.FormOutline ? FormOutline : TeFormingProfile.UNKNOWN
            };
        }

        public bool Equals(TsFormParameters other) => FormOutline == other.FormOutline && All.Zip(other.All, (a, b) => a.Equals(b)).All(e => e);
        public override bool Equals(object obj) => obj is TsFormParameters p && Equals(p);
        public override int GetHashCode() => FormOutline.GetHashCode();
        public static bool operator ==(TsFormParameters a, TsFormParameters b) => a.Equals(b);
        public static bool operator !=(TsFormParameters a, TsFormParameters b) => !a.Equals(b);
    }

    public interface TiHasHeight
    {
        TcFace FormFace { get; }
        double Height { get; }
    }

    // A form whose shape is not a library form: its faces are compared against the sheet's faces.
    public class TcCustomForm : TcSheetMetalForm
    {
        public TcCustomForm(SpaceClaim.Api.V16.SheetMetalForm form, IEnumerable<SpaceClaim.Api.V16.DesignFace> faces) : base(form, faces)
        {
        }
    }

    // A form with a height: its first face is the form face the direction checks use.
    public class TcHeightForm : TcSheetMetalForm, TiHasHeight
    {
        public TcHeightForm(SpaceClaim.Api.V16.SheetMetalForm form, IEnumerable<SpaceClaim.Api.V16.DesignFace> faces, double height) : base(form, faces)
        {
            Height = height;
        }

        public double Height { get; }
    }
}

