/*
 * Expands a selection of sketch curves and planar faces into whole profiles and sets of connected
 * faces. For each selected curve, both Expand overloads gather the sibling curves under the same
 * parent that share its color and line style, and keep those connected to it. They then fit a
 * plane, fill the profile as a planar body, and also take in the other matching curves that touch
 * that body within length tolerance. The first overload replaces the window's selection with the
 * result. The second appends to caller-owned lists, and also grows planar faces to their
 * straight-connected neighbours, mapped onto the active component's bodies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Geometry;
using SpaceClaim.Api.V16.Modeler;
using Valdano.DradaRio.AppFW.ViewManagement;
using Valdano.DradaRio.Common.Infrastructure.Collections;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SystemFW;

namespace Valdano.DradaRio.BoostDesign.Commands.ThicknenUp
{
	/// <summary>
	/// Smart Selection functionality
	/// </summary>
	static class TcSmartExpander
	{
		/// <summary>
		/// Selects curves which are connected along with already selected design curves
		/// Also selects curves which form closed profile on selected planar faces
		/// </summary>
		public static void Expand(Window window)
		{
			// Only design curves in the selection are expanded; other selected objects are
			// dropped, because the selection is replaced at the end.
			IEnumerable<DesignCurve> selectedDesignCurves = window.ActiveContext.Selection.OfType<DesignCurve>();
			List<IDocObject> newSelection = new List<IDocObject>();
			List<Profile> newProfiles = new List<Profile>();
			foreach (DesignCurve selectedCurve in selectedDesignCurves)
			{
				// Color and line style together act as the grouping key, so a touching curve of
				// another color on the same parent is never pulled in.
				var sketchCurves = selectedCurve.Parent.Curves.Where(designCurve => designCurve.GetColor() == selectedCurve.GetColor() && designCurve.GetLineStyle() == selectedCurve.GetLineStyle()).ToList();

				// Seeding with a one-element list makes the connectivity search start from the
				// selected curve and look only among the matching curves.
				var connectedCurves = new List<DesignCurve> { selectedCurve }.GetConnectedCurves(sketchCurves).ToList();

				var geoList = connectedCurves.Distinct().Select(curve => curve.Shape).ToList();

				var tcSketchPLaneFinder = new Tc2DSketchPlaneFinder(geoList);

				Plane plane = null;
				// If the connected curves do not lie in one plane, this selected curve contributes
				// nothing to the new selection.
				if (tcSketchPLaneFinder.TryGetPlane(ref plane))
				{
					var profile = new Profile(plane, geoList);

					// The body fills the profile's region, so curves lying inside it or on its
					// boundary have zero separation from it.
					var sweptProfileBody = Body.CreatePlanarBody(profile.Plane, profile.Boundary);

					// Curves that are not connected to the chain but sit at zero distance from the
					// filled region, such as inner loops, are also taken.
					var extraCurves = sketchCurves.Except(connectedCurves).Where(designCurve => TcAccuracy.CompareLengths(sweptProfileBody.GetClosestSeparation(designCurve.Shape).Distance, 0) == 0);

					var tempCurves = connectedCurves.Union(extraCurves).ToList();

					newSelection.AddRange(tempCurves);
					newProfiles.Add(new Profile(plane, tempCurves.Select(designCurve => designCurve.Shape).ToList()));
				}
			}
			// Because the selection is replaced rather than added to, a selection with no planar
			// curve chains ends up empty.
			window.ActiveContext.Selection = newSelection;
		}

		/// <summary>
		/// Overloaded Smart Selection function, if user has already selected within the tool
		/// </summary>
		public static void Expand(IList<IDocObject> selectedObjects, IList<Profile> selectedProfiles, IList<DesignFace> selectedFaces,
			IList<DesignCurve> selectedCurves)
		{
			// Results go into the caller-supplied lists rather than back into the window's
			// selection.
			ICollection<IDocObject> toolSelectedDocs = Window.ActiveWindow.ActiveContext.Selection;

			if (toolSelectedDocs.Any())
			{
				foreach (IDocObject doc in toolSelectedDocs)
				{
					// Master resolves an occurrence to its underlying design object, so faces
					// picked inside instances are handled the same way.
					var fc = doc.Master as DesignFace;

					// Selecting faces
					if (fc != null && (fc.Shape.GetGeometry<Plane>() != null))
					{
						List<IDocObject> facesToSelect = fc.ComputeAllStraightConnectedFaces().ToList();
						var activeComponent = TcComponentRegistry.Instance.GetRegisteredComponent<TiActiveComponentHelper>().GetActiveComponent();

						if (activeComponent != null)
						{
							// Every face of every body in the active component is paired with
							// every face to select, and those sharing a master are kept, so
							// occurrences rather than masters are added.
							IEnumerable<IDesignFace> allFaces = activeComponent.Content.Bodies.SelectMany(b => b.Faces).ToList(),
								mapFrSweepFaces =
									from iFace in allFaces
									from f in facesToSelect
									select new { iFace, f } into a
									where a.iFace.Master.Equals(a.f.Master)
									select a.iFace;

							selectedObjects.AddRange(mapFrSweepFaces.ToList());
							var itemsAdded = facesToSelect.Select(fc1 => fc1.Master as DesignFace).Distinct().ToList();
							selectedFaces.AddRange(itemsAdded);
						}
					}

					// Selecting curves
					var selectedCurve = doc.Master as DesignCurve;
					// A curve already on the boundary of a profile in selectedProfiles is skipped,
					// so selecting it again does not add a second profile.
					if ((selectedCurve != null) &&
						(!selectedProfiles.Any(pf => { return pf.Boundary.Contains(selectedCurve.Shape); })))
					{
						// An InvalidOperationException or ArgumentException abandons only this
						// curve; the remaining selected objects are still processed.
						try
						{
							var parent = selectedCurve.Parent;
							var selectedCurveColor = selectedCurve.GetColor();
							var selectedCurveStyle = selectedCurve.GetLineStyle();
							List<DesignCurve> availableCurvess = parent.Curves.Where(cv => cv.GetColor().Equals(selectedCurveColor) && cv.GetLineStyle().Equals(selectedCurveStyle)).ToList();

							var connectedCurves =
								new List<DesignCurve> { selectedCurve }.GetConnectedCurves(availableCurvess).ToList();

							var geoList =
								connectedCurves.Distinct().Select(cv => cv.Shape).ToList();

							var additionalCurves = availableCurvess.Except(connectedCurves);

							var tcSketchPlaneFinder = new Tc2DSketchPlaneFinder(geoList);

							Plane plane = null;
							if (tcSketchPlaneFinder.TryGetPlane(ref plane))
							{
								var distinctCurves = geoList.Distinct().Select(c => c).ToList();
								var profile = new Profile(plane, distinctCurves);

								var sweptProfileBody = Body.CreatePlanarBody(profile.Plane, profile.Boundary);

								var extraCurveList = additionalCurves.Where(cv => TcAccuracy.CompareLengths(
												 sweptProfileBody.GetClosestSeparation(cv.Shape).Distance, 0) == 0).Distinct().ToList();

								var extraCurveShapeList = extraCurveList.Select(c => c.Shape).ToList();

								if (extraCurveShapeList != null && extraCurveShapeList.Any())
								{
									geoList.AddRange(extraCurveShapeList);
								}

								// geoList now holds the connected curve shapes followed by the
								// extra ones found inside the region.
								selectedProfiles.Add(new Profile(plane, geoList));
								var occurence = TcComponentRegistry.Instance.GetRegisteredComponent<TiActiveComponentHelper>().GetActiveComponent();
								if (occurence != null)
								{
									var planePart = occurence.Content;
									// Curve occurrences are added only for curves owned by a datum
									// plane; for other parents only the profile is recorded.
									if ((parent as DatumPlane) != null)
									{
										// GetOccurrence with the active part's instance maps each
										// master curve into the active component.
										var occurenceCurve = extraCurveList.Select(dc => dc.GetOccurrence(new List<Instance> { planePart.Instance, })).ToList();
										selectedObjects.AddRange(occurenceCurve.ToList());
										selectedObjects.AddRange(connectedCurves.Select(dc => dc.GetOccurrence(new List<Instance> { planePart.Instance, })));
										selectedCurves = selectedCurves.Except(availableCurvess).ToList();
									}
								}
							}
						}
						catch (InvalidOperationException)
						{
						}
						catch (ArgumentException)
						{
						}
					}
				}
			}
		}
	}
}
