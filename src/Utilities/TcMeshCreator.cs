/*
 * Turns the faces of a design body into triangle meshes, each paired with a display color.
 * CreateRuneMeshesOfDesignBody uses the parent's sheet-metal feature to split faces into bend,
 * form and remaining groups. It then tessellates each face on its own through GetAgmMesh, which
 * gets the tessellation from the body shape and hands it to GenerateAGMMesh. That method rebuilds
 * every facet as a triangle, passing each vertex through GetDRVertex to apply the instance
 * transform and a scale of 1000. A face found in anchorSideFaces gets one shared color whatever
 * its group; any other face gets its group color, or its own color when it is in the remaining
 * group and has one.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using Point = SpaceClaim.Api.V16.Geometry.Point;
using System.Linq;
using DigitalRune.Geometry.Meshes;
using DigitalRune.Mathematics.Algebra;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Geometry;
using SpaceClaim.Api.V16.Modeler;

namespace Valdano.DradaRio.BoostDesign.Utilities
{
    public static class TcMeshCreator
    {
        /// <summary>
        /// The result is a lazy filter over a ConcurrentBag, so pairs come back in no guaranteed
        /// order and empty meshes are dropped only when the caller enumerates.
        /// </summary>
        public static IEnumerable<Tuple<TriangleMesh, Color>> CreateRuneMeshesOfDesignBody(DesignBody desBody, IEnumerable<DesignFace> anchorSideFaces, Matrix instanceTransform)
        {
            var facesWithColor = new ConcurrentBag<Tuple<TriangleMesh, Color>>();

            // Get all faces
            ICollection<DesignFace> desFaces = desBody.Faces;

            List<DesignFace> bendFaces = new List<DesignFace>();
            List<DesignFace> formFaces = new List<DesignFace>();


            // get faces based on sheetmetal feature
            var sheetMetalFeature = desBody.Parent.SheetMetal;
            // Without a sheet-metal feature both lists stay empty, so every face of the body
            // reaches the remaining-faces branch below.
            if (sheetMetalFeature != null)
            {
                bendFaces.AddRange(sheetMetalFeature.Bends.SelectMany(aBend => aBend.Faces));
                formFaces.AddRange(sheetMetalFeature.Forms.SelectMany(aForm => aForm.Faces));
            }

            // For bend faces
            if (bendFaces.Any())
            {
                // Create meshes from bend faces
                List<TriangleMesh> runeMeshes = bendFaces.Select(aFace => GetAgmMesh(new List<DesignFace> { aFace }, 0.05, 0.2, instanceTransform)[0]).ToList();

                // Assign color according to bend or forms or other faces
                for (int i = 0; i < bendFaces.Count; i++)
                {
                    // Meshes are built one face at a time in the order of bendFaces; index
                    // i pairs a face with its mesh.
                    facesWithColor.Add(anchorSideFaces.Contains(bendFaces[i]) ? Tuple.Create(runeMeshes[i], Color.FromArgb(51, 153, 204)) : Tuple.Create(runeMeshes[i], Color.FromArgb(180, 120, 210)));
                }
            }

            // Pairing works by index as for bends, with runeMeshes[i] built from formFaces[i].
            if (formFaces.Any())
            {
                // Create meshes from form faces
                List<TriangleMesh> runeMeshes = formFaces.Select(aFace => GetAgmMesh(new List<DesignFace> { aFace }, 0.05, 0.2, instanceTransform)[0]).ToList();

                // Assign color according to bend or forms or other faces
                for (int i = 0; i < runeMeshes.Count; i++)
                {
                    facesWithColor.Add(anchorSideFaces.Contains(formFaces[i]) ? Tuple.Create(runeMeshes[i], Color.FromArgb(51, 153, 204)) : Tuple.Create(runeMeshes[i], Color.FromArgb(190, 140, 60)));
                }
            }

            // note to your self: the .ToList method is necessary to execute the except before the list of faces is passed to the following functions. Othwise you have some problems with the colors.
            var otherFaces = desFaces.Except(bendFaces).Except(formFaces).ToList();

            // Except removes bend and form faces, so those faces are not meshed a second time
            // here, and it yields each remaining face only once.
            if (otherFaces.Any())
            {
                var runeMeshes = otherFaces.Select(aFace => GetAgmMesh(new List<DesignFace> { aFace }, 0.05, 0.2, instanceTransform)[0]).ToList();
                for (int i = 0; i < otherFaces.Count; i++)
                {
                    // This fallback applies when the face has no color of its own, and the
                    // anchor-side check below overrides both cases.
                    Color faceColor = Color.FromArgb(140, 160, 170);

                    var color = otherFaces[i].GetColor(null);

                    if (color.HasValue)
                        faceColor = otherFaces[i].GetColor(null).Value;


                    facesWithColor.Add(anchorSideFaces.Contains(otherFaces[i]) ? Tuple.Create(runeMeshes[i], Color.FromArgb(51, 153, 204)) : Tuple.Create(runeMeshes[i], faceColor));
                }
            }

            // A face whose tessellation has no facets yields a mesh with zero triangles, and such
            // pairs are filtered out here.
            return facesWithColor.Where(t => t.Item1.NumberOfTriangles > 0);
        }


        /// <summary>
        /// All faces are assumed to belong to the body of the first one, and an empty collection
        /// makes First throw. Callers pass one face and read [0], so the tessellation must return
        /// an entry for that face.
        /// </summary>
        private static List<TriangleMesh> GetAgmMesh(ICollection<DesignFace> desfaces, double surfDeviation, double angDeviation, Matrix mapToXY)
        {
            DesignBody desBody = desfaces.First().Parent;
            List<Face> selectedModelFaces = desfaces.Select(aFace => aFace.Shape).ToList();

            // Tessellate
            TessellationOptions tbOptions = new TessellationOptions(surfDeviation, angDeviation);

            // Get tessellation
            IDictionary<Face, FaceTessellation> aFaceTessPair = desBody.Shape.GetTessellation(selectedModelFaces, tbOptions);

            // Return them in a List
            return GenerateAGMMesh(aFaceTessPair, mapToXY);
        }

        private static List<TriangleMesh> GenerateAGMMesh(IDictionary<Face, FaceTessellation> aFaceTessPair, Matrix mapToXY)
        {
            List<TriangleMesh> aDRMeshes = new List<TriangleMesh>();

            // One mesh is built per dictionary entry, so a single input face gives a one-element
            // list.
            foreach (KeyValuePair<Face, FaceTessellation> pair in aFaceTessPair)
            {
                TriangleMesh aDRMesh = new TriangleMesh();

                FaceTessellation aFaceTessellet = pair.Value;
                foreach (Facet aFacet in aFaceTessellet.Facets)
                {
                    // Facets hold indices into the Vertices list, and each is looked up and
                    // transformed separately, so a vertex shared by several facets is transformed
                    // once per facet.
                    Vector3F vertex0 = GetDRVertex(aFaceTessellet.Vertices[aFacet.Vertex0].Position, mapToXY);
                    Vector3F vertex1 = GetDRVertex(aFaceTessellet.Vertices[aFacet.Vertex1].Position, mapToXY);
                    Vector3F vertex2 = GetDRVertex(aFaceTessellet.Vertices[aFacet.Vertex2].Position, mapToXY);
                    aDRMesh.Add(new DigitalRune.Geometry.Shapes.Triangle(vertex0, vertex1, vertex2));
                }

                aDRMeshes.Add(aDRMesh);
            }

            return aDRMeshes;
        }

        private static Vector3F GetDRVertex(Point scPoint, Matrix mapToXY)
        {
            // The transform is applied before scaling, so a mapped point (0.01, 0.002, 0) becomes
            // (10, 2, 0) as floats.
            Point mappedPoint = mapToXY * scPoint;
            double factor = 1000;

            return new Vector3F((float)(mappedPoint.X * factor), (float)(mappedPoint.Y * factor), (float)(mappedPoint.Z * factor));
        }
    }
}
