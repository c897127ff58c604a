using System;
using System.Collections.Generic;
using System.Linq;

using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;

using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Geometry;
using SpaceClaim.Api.V16.Modeler;

namespace Valdano.DradaRio.BoostDesign.Tools
{
	/// <summary>
	/// Operations performed on designFaces for creating a 2D tool or replacing an existing slit
	/// </summary>
	internal static class TcReplaceThinSlitContourHelper
	{
		/// <summary>
		/// Is edge 1 parallel to edge 2 
		/// </summary>
		public static bool IsParallel(ITrimmedCurve edge1, ITrimmedCurve edge2)
		{
			// Compares the chord directions from start to end point, so for an arc only its chord
			// counts, not its tangent.
			var vectorEdge1 = edge1.EndPoint - edge1.StartPoint;
			var vectorEdge2 = edge2.EndPoint - edge2.StartPoint;
			return vectorEdge1.Direction.IsParallel(vectorEdge2.Direction);
		}

		/// <summary>
		/// Returns the top face on the basis of maximum area
		/// </summary>
		public static DesignFace GetTopFace(DesignEdge selectedEdge, SheetMetalAspect sheetMetalAspect)
		{
			if (selectedEdge != null)
			{
				try
				{
					var ignoredFaces = new List<DesignFace>();
					//Edges in bend regions will blend over both flange and bend face, thus causing face selection to fail
					var facesInBend = sheetMetalAspect.Bends.SelectMany(b => b.Faces);
					ignoredFaces.AddRange(facesInBend);
					//This also applies for forms, although such cases must be less common
					var facesInForms = sheetMetalAspect.Forms.SelectMany(f => f.Faces);
					ignoredFaces.AddRange(facesInForms);
					//Valid faces are any planar face which has an opposite face and is not in a bend region
					var adjacentFaces = selectedEdge.Faces.Where(f => sheetMetalAspect.GetOppositeFace(f) != null && !ignoredFaces.Contains(f)).ToList();
					if (adjacentFaces.Any())
					{
						// When the edge borders several valid faces, the largest one is taken as
						// the top face.
						return GetDesignFaceWithMaxArea(adjacentFaces);
					}
				}
				catch (ArgumentException)
				{
					// Any ArgumentException raised during the face search is treated as "no top
					// face" and yields null.
					return null;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the tool side faces: all faces but the top and bottom faces, based on the selected edges
		/// </summary>
		public static IEnumerable<DesignFace> GetSideFaces(IEnumerable<Edge> edges, DesignFace topFace, SheetMetalAspect sheetMetalAspect)
		{
			var sideFaces = new List<DesignFace>();
			var bottomFace = sheetMetalAspect.GetOppositeFace(topFace);
			List<DesignFace> ignoredFaces = new List<DesignFace>() { topFace, bottomFace };
			DesignBody body = topFace.Parent;

			foreach (Edge selectedEdge in edges)
			{
				// Every face on a selected edge except the top and bottom faces is a side face. A
				// face shared by two edges is added once per edge, so the result can hold
				// duplicates.
				var facesAdjacentToEdge = body.GetDesignEdge(selectedEdge).Faces.Except(ignoredFaces);
				sideFaces.AddRange(facesAdjacentToEdge);
			}
			return sideFaces;
		}

		#region Max Width Validation
		/// <summary>
		/// True when the smallest non-zero separation between any two edges is at most maxWidth.
		/// Zero distances, such as an edge with itself or touching edges, are dropped. If every
		/// distance is zero, Min throws on the empty list.
		/// </summary>
		public static bool IsContourMaximumWidthValid(ICollection<ITrimmedCurve> edges, double maxWidth)
		{
			var allValidEdges = new List<ITrimmedCurve>(edges);
			var distances = new List<double>();
			for (int i = 0; i < edges.Count; i++)
			{
				var currSide = allValidEdges[i];
				distances.AddRange(allValidEdges.Select(side => currSide.GetClosestSeparation(side).Distance)
												.Where(d => TcAccuracy.CompareLengths(0, d) != 0));
			}

			return TcAccuracy.CompareLengths(distances.Min(), maxWidth) == 0 || TcAccuracy.CompareLengths(distances.Min(), maxWidth) == -1;
		}
		#endregion

		/// <summary>
		/// Works in the XY plane only and returns Z = 0. It goes counter-clockwise from start to
		/// end. Example: centre at the origin, start (1,0), end (0,1) gives angles 0 and π/2, so
		/// the midpoint is at π/4, about (0.707, 0.707).
		/// </summary>
		public static Point GetArcMidPoint(Point start, Point end, Point center)
		{
			var startX = start.X - center.X;
			var startY = start.Y - center.Y;
			var endX = end.X - center.X;
			var endY = end.Y - center.Y;
			var startR = Math.Sqrt((startX * startX) + (startY * startY));
			var endR = Math.Sqrt((endX * endX) + (endY * endY));
			var startAngle = Math.Atan2(startY, startX);
			var endAngle = Math.Atan2(endY, endX);

			// Adds a turn so that the sweep is counter-clockwise. For start 3π/4 and end -3π/4
			// this gives an end of 5π/4 and a midpoint at angle π.
			if (startAngle > endAngle)
			{
				endAngle += Math.PI * 2;
			}

			// Uses the mean of the two radii so that small radius mismatches in the endpoints
			// average out.
			var r = (startR + endR) / 2;
			var angle = (startAngle + endAngle) / 2;

			var x = r * Math.Cos(angle);
			var y = r * Math.Sin(angle);

			return Point.Create(x + center.X, y + center.Y, 0);
		}

		/// <summary>
		/// Checks that the distance from the centre to the box centre equals the projection of the
		/// half chord on that direction, to within 1e-06.
		/// </summary>
		public static bool HasValidCenter(Point center, Box bBox, List<Point> sortedEndPts)
		{
			var hasValidCenter = true;
			var arcChordVector = sortedEndPts.Last() - sortedEndPts.First();
			var centerBBoxVector = center - bBox.Center;
			var angle = Math.Acos(Vector.Dot(arcChordVector.Direction.UnitVector, centerBBoxVector.Direction.UnitVector));
			var length = (arcChordVector.Magnitude / 2) * Math.Cos(angle);

			if (!TcAccuracy.EqualLengthsWithTolerence(centerBBoxVector.Magnitude, Math.Abs(length), 1e-06))
			{
				hasValidCenter = false;
			}

			return hasValidCenter;
		}

		/// <summary>
		/// True only when every edge is a circle of the reference radius and exactly two distinct
		/// centre frames occur. Any radius mismatch makes the result false.
		/// </summary>
		public static bool AreCircularEdgesWithSameRadius(List<ITrimmedCurve> circularEdges)
		{
			var areCircularEdgesWithSameRadiusNCenter = false;
			if (circularEdges.All(e => e.Geometry is Circle))
			{
				var centers = new HashSet<Frame>();
				var refRadius = (circularEdges.First().Geometry as Circle).Radius;
				foreach (var edge in circularEdges)
				{
					var circle = edge.Geometry as Circle;
					if (TcAccuracy.EqualLengths(refRadius, circle.Radius) == false)
					{
						return false;
					}
					else if (!centers.Any(ce => ce.Equals(circle.Frame)) && !centers.Contains(circle.Frame))
					{
						centers.Add(circle.Frame);
					}
				}
				if (centers.Any() && centers.Count == 2)
				{
					areCircularEdgesWithSameRadiusNCenter = true;
				}
			}
			return areCircularEdgesWithSameRadiusNCenter;
		}

		/// <summary>
		/// Returns the sets of mutually parallel linear edges
		/// </summary>
		public static IEnumerable<TcParallelEdgesSet> FindParallelCurves(ICollection<ITrimmedCurve> allEdges)
		{
			// Each line edge starts a candidate set of all lines parallel to it, including itself.
			// The set is kept only if no earlier set already holds the edge, so each parallel
			// family is recorded once.
			var parallelEdgesSets = new List<TcParallelEdgesSet>();
			foreach (var edge in allEdges)
			{
				if (edge.Geometry is Line)
				{
					var otherValidEdges = allEdges.Except(new List<ITrimmedCurve>() { edge })
																				.Where(e => e.Geometry is Line);
					var parallelEdges = new List<ITrimmedCurve>();
					foreach (var otherEdge in otherValidEdges)
					{
						if (IsParallel(otherEdge, edge) && !parallelEdges.Contains(otherEdge))
						{
							parallelEdges.Add(otherEdge);
						}
					}

					//also add the current edge
					parallelEdges.Add(edge);

					var key = edge;
					if (parallelEdgesSets.Any(set => set.ContainsEdge(key)) == false)
					{
						parallelEdgesSets.Add(new TcParallelEdgesSet(parallelEdges));
					}
				}
			}

			return parallelEdgesSets;
		}

		/// <summary>
		/// An attribute counts as present only with a non-empty value, either on the edge itself or
		/// on any of its faces.
		/// </summary>
		public static bool IsAttributeAlreadyAdded(DesignEdge designEdge, string attributeToCheck)
		{
			string attributeValue;
			bool isAttributePresent = false;
			designEdge.TryGetTextAttribute(attributeToCheck, out attributeValue);
			if (!string.IsNullOrEmpty(attributeValue))
			{
				isAttributePresent = true;
			}
			else
			{
				foreach (DesignFace face in designEdge.Faces)
				{
					face.TryGetTextAttribute(attributeToCheck, out attributeValue);
					if (!string.IsNullOrEmpty(attributeValue))
					{
						isAttributePresent = true;
						break;
					}
				}
			}

			return isAttributePresent;
		}

		/// <summary>
		/// Uses any one of the circular edges body to get the mapping transform
		/// </summary>
		public static Matrix GetMappingTransform(IEnumerable<Edge> circularEdges, SheetMetalAspect sheetMetalAspect)
		{
			// Stays the identity when no planar sheet face borders the first edge. The list must
			// not be empty, because First throws on it.
			Matrix tcMappingTransform = Matrix.Identity;

			Edge circularEdge = circularEdges.First();
			DesignBody sheetBody = GetDesignBody(circularEdge);
			var circularEdgeParentFaces = circularEdge.Faces.Where(f => sheetMetalAspect.GetOppositeFace(sheetBody.GetDesignFace(f)) != null && f.Geometry is Plane)
																											.ToList();
			//mapping transform

			if (circularEdgeParentFaces.Any())
			{
				Plane mappingPlane = circularEdgeParentFaces.First().GetGeometry<Plane>();
				Matrix toolBodyMappingMatrix = Matrix.CreateMapping(mappingPlane.Frame);
				// The inverse of the plane's mapping matrix.
				tcMappingTransform = toolBodyMappingMatrix.Inverse;
			}

			return tcMappingTransform;
		}

		/// <summary>
		/// Uses any one of the circular edges body to get the mapping plane
		/// </summary>
		public static Plane GetMappingPlane(IEnumerable<Edge> circularEdges, SheetMetalAspect sheetMetalAspect)
		{
			// Returns null when no planar face with an opposite face borders the first edge.
			Edge circularEdge = circularEdges.First();
			DesignBody sheetBody = GetDesignBody(circularEdge);
			var circularEdgeParentFaces = circularEdge.Faces.Where(f => sheetMetalAspect.GetOppositeFace(sheetBody.GetDesignFace(f)) != null && f.Geometry is Plane)
																											.ToList();

			if (circularEdgeParentFaces.Any())
			{
				return circularEdgeParentFaces.First().GetGeometry<Plane>();
			}
			return null;
		}

		public static DesignBody GetDesignBody(SpaceClaim.Api.V16.Modeler.Edge edge)
		{
			return DesignBody.GetDesignBody(edge.Body);
		}

		/// <summary>
		/// On a tie the first face with the largest area wins. It returns null for an empty list or
		/// when every area is zero.
		/// </summary>
		private static DesignFace GetDesignFaceWithMaxArea(IEnumerable<DesignFace> faces)
		{
			var facesList = faces.ToList();
			if (facesList.Count == 1)
			{
				return facesList.First();
			}

			double area = 0;
			DesignFace designFaceWithMaxArea = null;
			foreach (var designFace in facesList.Where(designFace => designFace.Area > area))
			{
				designFaceWithMaxArea = designFace;
				area = designFace.Area;
			}
			return designFaceWithMaxArea;
		}
	}
}
