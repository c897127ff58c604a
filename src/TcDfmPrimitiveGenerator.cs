using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using Valdano.DradaRio.AppFW.BaseFramework.ApplicationSettings;
using Valdano.DradaRio.AppFW.ViewManagement;
using Valdano.DradaRio.BoostDesign.DfmHighlightStrategy;
using Valdano.DradaRio.BoostDesign.Utilities;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SpaceClaimInfra.SpaceClaimInfraInterface;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.ValdanoTechInfraInterface;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;
using TcSheetMetalUtils = Valdano.DradaRio.BoostDesign.Utilities.TcSheetMetalUtils;

namespace Valdano.DradaRio.BoostDesign
{
    /// <summary>
    /// Helper class for creating Primitives.
    /// </summary>
    public static class TcDfmPrimitiveGenerator
    {
        /// <summary>
        /// Creates the mesh primitive graphic for highlight, displaying relevant bend lines.
        /// </summary>
        /// <param name="dfmHighlightInfo">The dfm highlight information.</param>
        /// <returns>Returns the mesh primitive graphic</returns>
        public static TcGraphic CreateMeshPrimitiveGraphics(TsDfmHighlightInfo dfmHighlightInfo)
        {
            // Starts empty so that the shared builder adds only the bend index labels and the
            // part, bend, form or face highlights, with no error text.
            List<TcGraphic> graphics = new List<TcGraphic>();

            return CreateMeshPrimitiveGraphic(dfmHighlightInfo, graphics);
        }

        /// <summary>
        /// Creates the mesh primitive graphic for highlight with text, displaying text for error messages in addition to relevant
        /// bend lines.
        /// </summary>
        /// <param name="dfmHighlightInfo">The dfm highlight information.</param>
        /// <returns>Returns the mesh primitive graphic</returns>
        public static TcGraphic CreateMeshPrimitiveGraphicsWithText(TsDfmHighlightInfo dfmHighlightInfo)
        {
            List<TcGraphic> graphics = new List<TcGraphic>();

            // Text goes in first so it sits ahead of the bend index labels in the child list;
            // bends take priority over forms, and with neither no text is added.
            TcGraphic textPrimitiveGraphic = CreateTextPrimitiveGraphic(dfmHighlightInfo);
            if (textPrimitiveGraphic != null)
            {
                graphics.Add(textPrimitiveGraphic);
            }

            return CreateMeshPrimitiveGraphic(dfmHighlightInfo, graphics);
        }

        /// <summary>
        /// Creates the side face primitive graphics, coloring the bend side faces and adding the display text.
        /// </summary>
        /// <param name="sheetMetalBends">The sheet metal bends.</param>
        /// <param name="displayText">The display text.</param>
        /// <returns>Returns the Side face primitive graphic</returns>
        public static TcGraphic CreateSideFacePrimitiveGraphics(IEnumerable<TcSheetMetalBend> sheetMetalBends, string displayText)
        {
            List<TcGraphic> graphics = new List<TcGraphic>();

            // The labels always come from the current CAD part, not from the bends passed in, so
            // every feature number is shown even when only some side faces are colored. The result
            // can be null and is still added to the list.
            TcGraphic bendIndexPrimitiveGraphic = CreateBendIndexPrimitiveGraphic(TcSheetMetalUtils.GetCadPart());
            graphics.Add(bendIndexPrimitiveGraphic);
            // Any() on a lazy sequence may enumerate it; it is enumerated again by the text helper
            // and by the side face step.
            if (sheetMetalBends != null && sheetMetalBends.Any())
            {
                TcGraphic textPrimitiveGraphic = TcDisplayPrimitivesHelper.CreateTextPrimitiveGraphic(sheetMetalBends, displayText);

                if (textPrimitiveGraphic != null)
                {
                    graphics.Add(textPrimitiveGraphic);
                }
            }

            CreateSidefacePrimitiveGraphic(sheetMetalBends, graphics);

            // The outer graphic holds no primitives of its own; it only groups the child graphics
            // under one black style.
            var tcGraphicParam = TcGraphicStyle.Create(Color.Black, Color.Empty);
            var primitives = new List<TcPrimitive>();
            return TcGraphic.Create(tcGraphicParam, primitives, graphics);
        }

        /// <summary>
        /// Creates a graphic with a primitive circle at the coordinator system origin and text representing
        /// the features bend index for each row of graphics.
        /// </summary>
        /// <param name="cadPart">The CAD part.</param>
        /// <returns>A graphic with circle and text or null</returns>
        public static TcGraphic CreateBendIndexPrimitiveGraphic(TcCADPart cadPart)
        {
            Dictionary<TcPrimitive, TeWorkStep> allPrimitivesWorkStepMap;
            // False means the part's component is gone, so no labels are drawn at all. A null part
            // with no fallback part still passes and gives an empty map.
            if (!GetCadPartBendIndexPrimitives(cadPart, out allPrimitivesWorkStepMap))
            {
                return null;
            }

            bool isPartHighlightingEnabled;
            // The cast result is not checked; this assumes the settings manager is always
            // registered. If the key is missing, TryGetValue leaves the flag false and all labels
            // are drawn in one plain style.
            TiApplicationSettingsManager manager = TcComponentRegistry.Instance.GetRegisteredComponent<TiApplicationSettingsManager>();
            manager.TryGetValue("HighlightNonCurrentProcessFeatures", out isPartHighlightingEnabled);

            TcGraphic bendIndexGraphics;
            if (isPartHighlightingEnabled)
            {
                bendIndexGraphics = CreateHighlightedBendIndexGraphics(allPrimitivesWorkStepMap);
            }
            else
            {
                bendIndexGraphics = TcGraphic.Create(TcGraphicStyle.Create(Color.Black, Color.Empty, Color.Empty), allPrimitivesWorkStepMap.Keys);
            }

            // Labels are placed in the part's local coordinates, so they follow the component's
            // placement. Without a live component they stay untransformed.
            if (cadPart != null && cadPart.Component != null && !cadPart.Component.IsDeleted)
            {
                var transform = cadPart.Component.SpaceClaimComponent.Component.Placement;
                bendIndexGraphics.Graphic.Transform = transform;
            }

            return bendIndexGraphics;
        }

        #region Private Methods

        /// <summary>
        /// Creates the mesh primitive graphic for highlight.
        /// </summary>
        /// <param name="dfmHighlightInfo">The dfm highlight information.</param>
        /// <returns>Returns the mesh primitive graphic</returns>
        private static TcGraphic CreateMeshPrimitiveGraphic(TsDfmHighlightInfo dfmHighlightInfo, List<TcGraphic> graphics)
        {
            // The labels are added before any highlight, so they come first among the children and
            // are present whichever branch runs below.
            TcGraphic bendIndexPrimitiveGraphic = CreateBendIndexPrimitiveGraphic(TcSheetMetalUtils.GetCadPart());
            graphics.Add(bendIndexPrimitiveGraphic);
            // Body highlights replace the bend, form and face highlights. Those three are drawn
            // only when no part body graphic was made, including when every body returned null.
            if (CreatePartBodyPrimitiveGraphic(dfmHighlightInfo.ModlerParts, graphics) == false)
            {
                CreateBendPrimitiveGraphic(dfmHighlightInfo.SheetMetalBends, graphics);
                CreateFormPrimitiveGraphic(dfmHighlightInfo.SheetMetalForms, graphics);
                CreateFacePrimitiveGraphic(dfmHighlightInfo.Faces, graphics);
            }

            var tcGraphicParam = TcGraphicStyle.Create(Color.Black, Color.Empty);
            var primitives = new List<TcPrimitive>();

            return TcGraphic.Create(tcGraphicParam, primitives, graphics);
        }

        /// <summary>
        /// Creates the face primitive graphic.
        /// </summary>
        /// <param name="faces">The faces.</param>
        /// <param name="graphics">The graphics.</param>
        private static void CreateFacePrimitiveGraphic(IEnumerable<TcFace> faces, ICollection<TcGraphic> graphics)
        {
            if (faces != null && faces.Any())
            {
                TcGraphic faceGraphic = TcDisplayPrimitivesHelper.CreateFaceGraphic(faces);
                if (faceGraphic != null)
                {
                    graphics.Add(faceGraphic);
                }
            }
        }

        /// <summary>
        /// Creates the form primitive graphic.
        /// </summary>
        /// <param name="sheetMetalForms">The <see cref="TcSheetMetalForm"/>s.</param>
        /// <param name="graphics">The graphics.</param>
        private static void CreateFormPrimitiveGraphic(IEnumerable<TcSheetMetalForm> sheetMetalForms, ICollection<TcGraphic> graphics)
        {
            if (sheetMetalForms != null && sheetMetalForms.Any())
            {
                TcGraphic faceGraphic = TcDisplayPrimitivesHelper.CreateFormFaceGraphic(sheetMetalForms);

                if (faceGraphic != null)
                {
                    graphics.Add(faceGraphic);
                }
            }
        }

        /// <summary>
        /// Creates the bend primitive graphic.
        /// </summary>
        /// <param name="sheetMetalBends">The <see cref="TcSheetMetalBend"/>s.</param>
        /// <param name="graphics">The graphics.</param>
        private static void CreateBendPrimitiveGraphic(IEnumerable<TcSheetMetalBend> sheetMetalBends, ICollection<TcGraphic> graphics)
        {
            if (sheetMetalBends != null && sheetMetalBends.Any())
            {
                TcGraphic bendGraphic = TcDisplayPrimitivesHelper.CreateBendFaceGraphic(sheetMetalBends);

                if (bendGraphic != null)
                {
                    graphics.Add(bendGraphic);
                }
            }
        }

        /// <summary>
        /// Creates the part body primitive graphic.
        /// </summary>
        /// <param name="modelerParts">The <see cref="TcModelerPart"/>s.</param>
        /// <param name="graphics">The graphics.</param>
        /// <returns>True, if part body primitive graphic creation was successful, else false.</returns>
        private static bool CreatePartBodyPrimitiveGraphic(IEnumerable<TcModelerPart> modelerParts, ICollection<TcGraphic> graphics)
        {
            bool isBodyPrimitivesCreationSuccessful = false;
            if (modelerParts != null && modelerParts.Any())
            {
                // Null body graphics are dropped, so the result is true only if at least one body
                // graphic was actually added.
                foreach (TcGraphic bodyGraphic in modelerParts.SelectMany(modelerPart => modelerPart.Bodies.Select(TcDisplayPrimitivesHelper.CreatePartBodyGraphic).Where(bodyGraphic => bodyGraphic != null)))
                {
                    graphics.Add(bodyGraphic);
                    isBodyPrimitivesCreationSuccessful = true;
                }
            }

            return isBodyPrimitivesCreationSuccessful;
        }

        /// <summary>
        /// Creates the sidesface primitive graphic.
        /// </summary>
        /// <param name="sheetMetalBends">Sheet Metal Bends.</param>
        /// <param name="graphics">The graphics.</param>
        private static void CreateSidefacePrimitiveGraphic(IEnumerable<TcSheetMetalBend> sheetMetalBends, ICollection<TcGraphic> graphics)
        {
            if (sheetMetalBends != null && sheetMetalBends.Any())
            {
                TcGraphic sidefaceGraphic = TcDisplayPrimitivesHelper.CreateSideFaceGraphic(sheetMetalBends);

                if (sidefaceGraphic != null)
                {
                    graphics.Add(sidefaceGraphic);
                }
            }
        }

        /// <summary>
        /// Creates the text primitive graphic.
        /// </summary>
        /// <param name="dfmHighlightInfo">The dfm highlight info.</param>
        /// <returns>The text primitive graphic or <c>null</c>.</returns>
        private static TcGraphic CreateTextPrimitiveGraphic(TsDfmHighlightInfo dfmHighlightInfo)
        {
            TcGraphic toBeReturnedGraphic = null;
            // Only one text graphic is built: bends are checked first and forms are used only when
            // there are no bends. An empty display text is passed.
            if (dfmHighlightInfo.SheetMetalBends != null && dfmHighlightInfo.SheetMetalBends.Any())
            {
                toBeReturnedGraphic = TcDisplayPrimitivesHelper.CreateTextPrimitiveGraphic(dfmHighlightInfo.SheetMetalBends, string.Empty);
            }
            else if (dfmHighlightInfo.SheetMetalForms != null && dfmHighlightInfo.SheetMetalForms.Any())
            {
                toBeReturnedGraphic = TcDisplayPrimitivesHelper.CreateTextPrimitiveGraphic(dfmHighlightInfo.SheetMetalForms, string.Empty);
            }

            return toBeReturnedGraphic;
        }

        /// <summary>
        /// Creates the highlighted bend index graphics incorporating the supplied workstep primitive assignments.
        /// </summary>
        /// <param name="allPrimitivesProcessStatusMap">A dictionary representing pairs of <see cref="TcPrimitive"/>s and <see cref="TeWorkStep"/>s of a cad part.</param>
        /// <returns>The highlighted bend index graphics as <see cref="TcGraphic"/></returns>
        private static TcGraphic CreateHighlightedBendIndexGraphics(Dictionary<TcPrimitive, TeWorkStep> allPrimitivesProcessStatusMap)
        {
            var bendingPrimitives = new List<TcPrimitive>();
            var deepDrawingPrimitives = new List<TcPrimitive>();
            var remainingPrimitives = new List<TcPrimitive>();
            foreach (var workStepPrimitiveMapping in allPrimitivesProcessStatusMap)
            {
                // The mapping is not one-to-one. DEEPDRAWING labels go to the unstyled remainder,
                // FORM labels get the green style, and any other work step is dropped and never
                // drawn.
                if (workStepPrimitiveMapping.Value == TeWorkStep.DEEPDRAWING)
                {
                    remainingPrimitives.Add(workStepPrimitiveMapping.Key);
                }
                else if (workStepPrimitiveMapping.Value == TeWorkStep.BENDING)
                {
                    bendingPrimitives.Add(workStepPrimitiveMapping.Key);
                }
                else if (workStepPrimitiveMapping.Value == TeWorkStep.FORM)
                {
                    deepDrawingPrimitives.Add(workStepPrimitiveMapping.Key);
                }
            }

            // Bending labels are drawn with red fill and deep-drawing (FORM) labels with green
            // fill. Both use a black outline and yellow as the second color.
            var graphicStyleForBendFaces = TcGraphicStyle.Create(Color.Black, Color.Yellow, Color.Red);
            var graphicStyleforDeepDrawingFaces = TcGraphicStyle.Create(Color.Black, Color.Yellow, Color.Green);

            var bendFacesGraphic = TcGraphic.Create(graphicStyleForBendFaces, bendingPrimitives);
            var deepDrawingFaceGraphic = TcGraphic.Create(graphicStyleforDeepDrawingFaces, deepDrawingPrimitives);

            // Remaining primitives sit on the parent graphic, and the two styled groups are added
            // as its children.
            return TcGraphic.Create(
                TcGraphicStyle.Create(Color.Black, Color.Empty),
                remainingPrimitives,
                new List<TcGraphic> { bendFacesGraphic, deepDrawingFaceGraphic });
        }

        /// <summary>
        /// Gets the specified cad parts bend index primitives.
        /// </summary>
        /// <param name="cadPart">The CAD part.</param>
        /// <param name="allPrimitivesWorkStepMap">A dictionary representing pairs of <see cref="TcPrimitive"/>s and <see cref="TeWorkStep"/>s of the cad part.</param>
        /// <returns><c>True</c> if <see cref="TcCADPart"/> is not null and still available.</returns>
        private static bool GetCadPartBendIndexPrimitives(TcCADPart cadPart, out Dictionary<TcPrimitive, TeWorkStep> allPrimitivesWorkStepMap)
        {
            // A null argument falls back to the current CAD part, so callers can pass null.
            if (cadPart == null)
            {
                cadPart = TcSheetMetalUtils.GetCadPart();
            }

            allPrimitivesWorkStepMap = new Dictionary<TcPrimitive, TeWorkStep>();
            if (cadPart != null)
            {
                // A null component or a deleted component gives false. The public caller later
                // checks the component's own IsDeleted, which is a different flag from the one
                // checked here.
                if (cadPart.Component == null || cadPart.Component.SpaceClaimComponent.Component.IsDeleted)
                {
                    return false;
                }

                GetBendIndexPrimitives(cadPart, allPrimitivesWorkStepMap);
            }

            return true;
        }

        /// <summary>
        /// Gets the specified cad parts bend index primitives.
        /// </summary>
        /// <param name="cadPart">The CAD part.</param>
        /// <param name="allPrimitivesWorkStepMap">All primitives work step map.</param>
        private static void GetBendIndexPrimitives(TcCADPart cadPart, Dictionary<TcPrimitive, TeWorkStep> allPrimitivesWorkStepMap)
        {
            // Forms are numbered 1, 2, 3… in enumeration order. The counter still advances for
            // forms that are deleted or have no face, so numbers match form positions, not the
            // count of labels shown. For example, with three forms where the second has no face,
            // the labels are 1 and 3.
            int i = 1;

            foreach (TcCADFormFeature cadFormFeature in cadPart.Forms)
            {
                TcFace firstFace = null;
                if (cadFormFeature.SheetMetalForm != null && !cadFormFeature.SheetMetalForm.SheetMetalForm.IsDeleted)
                {
                    firstFace = cadFormFeature.SheetMetalForm.FormFaces.FirstOrDefault();
                }

                if (firstFace != null)
                {
                    UpdateBendIndex(i, allPrimitivesWorkStepMap, firstFace, TeWorkStep.FORM);
                }

                i++;
            }

            // Bend labels use the text from the bend tool table, not the counter. Each coupled
            // bend repeats its primary's number, so one number can appear on several faces.
            Dictionary<TcCADBendFeature, IEnumerable<TcCADBendFeature>> primaryAndCoupledBends = cadPart.PrimaryAndCoupledBends;

            foreach (TcCADBendFeature primaryBendFeature in primaryAndCoupledBends.Keys)
            {
                string bendNumberText = TcBendToolAssignmentTableHelper.GetBendIndex(cadPart, primaryBendFeature);
                TcFace firstFaceOfPrimary = GetFirstFace(primaryBendFeature);
                if (firstFaceOfPrimary != null)
                {
                    UpdateBendIndex(bendNumberText, allPrimitivesWorkStepMap, firstFaceOfPrimary, primaryBendFeature.WorkStep);
                }

                IEnumerable<TcCADBendFeature> coupledBends;
                primaryAndCoupledBends.TryGetValue(primaryBendFeature, out coupledBends);
                // TryGetValue is run on a key taken from the same dictionary, so it succeeds. A
                // null value in the dictionary would throw here.
                foreach (TcCADBendFeature coupledBendFeature in coupledBends)
                {
                    TcFace firstFaceOfCoupled = GetFirstFace(coupledBendFeature);
                    if (firstFaceOfCoupled != null)
                    {
                        UpdateBendIndex(bendNumberText, allPrimitivesWorkStepMap, firstFaceOfCoupled, coupledBendFeature.WorkStep);
                    }
                }

                // The counter is not used for bend labels; the increment only keeps the count
                // running.
                i++;
            }
        }

        /// <summary>
        /// Updates the bend index.
        /// </summary>
        /// <param name="featureId">The feature identifier.</param>
        /// <param name="allPrimitivesWorkStepMap">All primitives work step map.</param>
        /// <param name="firstFace">The first face.</param>
        /// <param name="workStep">The work step.</param>
        private static void UpdateBendIndex(int featureId, Dictionary<TcPrimitive, TeWorkStep> allPrimitivesWorkStepMap, TcFace firstFace, TeWorkStep workStep)
        {
            // The label is centered on the face midpoint with a padding of 3. The two zero
            // arguments are passed as they are.
            TcPosition position = firstFace.GetFaceMidPoint();
            TcPrimitive circlePrimitivePart = TcPrimitive.Create(
                string.Format(CultureInfo.CurrentCulture, "{0}", featureId),
                TeTextAnchorEnum.MIDDLE_CENTER,
                position,
                0,
                0,
                TcPadding.Create(3));
            // Add throws if an equal primitive key is already in the map.
            allPrimitivesWorkStepMap.Add(circlePrimitivePart, workStep);
        }

        /// <summary>
        /// Updates the bend index.
        /// </summary>
        /// <param name="bendNumberText">The bend number text.</param>
        /// <param name="allPrimitivesProcessStatusMap">All primitives process status map.</param>
        /// <param name="firstFace">The first face.</param>
        /// <param name="processStatus">The process status.</param>
        private static void UpdateBendIndex(string bendNumberText, Dictionary<TcPrimitive, TeWorkStep> allPrimitivesProcessStatusMap, TcFace firstFace, TeWorkStep processStatus)
        {
            TcPosition position = firstFace.GetFaceMidPoint();
            TcPrimitive circlePrimitivePart = TcPrimitive.Create(
                bendNumberText,
                TeTextAnchorEnum.MIDDLE_CENTER,
                position,
                0,
                0,
                TcPadding.Create(3));
            allPrimitivesProcessStatusMap.Add(circlePrimitivePart, processStatus);
        }

        /// <summary>
        /// Gets the first face of the bend.
        /// </summary>
        /// <param name="cadBendFeature">The bend.</param>
        /// <returns>The first <see cref="TcFace"/> of the <see cref="TcSheetMetalBend"/>.</returns>
        private static TcFace GetFirstFace(TcCADBendFeature cadBendFeature)
        {
            TcFace firstFaceOfPrimary = null;
            // Deleted bends get no label, and FirstOrDefault gives null when a bend has no faces.
            if (cadBendFeature.SheetMetalBend != null && !cadBendFeature.SheetMetalBend.SheetMetalBend.IsDeleted)
            {
                firstFaceOfPrimary = cadBendFeature.SheetMetalBend.BendFaces.FirstOrDefault();
            }

            return firstFaceOfPrimary;
        }
        #endregion
    }
}
