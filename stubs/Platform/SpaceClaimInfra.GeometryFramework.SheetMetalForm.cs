// Replacement for the maker's platform (Valdano.DradaRio.SpaceClaimInfra.GeometryFramework): a small working replacement holding only the members the add-in calls.
using System;
using System.Collections.Generic;
using System.Linq;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Geometry;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.PunchLibrary;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.Forms;
using Valdano.DradaRio.SpaceClaimInfra.SpaceClaimInfraInterface;

namespace Valdano.DradaRio.SpaceClaimInfra.GeometryFramework
{
    // Wraps a host form and the faces it made; its type data are the form's attributes.
    public class TcSheetMetalForm : TcModelerEntity
    {
        public TcSheetMetalForm(SheetMetalForm form, IEnumerable<DesignFace> faces) : base(form)
        {
            SheetMetalForm = form;
            FormFaces = faces.Select(f => new TcFace(f)).ToList();
        }

        // The add-in reads deletion of a form as a property.
        public new bool IsDeleted => SheetMetalForm == null || SheetMetalForm.IsDeleted;

        public SheetMetalForm SheetMetalForm { get; }
        public IEnumerable<TcFace> FormFaces { get; }
        public TcFace FormFace => FormFaces.FirstOrDefault();
        private TsFormParameters? mFormParameters;

        // As set, else measured from the form: its outline (one circle: round, diameter; four lines: rectangle with
        // length and width, or square with length) and its height (the farthest point of its faces from the profile plane).
        public TsFormParameters FormParameters
        {
            get => mFormParameters ?? Measure();
            set => mFormParameters = value;
        }
        public TeFormingType FormingType => Parse("FORMING_TYPE", TeFormingType.None);
        public TeFormingType FormType => FormingType;
        public TePunch3DFormType GetPunchFormType() => Parse("PUNCH_FORM_TYPE", TePunch3DFormType.UNDEFINED);
        public TeFormingProfile GetFormProfileType() => Parse("FORM_PROFILE", TeFormingProfile.UNKNOWN);
        public bool IsProperForm() => SheetMetalForm?.Profile != null && FormFaces.Any();

        // Up when the form's faces lie on the side the profile plane's normal points to.
        public TeFormingDirection GetFormDirection()
        {
            var plane = SheetMetalForm?.Profile?.Plane;
            if (plane == null || !FormFaces.Any())
            {
                return TeFormingDirection.NEUTRAL;
            }
            double offset = FormFaces.Average(f => plane.SignedDistance(f.GetFaceMidPoint().Point));
            return TcAccuracy.IsLengthZero(offset) ? TeFormingDirection.NEUTRAL : offset > 0 ? TeFormingDirection.UP : TeFormingDirection.DOWN;
        }

        private TsFormParameters Measure()
        {
            var parameters = new TsFormParameters { FormOutline = TeFormingProfile.UNKNOWN };
            var profile = SheetMetalForm?.Profile;
            if (profile == null)
            {
                return parameters;
            }
            var boundary = profile.Boundary.ToList();
            if (boundary.Count == 1 && boundary[0].Geometry is Circle circle)
            {
                parameters.FormOutline = TeFormingProfile.Round;
                parameters.Diameter = new TsFormParameter(2 * circle.Radius, true);
            }
            else if (boundary.Count == 4 && boundary.All(c => c.Geometry is Line))
            {
                var sides = boundary.Select(c => (c.EndPoint - c.StartPoint).Magnitude).ToList();
                bool square = TcAccuracy.EqualLengths(sides.Min(), sides.Max());
                parameters.FormOutline = square ? TeFormingProfile.Square : TeFormingProfile.Rectangular;
                parameters.Length = new TsFormParameter(sides.Max(), true);
                parameters.Width = square ? parameters.Width : new TsFormParameter(sides.Min(), true);
            }
            var points = SheetMetalForm.Faces.SelectMany(f => f.Shape.Edges).SelectMany(e => new[] { e.StartPoint, e.EndPoint }).ToList();
            if (points.Any())
            {
                parameters.Height = new TsFormParameter(points.Max(p => Math.Abs(profile.Plane.SignedDistance(p))), true);
            }
            return parameters;
        }

        private T Parse<T>(string attribute, T fallback) where T : struct => GetTextAttribute(attribute, out var text) && Enum.TryParse(text, out T value) ? value : fallback;
    }
}
