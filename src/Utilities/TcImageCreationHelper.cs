/*
 * Renders part geometry into images with the JRE render pipeline. CreateImage loads a document by
 * URI and collects the design bodies of its folded part, plus those of nested components with
 * accumulated placements. It turns them into DigitalRune triangle meshes, converts these to render
 * meshes in parallel, and renders a 512 by 512 PNG. The camera comes from CreateRenderScene, and
 * the spot lights are fitted to the combined bounding box. CreateToolImage renders a single mesh
 * viewed along the X axis with ambient light only. Any exception inside CreateImage yields null
 * instead of a stream.
 */
using DigitalRune.Geometry.Meshes;
using DigitalRune.Geometry.Shapes;
using JRE.Factories;
using JRE.Interfaces.Scene;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Geometry;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Valdano.Geometry.Agm.Api.Entities3D.GeometricObjects;
using Valdano.DradaRio.AppFW.DocumentManagement;
using Valdano.DradaRio.Common.Infrastructure.Imaging;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SystemFW;

namespace Valdano.DradaRio.BoostDesign.Utilities
{
    public static class TcImageCreationHelper
    {
        /// <summary>
        /// Create a 512 * 512 px snapshot
        /// </summary>
        public static MemoryStream CreateImage(Uri gadUri)
        {
            DigitalRune.Licensing.AddSerialNumber("LICENSE_KEY_PLACEHOLDER");

            MemoryStream image;

            try
            {
                var bodies = new List<Tuple<DesignBody, Matrix>>();
                var rMeshes = new List<Tuple<TriangleMesh, Color>>();

                // Load the document
                TiDocument partDocument = TcComponentRegistry.Instance.GetRegisteredComponent<TiDocumentManager>().GetDocument(gadUri);

                // Get the part of the document.
                if (partDocument != null)
                {
                    var foldedPart = partDocument.RootPart.FoldedPart;
                    // Uses the folded part of an existing FoldedPart when there is one, otherwise
                    // asks the root part for its folded SpaceClaim part.
                    var part = foldedPart != null ? foldedPart.GetPart().GetFoldedPart() : partDocument.RootPart.GetFoldedSpaceClaimPart();

                    // Create Tessalation (collect all DesignBodies from this part)
                    bodies.AddRange(part.GetChildren<DesignBody>().Select(aBody => Tuple.Create(aBody, Matrix.Identity)));
                    foreach (var aComp in part.Components)
                    {
                        var bds = GetBodies(aComp, Matrix.Identity);
                        bodies.AddRange(bds);
                    }
                }

                // Stays empty when no face carries the anchor attribute; otherwise it holds the
                // faces connected to the first anchor face found, and is handed unchanged to every
                // mesh creation call.
                IEnumerable<DesignFace> faces = new List<DesignFace>();
                var anchorFaces = bodies.SelectMany(b => b.Item1.Faces).Where(TcSpaceClaimFaceUtils.IsAnchorFaceAttributeDefined).ToList();
                if (anchorFaces.Any())
                {
                    faces = Tc2DProcessingUtility.GetConnectedFaces(anchorFaces.First(), false);
                }

                foreach (Tuple<DesignBody, Matrix> tuple in bodies)
                {
                    rMeshes.AddRange(TcMeshCreator.CreateRuneMeshesOfDesignBody(tuple.Item1, faces, tuple.Item2));
                }

                // A concurrent bag is needed because the parallel loop below adds from several
                // threads; the order of render objects is therefore not the order of the meshes.
                ConcurrentBag<JRE.Interfaces.Geometry.IRenderObject> renderMesh = new ConcurrentBag<JRE.Interfaces.Geometry.IRenderObject>();

                JREFactory renderFactory = new JREFactory();

                Parallel.ForEach(rMeshes, (meshTuple) =>
                {
                    renderMesh.Add(renderFactory.GeometryFactory.CreateRenderMeshFromRuneMesh(meshTuple.Item1, meshTuple.Item2, DigitalRune.Mathematics.Algebra.Matrix44F.Identity));
                });

                // With no document the body list is empty and rendering still runs, using the unit
                // box fallback in CreateRenderScene.
                IScene scene = CreateRenderScene(renderMesh, 512, 512);

                scene.RenderObjects = renderMesh;

                var renderPipe = renderFactory.RenderPipelineFactory.CreateDefaultRenderPipeline();

                renderPipe.ProcessScene(scene);

                image = renderPipe.GetResult().ToStream(System.Drawing.Imaging.ImageFormat.Png);
            }
            catch
            {
                // Every failure, including a missing or unrenderable document, is turned into
                // null, so callers must handle a null stream.
                image = null;
            }

            return image;
        }

        /// <summary>
        /// Create a snapshot for a tool
        /// </summary>
        public static Bitmap CreateToolImage(TriangleMesh mesh, TiAabb bBox)
        {
            JREFactory factory = new JREFactory();

            List<JRE.Interfaces.Geometry.IRenderObject> renderObjects = new List<JRE.Interfaces.Geometry.IRenderObject>();

            renderObjects.Add(factory.GeometryFactory.CreateRenderMeshFromRuneMesh(mesh, Color.DarkGray, DigitalRune.Mathematics.Algebra.Matrix44F.Identity));

            // The eye sits at x = Minimum.X minus Maximum.X, the negative X extent, on the box
            // centre's Y and Z, and looks at the centre. For X from 10 to 30 that puts the eye at
            // x = -20, aiming at x = 20.
            var camera = factory.CameraFactory.CreateOrthographicCamera(
                new DigitalRune.Mathematics.Algebra.Vector3F((float)(bBox.Minimum.X - bBox.Maximum.X), (float)bBox.Center.Y, (float)bBox.Center.Z),
                new DigitalRune.Mathematics.Algebra.Vector3F((float)bBox.Center.X, (float)bBox.Center.Y, (float)bBox.Center.Z),
                100, 100,
                renderObjects);

            IScene scene = factory.SceneFactory.CreateScene(camera);

            // Only full-intensity ambient light is added here, with no spot lights, unlike
            // CreateRenderScene.
            scene.AmbientLight = factory.LightFactory.CreateAmbientLightWithIntensity(1);

            scene.RenderObjects = renderObjects;

            var renderPipe = factory.RenderPipelineFactory.CreateDefaultRenderPipeline();

            renderPipe.ProcessScene(scene);

            return renderPipe.GetResult();
        }

        /// <summary>
        /// Is used to get the bodies of a component, by working recrusive down the hierarchy
        /// </summary>
        private static List<Tuple<DesignBody, Matrix>> GetBodies(Component aComp, Matrix parentTransform)
        {
            var result = new List<Tuple<DesignBody, Matrix>>();
            // A component whose master has a flat pattern is skipped entirely, including all of
            // its nested components.
            if (aComp.Content.Master.FlatPattern != null)
            {
                return result;
            }

            // Parent transform times placement is passed down the recursion, so each body carries
            // the product of every placement above it.
            var transform = parentTransform * aComp.Placement;
            foreach (var aBody in aComp.Content.Master.GetChildren<DesignBody>())
            {
                var tuple = Tuple.Create(aBody, transform);
                result.Add(tuple);
            }

            foreach (var aComp1 in aComp.Content.Master.Components)
            {
                result.AddRange(GetBodies(aComp1, transform));
            }

            return result;
        }

        private static IScene CreateRenderScene(IEnumerable<JRE.Interfaces.Geometry.IRenderObject> objects, int width, int height)
        {
            var renderFactory = new JREFactory();
            // Materialising once lets the repeated Count and ElementAt calls below work on a fixed
            // snapshot instead of re-enumerating the source.
            objects = objects.ToList();
            // The camera position is fixed at (5000, -5000, 5000) looking at the origin, whatever
            // the geometry's size.
            var camera = renderFactory.CameraFactory.CreateOrthographicCamera(new DigitalRune.Mathematics.Algebra.Vector3F(5000f, -5000f, 5000f),  DigitalRune.Mathematics.Algebra.Vector3F.Zero, width, height, objects);
            IScene scene = renderFactory.SceneFactory.CreateScene(camera);
            // With no objects, a unit box at the origin stands in so that the light placement
            // below still has bounds.
            var bBox = objects.Any() ? objects.First().GetBoundingBox() : new Aabb(DigitalRune.Mathematics.Algebra.Vector3F.Zero, new DigitalRune.Mathematics.Algebra.Vector3F(1f, 1f, 1f));
            // Starts at index 1 because the first object's box seeds bBox.
            for (int i = 1; i < objects.Count(); i++)
            {
                bBox.Grow(objects.ElementAt(i).GetBoundingBox());
            }
            scene.AmbientLight = renderFactory.LightFactory.CreateAmbientLightWithIntensity(0.33);
            // Both lights sit 3 times the larger of the X and Y extents above the box centre.
            var distance = Math.Max(bBox.Extent.X, bBox.Extent.Y);
            // Each coordinate is mirrored one half-size beyond the minimum corner. For X from 0 to
            // 10 (centre 5) the light sits at x = -5; point2 does the same past the maximum, at x
            // = 15.
            var point1 = new DigitalRune.Mathematics.Algebra.Vector3F((2 * (bBox.Minimum.X - bBox.Center.X)) + bBox.Center.X, (2 * (bBox.Minimum.Y - bBox.Center.Y)) + bBox.Center.Y, 3 * distance + bBox.Center.Z);
            scene.AddDiffuseSpotLight(renderFactory.LightFactory.CreateDiffuseSpotLight(point1));
            var point2 = new DigitalRune.Mathematics.Algebra.Vector3F((2 * (bBox.Maximum.X - bBox.Center.X)) + bBox.Center.X, (2 * (bBox.Maximum.Y - bBox.Center.Y)) + bBox.Center.Y, 3 * distance + bBox.Center.Z);
            scene.AddDiffuseSpotLight(renderFactory.LightFactory.CreateDiffuseSpotLight(point2));
            return scene;
        }
    }
}
