/*
 * Validates and prepares a sheet-metal CAD part before bend design: it checks material, thickness,
 * DIN notation, bends and forms, and tool categories, and it picks an anchor face and unfolds the
 * part. Each instance is built around one CAD part and caches the master SpaceClaim part of its
 * component, and most instance checks read that cached part. The tool-category and unassigned-bend
 * queries first require that the part has bends or forms, then hand off to a tool type validator
 * and keep only bends listed among the part's primary and coupled bends. The unfold path sets
 * attributes, chooses an anchor face through a chain of fallbacks, and runs inside a kernel
 * command. The static helpers work on a part passed in: they rebuild corner reliefs, count bodies
 * and rank faces to find an anchor face.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valdano.DradaRio.AppFW.BaseFramework;
using Valdano.DradaRio.AppFW.BaseFramework.Units;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.Common.Infrastructure.Logging;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.Extensions;
using SpaceClaim.Api.V16.Geometry;
using SpaceClaim.Api.V16;
using Valdano.DradaRio.AppFW.ViewManagement.InteractionTools;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;
using Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders;
using Valdano.DradaRio.SystemFW.Helper;
using Valdano.DradaRio.BoostDesign.Resources;
using Valdano.DradaRio.Common.Infrastructure;
using Valdano.DradaRio.BoostDesign.Utilities;
using Valdano.DradaRio.AppFW.BaseFramework.Command;

namespace Valdano.DradaRio.BoostDesign.CADValidator
{
    /// <summary>
    /// This class is designed to hold all CADValidator methods.
    /// </summary>
    public class TcCADValidator
    {
        /// <summary>
        /// Master part of the component's content, read by the sheet-metal, material and unfold
        /// checks.
        /// </summary>
        private readonly Part mSCPart;
        private readonly TcCADPart mCadPart;
        /// <summary>
        /// Holds the fallback anchor-face strategy, set by InitializeAlgorithmContext and used by
        /// SelectAnchorFaceAndUnfold.
        /// </summary>
        private TcAnchorFaceAlgorithmContext mAlgorithmContext;
        private readonly TiMaterialProvider mMaterialProvider;
        /// <summary>
        /// Does the tool-category and unassigned-bend lookups for VerifyToolCategory and
        /// GetUnAssignedCadBendFeatures.
        /// </summary>
        private TcToolTypeValidator mToolTypeValidator;

        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="cadPart"></param>
        /// <param name="bendToolProvider"></param>
        public TcCADValidator(TcCADPart cadPart, TiBendTechnologyProvider bendToolProvider)
        {
            mCadPart = cadPart;
            // The SpaceClaim part comes from the CAD part's own component, whereas the other
            // constructor takes it from a component passed in separately.
            TcSpaceClaimComponent component = cadPart.Component.SpaceClaimComponent;
            mSCPart = component.Component.Content.Master;
            mToolTypeValidator = new TcToolTypeValidator(bendToolProvider);
            // The material provider is what VerifyMaterial and IsDINMaterial use to look up
            // materials by name.
            mMaterialProvider = new TcMaterialProviderFactory().GetMaterialProvider();
            // Runs last so the anchor-face strategy exists before any unfold is requested.
            InitializeAlgorithmContext();
        }

        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="cadPart"></param>
        /// <param name="component"></param>
        public TcCADValidator(TcCADPart cadPart, TcComponent component)
        {
            mCadPart = cadPart;
            TcSpaceClaimComponent spaceClaimComponent = component.SpaceClaimComponent;
            mSCPart = spaceClaimComponent.Component.Content.Master;
            InitializeAlgorithmContext();
        }

        /// <summary>
        ///     Handles relief on the part
        /// </summary>
        /// <param name="cadPart"></param>
        public static void UpdateReliefs(TcCADPart cadPart)
        {
            // Reliefs are rebuilt on the folded part's sheet-metal aspect; if the aspect is null,
            // nothing is changed.
            SheetMetalAspect asp = ((TcSpaceClaimPart) cadPart.CadPartGeometry.SpaceClaimCADPart).GetFoldedPart()
                .SheetMetal;

            if (null != asp)
            {
                // Each corner gets a new relief of the same kind and dimensions, so its Relief
                // setter runs again with unchanged values, and a failure on one corner is caught
                // so the others are still processed.
                foreach (SheetMetalCorner corner in asp.Corners)
                    try
                    {
                        CornerRelief cornerRelief = corner.Relief;

                        // Each type test runs independently, so a relief matching none of these
                        // kinds, or a null relief, leaves the corner as it is.
                        if (cornerRelief is CircularRelief)
                        {
                            CircularRelief cornerReliefTemp = cornerRelief as CircularRelief;
                            corner.Relief = new CircularRelief(cornerReliefTemp.Diameter);
                        }

                        if (cornerRelief is RectangularRelief)
                        {
                            RectangularRelief cornerReliefTemp = cornerRelief as RectangularRelief;
                            corner.Relief = new RectangularRelief(cornerReliefTemp.Length1, cornerReliefTemp.Length2);
                        }

                        if (cornerRelief is TriangularRelief)
                        {
                            TriangularRelief cornerReliefTemp = cornerRelief as TriangularRelief;
                            corner.Relief = new TriangularRelief(cornerReliefTemp.Width, cornerReliefTemp.Height);
                        }

                        if (cornerRelief is SquareRelief)
                        {
                            SquareRelief cornerReliefTemp = cornerRelief as SquareRelief;
                            corner.Relief = new SquareRelief(cornerReliefTemp.Width);
                        }

                        if (cornerRelief is DiagonalRelief)
                        {
                            DiagonalRelief cornerReliefTemp = cornerRelief as DiagonalRelief;
                            corner.Relief = new DiagonalRelief(cornerReliefTemp.Length1, cornerReliefTemp.Length2);
                        }

                        if (cornerRelief is LaserEdgeRelief)
                        {
                            LaserEdgeRelief cornerReliefTemp = cornerRelief as LaserEdgeRelief;
                            corner.Relief = new LaserEdgeRelief(cornerReliefTemp.Diameter);
                        }

                        if (cornerRelief is LaserSymmetricRelief)
                        {
                            LaserSymmetricRelief cornerReliefTemp = cornerRelief as LaserSymmetricRelief;
                            corner.Relief = new LaserSymmetricRelief(cornerReliefTemp.Diameter);
                        }
                    }
                    catch (System.InvalidOperationException)
                    {
                        // corner is not allowed to have a relief
                    }
                    catch (System.NullReferenceException)
                    {
                    }
            }
        }

        /// <summary>
        ///     Checks whether or not cadPart has one SM body
        /// </summary>
        /// <param name="cadPart"></param>
        /// <returns></returns>
        public static bool IsOneSheetMetalBody(TcCADPart cadPart)
        {
            // SpaceClaim can only identify one body
            return cadPart.Component.Bodies.Count() == 1;
        }

        /// <summary>
        ///     An algorithm which returns the anchor face of the part to be unfolded.
        /// </summary>
        /// <param name="mainPart">
        ///     SpaceClaim part to unfold.
        /// </param>
        /// <returns>the anchor face of the first body of a part project</returns>
        public static DesignFace SelectAnchorFace(Part mainPart)
        {
            // Planar faces that meet a bend along a straight side edge are collected here, without
            // duplicates, as anchor candidates.
            List<DesignFace> meetingEdgePlaneFaces = new List<DesignFace>();
            ICollection<Bend> scBends = mainPart.SheetMetal.Bends;
            DesignFace selectedFace = null;

            // With no bends, the largest-area face of the first body is chosen. Where is evaluated
            // lazily against the current largArea, so areas 5, 3, 8 select 5 and then 8, ties keep
            // the earlier face, and all-zero areas return null.
            if (!scBends.Any())
            {
                double largArea = 0;
                foreach (DesignFace item in mainPart.Bodies.First().Faces.Where(face => largArea < face.Area))
                {
                    largArea = item.Area;
                    selectedFace = item;
                }

                return selectedFace;
            }

            // Reset again before ranking, so this starting value is not used.
            int noOfSides = 0;
            // find the inner face of Sm bend:
            foreach (Bend bend in scBends)
            foreach (DesignFace face in bend.Faces)
            {
                // Planar bend faces are skipped; only curved bend faces are scanned for side
                // edges.
                Plane plane = face.Shape.GetGeometry<Plane>();
                if (null != plane)
                    continue;

                // search from mainPart planar faces for given bend
                foreach (var sideEdge in face.Edges)
                {
                    SpaceClaim.Api.V16.Modeler.Edge scEdge = sideEdge.Shape;
                    var pEndPoint = scEdge.EndPoint;
                    // Vector from end to start; adding half of it to the end point gives the edge
                    // midpoint.
                    Vector scalVector = scEdge.StartPoint - pEndPoint;

                    //get mid point of the cylindrical edge
                    Point midPoint = pEndPoint + scalVector / 2.0;

                    // get normal direction from cylindrical face perspective
                    Direction faceNormalDirection = face.Shape.ProjectPoint(midPoint).Normal;

                    // Normals are flipped for reversed faces so both normals compare in their
                    // outward sense.
                    if (face.Shape.IsReversed)
                        faceNormalDirection = -faceNormalDirection;
                    // Only straight edges are used to find neighbours, so curved edges of the bend
                    // face add no candidates.
                    Line line = scEdge.GetGeometry<Line>();
                    if (null != line)
                        // search for the side edge perpendicular to the cylindrical face and second face
                        foreach (DesignFace oneFace in sideEdge.Faces)
                        {
                            Direction planeNormalDirection = oneFace.Shape.ProjectPoint(midPoint).Normal;

                            if (oneFace.Shape.IsReversed)
                                planeNormalDirection = -planeNormalDirection;

                            // Directions are expected to be parallel if the side edge is perpendicular as well. projection normal direction of adj faces
                            if (faceNormalDirection.IsParallel(planeNormalDirection))
                            {
                                // get anchor face
                                Plane anchorFaceGeom = oneFace.Shape.GetGeometry<Plane>();
                                if (null != anchorFaceGeom)
                                    if (!meetingEdgePlaneFaces.Contains(oneFace))
                                        meetingEdgePlaneFaces.Add(oneFace);
                            }
                        }
                }
            }

            // Find and rank connected faces, faces with most connections have highest rank
            noOfSides = 0;
            // Each candidate is ranked by how many cylinder or cone faces border it. The
            // comparison is strict, so ties keep the first candidate; for example counts 2, 3, 3
            // select the second face, and all-zero counts return null.
            foreach (DesignFace selectableFace in meetingEdgePlaneFaces)
                if (selectableFace.IsPlaneFace())
                {
                    // New algorithm for anchor face
                    int connectionCount = selectableFace.AdjacentFaces.Count(f => f.IsCylinderOrConeFace());

                    if (connectionCount > noOfSides)
                    {
                        noOfSides = connectionCount;
                        selectedFace = selectableFace;
                    }
                }

            return selectedFace;
        }
        #region CADValidator

        /// <summary>
        /// To verify Material Name and Thickness
        /// </summary>
        /// <param name="materialName"></param>
        /// <returns></returns>
        public bool VerifyMaterial(string materialName)
        {
            // check if material is defined.
            bool verifyResult = !string.IsNullOrEmpty(materialName);
            // Both conditions must hold: the provider knows the material and the database lists at
            // least one thickness for it.
            if (verifyResult)
                verifyResult = (mMaterialProvider.GetMaterialByName(materialName) != null) &&
                               TcThicknessUtility.GetThicknessForMaterialFromDb(materialName).Any();

            // An error is reported and logged only for a named material that fails; an empty name
            // returns false silently.
            if (!verifyResult && !string.IsNullOrEmpty(materialName))
            {
                TcMessageUtility.ReportStatus(23311099,
                    TeMessageType.Error, materialName);
                TcMessageUtility.LogMessageInEnglish(23311099,
                    TeLoggingLevel.Error, materialName);
            }

            return verifyResult;
        }


        /// <summary>
        /// Verifies the mat and thickness.
        /// </summary>
        /// <param name="materialName">Name of the material.</param>
        /// <returns>
        ///   <c>true</c> if valid.
        /// </returns>
        public bool VerifyThickness(string materialName)
        {
            bool verifyResult = false;
            if (!string.IsNullOrEmpty(materialName))
            {
                // The part's current thickness is compared by equality against each database
                // thickness for the material, so any mismatch fails the check.
                TcLength materialThickness = mCadPart.GetThickness();

                verifyResult = TcThicknessUtility.GetThicknessForMaterialFromDb(materialName)
                    .Any(matThickness => materialThickness == matThickness);
                if (!verifyResult)
                {
                    // The message shows the thickness in user units together with the material
                    // name.
                    TcMessageUtility.ReportStatus(23311103,
                        TeMessageType.Error, materialThickness.ConvertToUserUnit(), materialName);
                    TcMessageUtility.LogMessageInEnglish(23311103,
                        TeLoggingLevel.Error, materialThickness.ConvertToUserUnit(), materialName);
                }
            }

            return verifyResult;
        }


        /// <summary>
        /// Verifies the state of the tool.
        /// </summary>
        /// <returns>true if valid. </returns>
        public IEnumerable<bool> VerifyToolCategory()
        {
            // An empty sequence is returned when the part has no bends or forms, so callers get no
            // results rather than a failure.
            IEnumerable<bool> result = new List<bool>();
            if (!VerifyPartBendsAndForms())
                return result;

            if (null != mSCPart && null != mSCPart.SheetMetal)
                result = mToolTypeValidator.VerifyToolCategory(mCadPart);

            return result;
        }

        /// <summary>
        /// Gets the un assigned bends.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<TcCADBendFeature> GetUnAssignedCadBendFeatures()
        {
            IEnumerable<TcCADBendFeature> incompleteBends = new List<TcCADBendFeature>();
            if (!VerifyPartBendsAndForms())
                return incompleteBends;

            if (null != mSCPart && null != mSCPart.SheetMetal)
                incompleteBends = mToolTypeValidator.GetUnAssignedCadBendFeatures(mCadPart);

            // Only features that are keys of the part's primary-and-coupled bend map are returned,
            // and ToList materialises the filtered result.
            var primBendAndCoupledBends = mCadPart.PrimaryAndCoupledBends;

            return incompleteBends
                .Where(cadBendFeature => primBendAndCoupledBends.Keys.Contains(cadBendFeature)).ToList();
        }

        /// <summary>
        /// Gets the un assigned bends.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<TcCADBendFeature> GetUnAssignedCadBendFeaturesGad(
            IEnumerable<TcCADBendFeature> cadBendFeatures)
        {
            IEnumerable<TcCADBendFeature> incompleteBends = new List<TcCADBendFeature>();
            if (!VerifyPartBendsAndForms())
                return incompleteBends;

            if (null != mSCPart && null != mSCPart.SheetMetal)
                incompleteBends = TcToolTypeValidator.GetUnAssignedCadBendFeaturesGad(cadBendFeatures);

            var primBendAndCoupledBends = mCadPart.PrimaryAndCoupledBends;

            return incompleteBends
                .Where(cadBendFeature => primBendAndCoupledBends.Keys.Contains(cadBendFeature)).ToList();
        }

        /// <summary>
        /// Verifies the part for bend or forms.
        /// </summary>
        /// <returns></returns>
        public bool VerifyPartBendsAndForms()
        {
            // A part without a sheet-metal aspect has no bends or forms.
            return null != mSCPart && null != mSCPart.SheetMetal && (mSCPart.SheetMetal.Bends.Any() || mSCPart.SheetMetal.Forms.Any());
        }

        #endregion


        #region DIN Material Validation

        /// <summary>
        /// Check whether the material displayed as valid if the user is trying to do the BD operation.
        /// </summary>
        /// <param name="message"> invalid message dispalyed to the user.</param>
        /// <returns></returns>
        public bool IsDINMaterial(ref string message)
        {
            string din = string.Empty;
            // A part with no material leaves din empty, which counts as invalid.
            if (null != mSCPart && null != mSCPart.Material)
                din = mMaterialProvider.GetMatDINNotation(mSCPart.Material.Name);
            bool valid = !string.IsNullOrEmpty(din);
            // The message is written only on failure; on success the caller's string is left as it
            // was.
            if (!valid)
                message = CADViewModelResource.INVALID_DIN_MATERIAL;

            return valid;
        }

        #endregion


        /// <summary>
        /// Selects the anchor face and unfold.
        /// </summary>
        /// <returns> true if unfolded else false</returns>
        public bool SelectAnchorFaceAndUnfold()
        {
            bool isUnfolded = false;
            try
            {
                // Returns false before any command runs when the part has no sheet-metal aspect or
                // no bodies.
                if (null == mSCPart.SheetMetal || !mSCPart.Bodies.Any())
                    return false;
                // The task lambda assigns the captured isUnfolded, which is returned after
                // Execute.
                TcKernel.Execute("AutomaticUnfold", new TdCommandTask(() =>
                {
                    // update roll direction mdcpg attributes
                    TcAnchorFaceSelector.SetRoolDirectionAttribute(mSCPart);

                    TcAutoConvertViewModel autoConvert = new TcAutoConvertViewModel(mSCPart);
                    TcCADPartGeometry cadGeometry = null;
                    if (null != mCadPart)
                        cadGeometry = mCadPart.CadPartGeometry;
                    // The first choice is the anchor face stored as an attribute on the part
                    // geometry.
                    DesignFace anchorFace = autoConvert.
                                        FindAnchorFaceByAttribute(cadGeometry);

                    SheetMetalAspect smAspect = mSCPart.SheetMetal;
                    // An attribute face lying on a bend or form is rejected so that the next
                    // fallback is used.
                    if (!IsValidAnchorFace(anchorFace, smAspect))
                    {
                        anchorFace = null;
                    }
                    // Second fallback: the algorithm context's strategy, set in
                    // InitializeAlgorithmContext.
                    anchorFace = anchorFace ?? mAlgorithmContext.GetAnchorFace(mSCPart, cadGeometry);
                    // No edges for convert Part.
                    if (null == anchorFace && null != cadGeometry && null != cadGeometry.SpaceClaimCADPart
                        && null != cadGeometry.SpaceClaimCADPart.SheetMetalBendGraph &&
                        !cadGeometry.SpaceClaimCADPart.SheetMetalBendGraph.Vertices.Any())
                    {
                        // Last fallback, used only when the bend graph has no vertices: the first
                        // face of the first bend.
                        anchorFace = cadGeometry.SpaceClaimCADPart.SheetMetalBendGraph.SheetMetal.Bends.First()
                            .Faces.First();
                    }

                    // Undo last created unfold.
                    mSCPart.DeleteUnfoldIfAlreadyPresent();
                    // Any existing unfold is deleted first; the anchor face is used only as a
                    // gate, and without one the result stays false.
                    if (null != anchorFace)
                        isUnfolded = mSCPart.GetIfUnfoldCreated();
                }));
            }
            catch (InvalidOperationException exc)
            {
                // Both handled exception types are logged and turned into a false result.
                TcLogger.LogMessage(exc, TeLoggingLevel.All);
                isUnfolded = false;
            }
            catch (InvalidCastException exc)
            {
                TcLogger.LogMessage(exc, TeLoggingLevel.All);
                isUnfolded = false;
            }

            return isUnfolded;
        }

        /// <summary>
        /// Returns true unless the face belongs to a bend or form of the aspect; a null face is
        /// found in neither list and counts as valid.
        /// </summary>
        private static bool IsValidAnchorFace(DesignFace anchorFace, SheetMetalAspect sheetMetalAspect)
        {
            bool isValid = true;

            IEnumerable<DesignFace> bendFaces = sheetMetalAspect.Bends.SelectMany(b => b.Faces);
            IEnumerable<DesignFace> formFaces = sheetMetalAspect.Forms.SelectMany(f => f.Faces);
            if (bendFaces.Contains(anchorFace) || formFaces.Contains(anchorFace))
                isValid = false;

            return isValid;
        }


        /// <summary>
        /// Called from both constructors so mAlgorithmContext is never null when
        /// SelectAnchorFaceAndUnfold reaches its fallback.
        /// </summary>
        private void InitializeAlgorithmContext()
        {
            mAlgorithmContext = new TcAnchorFaceAlgorithmContext();
            // The strategy is a method group from TcAnchorFaceSelector, taking a part and
            // returning a face.
            Func<Part, DesignFace> findAnchorfaceCdPro = TcAnchorFaceSelector.SelectAnchorFace;
            mAlgorithmContext.AnchorFaceFindStrategy = findAnchorfaceCdPro;
        }
    }
}
