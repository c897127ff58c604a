/*
 * Creates hatch data in two ways. For a face, it attaches the default values of a named attribute
 * group to that face. For curves on a datum plane, it builds a planar region from each connected
 * curve chain and removes earlier hatch lines lying on that region. It then draws new parallel
 * construction lines across the region using the current offset and angle. HatchOffset and
 * HatchAngle must be set before Define2DHatches runs, as the tool does on activation.
 */
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Geometry;
using SpaceClaim.Api.V16.Modeler;

using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using Valdano.DradaRio.AppFW.BaseFramework.Units;
using Valdano.DradaRio.CoreComponents.Interface.QualityAttribute;
using Valdano.DradaRio.CoreComponents.MVVMLib;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;

namespace Valdano.DradaRio.BoostDesign.Tools
{
    public class TcHatchDefinitionViewModel : TcBaseViewModel
    {
        public TcLength HatchOffset { get; set; }
        public TcAngle HatchAngle { get; set; }

        public void DefineHatchesOnFace(DesignFace dFace)
        {
            // Only faces that the factory returns as TcFace get attributes; anything else is
            // ignored without an error.
            var face = TcModelerEntityFactory.Create(dFace) as TcFace;
            if (face != null)
            {
                var def =
                    TcMetaInfoProvider.GetAttributeGroups(face.GetType(), "TopOrBottom", false)
                        .Where((TcQualityGroupInfo g) => g.GroupID == "VALDANO.DradaRio.HatchData")
                        .FirstOrDefault();

                if (def != null)
                {
                    // Each group element becomes one attribute carrying its default value, added
                    // through its own AddAttribute call with a one-item list.
                    foreach (TiQualityAttributeSpecification qualtityAttributeSpecification in def.GroupElements)
                    {
                        var value = qualtityAttributeSpecification.GetDefaultAttributeValue();
                        var newAttributes = new List<TsQualtityAttribute>();
                        var attribut = qualtityAttributeSpecification.QualityAttribute;
                        newAttributes.Add(new TsQualtityAttribute( attribut.Key, value,attribut.AttributeSpecification));
                        
                        face.AddAttribute(newAttributes);
                    }
                }
            }
        }

        public void Define2DHatches(DatumPlane plane, IEnumerable<DesignCurve> curves)
        {
            // Collects every curve already used in a chain, so selecting several curves of the
            // same loop builds that hatch only once.
            var hatchedCurves = new List<ITrimmedCurve>();

            if (curves.Any() && plane != null)
            {
                foreach (var curve in curves)
                {
                    // Re-read on each pass, so the chain search sees curves created or deleted by
                    // earlier passes, including hatch lines.
                    var connectableCurves = plane.Curves.Select(c => c.Shape).ToList();
                    if (!hatchedCurves.Contains(curve.Shape))
                    {
                        var connectedCurves = new List<ITrimmedCurve> { curve.Shape }.GetConnectedCurves(connectableCurves).ToList();
                        hatchedCurves.AddRange(connectedCurves);

                        Profile profile;
                        Body body;
                        try
                        {
                            profile = new Profile(plane.Shape.Geometry, connectedCurves);
                            body = Body.CreatePlanarBody(profile.Plane, profile.Boundary);
                        }
                        catch (System.Exception)
                        {
                            // A chain that cannot form a profile or planar body ends the whole
                            // method, so later curves in the input are not processed.
                            return;
                        }


                        if (profile != null && body != null)
                        {
                            //Look on the datum plane does a hatch already exists, delete it
                            string outValue;
                            var existHatches = from c in plane.Curves
                                               where c.IsConstruction &&
                                                     c.TryGetTextAttribute("TRHatchDefinition", out outValue)
                                               select c;
                            // Earlier hatch lines are recognised as construction curves carrying
                            // the TRHatchDefinition attribute. Only those with both ends on the
                            // new region's face are deleted, so hatches belonging to other regions
                            // on the plane stay.
                            if (existHatches.Any())
                            {
                                var overlapping = body.Faces.FirstOrDefault();
                                if (overlapping != null)
                                {
                                    var possibleToDelete =
                                        existHatches.Where(c => IsCurveOnProfile(c, overlapping)).ToList();
                                    if (possibleToDelete.Any())
                                    {
                                        possibleToDelete.ForEach(c => c.Delete());
                                    }
                                }
                            }

                            var polyOptions = new PolylineOptions();
                            var boundary = HatchBoundary.Create(new List<Profile> { profile }, polyOptions);
                            var profileCenter = profile.GetProfileCenter();

                            // The profile center projected into the plane gives the parameter from
                            // which the parallel lines are laid out.
                            var inBound = profile.Plane.ProjectPoint(profileCenter);
                            foreach (var newLine in boundary.HatchParallel(inBound.Param, HatchAngle.Value,
                                HatchOffset.Value).SelectMany(hl => hl))
                            {
                                var segment = CurveSegment.Create(newLine.Start, newLine.End);
                                var dcurve = DesignCurve.Create(plane, segment);

                                // The TRHatchDefinition attribute and the construction flag set
                                // here are what a later run matches when deleting these lines.
                                dcurve.SetTextAttribute("TRHatchDefinition", "true");
                                dcurve.SetTextAttribute("CurveProcessingType", "MARK");
                                dcurve.SetColor(null, Color.Yellow);
                                dcurve.IsConstruction = true;
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Checks only the endpoints. The end point is tested only once the start point lies on its
        /// projection onto the face within Accuracy's length tolerance, and the result is true only
        /// when both pass.
        /// </summary>
        private static bool IsCurveOnProfile(DesignCurve curve, Face profile)
        {
            bool result = false;
            var pStart = curve.Shape.StartPoint;
            var r1 = profile.ProjectPoint(pStart).Point;
            if (Accuracy.LengthIsZero((r1 - pStart).Magnitude))
            {
                var pEnd = curve.Shape.EndPoint;
                var r2 = profile.ProjectPoint(pEnd).Point;
                result = Accuracy.LengthIsZero((r2 - pEnd).Magnitude);
            }
            return result;
        }
    }
}
