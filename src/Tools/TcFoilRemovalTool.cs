namespace Valdano.DradaRio.BoostDesign.Tools
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using SpaceClaim.Api.V16;
    using SpaceClaim.Api.V16.Display;
    using SpaceClaim.Api.V16.Geometry;
    using Valdano.MathLib.UnitsOfMeasurement;
    using Valdano.DradaRio.AppFW.BaseFramework;
    using Valdano.DradaRio.AppFW.BaseFramework.Command;
    using Valdano.DradaRio.AppFW.BaseFramework.UnitConversion;
    using Valdano.DradaRio.AppFW.ViewManagement;
    using Valdano.DradaRio.BoostDesign.Resources;
    using Valdano.DradaRio.Common.Infrastructure.Logging;
    using Valdano.DradaRio.CoreComponents.MVVMLib;
    using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
    using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.FoilRemovalTemplates;
    using Valdano.DradaRio.SpaceClaimInfra.SpaceClaimInfraInterface;
    using Valdano.DradaRio.SystemFW;
    using Valdano.DradaRio.SystemFW.Helper;
    using Point = SpaceClaim.Api.V16.Geometry.Point;

    /// <summary>
    ///   Foil removal tool
    /// </summary>
    public class TcFoilRemovalTool : TcLaPuProcessingToolBase
    {
        /// <summary>
        /// Command instance
        /// </summary>
        private readonly Command mCommand;

        /// <summary>
        /// The selected curve
        /// </summary>       
        private IWireCurve mSelectedCurve; 

        /// <summary>
        /// Designface as a sketch plane
        /// </summary>
        private IDesignFace mSketcherFace;

        /// <summary>
        /// Foil removal profile data
        /// </summary>
        private TsFoilRemovalProfileData mProfileData;

        /// <summary>
        /// Flag denotes for the change in boundaries
        /// </summary>
        private bool mIsSketcherFaceModified;

        /// <summary>
        /// Start point
        /// </summary>
        private Point? mStartPoint;

        /// <summary>
        /// End point
        /// </summary>
        private Point? mEndPoint;

        /// <summary>
        /// The view model for local use
        /// </summary>
        private TcFoilRemovalToolViewModel mViewModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="TcFoilRemovalTool"/> class.
        /// </summary>
        /// <param name="command">The command.</param>
        public TcFoilRemovalTool(Command command)
        {
            mCommand = command;
        }

        /// <summary>
        ///   Gets the XML defining the options
        /// </summary>
        public override string OptionsXml
        {
            get
            {
                return BoostDesignCommands.FoilRemovalToolOptions;
            }
        }

        /// <summary>
        ///   Gets or sets the view model for options
        /// </summary>
        public override TcBaseViewModel DataContext { get; set; }

        /// <summary>
        ///   Gets or sets the draw-up profile of tool
        /// </summary>
        public TsFoilRemovalProfileData ProfileData
        {
            get
            {
                return mProfileData;
            }

            set
            {
                mProfileData = value;
            }
        }

        /// <summary>
        /// Determines the frame of the current section plane.
        /// </summary>
        /// <returns>Returns the transform point of the section plane wrt to the current environment.</returns>
        public TcAffineFrame GetSectionPlaneFrame()
        {
            return SectionPlaneFrame;
        }

        /// <summary>
        /// Resets the values of plane data and profile data
        /// </summary>
        public void ResetValues()
        {
            mSketcherFace = null;
            // These defaults match OnInitialize. The angle is π/12, which is 15 degrees, and three
            // profiles are made.
            mProfileData.Height = 0.01;
            mProfileData.Angle = 0.2617993877991494;
            mProfileData.UpperRadius = 0.0;
            mProfileData.LowerRadius = 0.002;
            mProfileData.Quantity = 3;
            mProfileData.Orientation = 0.0;
            mSelectedCurve = null;
            mStartPoint = null;
            mEndPoint = null;
            mIsSketcherFaceModified = false;
            // The tool returns to the default click-to-place mode, and the option commands are
            // restored.
            mViewModel.IsDefaultOption = true;
            mViewModel.DefineThroughClicks = false;
            mViewModel.DefineThroughJustAttribute = false;
            TcFoilRemovalHelper.SetToolGuidesCommandState();
            TcFoilRemovalHelper.EnableAllOptionsCommands();
            StatusText = CadViewResources.DefaultFoilRemovalOptionStatusTextMsg;
        }

        /// <summary>
        /// Sets the status message to display.
        /// </summary>
        /// <param name="message">Status message.</param>
        public void SetStatusMessageText(string message)
        {
            StatusText = message;
        }

        /// <summary>
        /// Resets our tools state
        /// </summary>
        /// <param name="enable">true, if current tool is enabled</param>
        protected override void OnEnable(bool enable)
        {
            if (enable)
            {
                //// Displays number list.
                var quantityComboBoxCommand = Command.GetCommand("FoilRemovalSetQtyCmd");
                var quantityValues = new List<string>();
                // The count list runs from 1 to 100. Index 2 selects "3", which matches the
                // default quantity.
                for (int i = 1; i < 101; i++)
                {
                    quantityValues.Add(Convert.ToString(i));
                }
                quantityComboBoxCommand.ControlState = ComboBoxState.CreateFixed(quantityValues, 2);
                
                StatusText = CadViewResources.DefaultFoilRemovalOptionStatusTextMsg;

                // A curve left over from an earlier session must not influence placement.
                mSelectedCurve = null;                
                RegisterCommandEvent();
            }
            else
            {
                ResetValues();
                UnRegisterCommandEvent();
            }

            // The command's checked state follows the tool's enabled state.
            mCommand.IsChecked = enable;
            base.OnEnable(enable);
        }

        /// <summary>
        /// Called when key is pressed.
        /// </summary>
        /// <param name="modifiers">Modifier keys</param>
        /// <param name="code">Key pressed</param>
        /// <returns>true if key was accepted</returns>
        protected override bool OnKeyDown(Keys modifiers, Keys code)
        {
            // Shift is handled before any other key, so Shift plus Return does not place profiles.
            if (modifiers == Keys.Shift)
            {
                OnShiftKeyDown();
            }
            else if (code == Keys.Return && mViewModel.IsDefaultOption)
            {
                // Return places the profile at the current cursor ray, the same as a left click in
                // the default mode.
                CreateFoilRemovalCurves(InteractionContext.CursorRay);
            }

            return true;
        }

        /// <summary>
        /// Called by the platform when a number is successfully parsed out of one of the edit controls of the <see cref="Readout"/>.
        /// </summary>
        /// <param name="readout"> The readout that raised the edit.</param>
        /// <param name="field"> The field number of the field that was edited by the user.</param>
        /// <param name="newValue"> The new value that the user has entered. This will be the number in user units, if the field is dimensional, and otherwise would be a dimensionless number such as a count or an angle in radians.</param>
        protected override void OnReadoutEdited(Readout readout, int field, double newValue)
        {
            // A value typed into the readout is turned back into a plane point. The preview and
            // the cursor then both move to that point, so they stay consistent with the typed
            // value.
            Point cursorPoint = this.GetUpdatedReadoutPosition(readout, newValue, mSketcherFace);
            TcKernel.Execute("CreateCurve", () => this.UpdateRendering(cursorPoint));
            EditCursorPosition(cursorPoint, Window);
        }

      
        /// <summary>
        /// Called when left mouse button is down.
        /// </summary>
        /// <param name="cursorPos">Cursor position</param>
        /// <param name="cursorRay">Cursor ray</param>
        /// <param name="button">Mouse button</param>
        /// <returns>true, if the event is handled</returns>
        protected override bool OnMouseDown(System.Drawing.Point cursorPos, Line cursorRay, MouseButtons button)
        {            
            if (button == MouseButtons.Left && mViewModel.IsDefaultOption)
            {
                CreateFoilRemovalCurves(cursorRay);
            }

            return base.OnMouseDown(cursorPos, cursorRay, button);
        }

        /// <summary>
        /// Called as mouse moves without the left button down.
        /// </summary>
        /// <param name="cursorPos">Position of the cursor</param>
        /// <param name="cursorRay">Cursor ray</param>
        /// <param name="button">Mouse button</param>
        /// <returns>true  if the event is processed</returns>
        protected override bool OnMouseMove(System.Drawing.Point cursorPos, Line cursorRay, MouseButtons button)
        {   
            //// mouse movement detected and section plane is defined, do graphics rendering on hover.
            if (SectionPlane != null)
            {
                // Resolving the plane point may also set or replace the sketcher face and
                // regenerate the template. This has to happen before the readouts and the preview
                // below use them.
                var tuple = this.GetPointOnPlane(cursorRay);
                if (mViewModel.CurveSegments != null && mViewModel.CurveSegments.Any() && mViewModel.IsDefaultOption)
                {
                    Point point = tuple.Item1;
                    bool isValidPoint = tuple.Item2;

                    // Calculates and sets the values of the readout.                    
                    this.SetReadouts(point, mSketcherFace, mIsSketcherFaceModified, null);

                    // Calls for the rendering of foil removal tool.
                    if (isValidPoint)
                    {
                        TcKernel.Execute("CreateCurve", () => this.UpdateRendering(point));
                    }
                    else
                    {
                        this.Rendering = null;
                    }
                }
                else if (mViewModel.DefineThroughClicks || mViewModel.DefineThroughJustAttribute)
                {
                    this.DeleteReadouts();
                    this.Rendering = null;
                }
            }

            return base.OnMouseMove(cursorPos, cursorRay, button);
        }

        /// <summary>
        /// Called when the left mouse button is released.
        /// </summary>
        /// <param name="cursorPos">Position of the cursor on the screen</param>
        /// <param name="cursorRay">Cursor ray.</param>
        /// <param name="button">Mouse button</param>
        /// <returns>true if tool processed the event</returns>
        protected override bool OnMouseUp(System.Drawing.Point cursorPos, Line cursorRay, MouseButtons button)
        {
            // The preselection is read at mouse-up, so the curve under the cursor at release is
            // the one converted.
            var preselection = Window.ActiveWindow.ActiveContext.Preselection;

            //// In case of define through just attribute option selected, and if mouse up event happens on the curve wire, adapt profile to the curve.
            if (button == MouseButtons.Left && mViewModel.DefineThroughJustAttribute && mSketcherFace != null
                && preselection is IWireCurve)
            {
                try
                {
                    IWireCurve selectedCurve = preselection as IWireCurve;
                    // The curves of the part that owns the sketcher face are collected. Deleted
                    // ones are skipped so that they take no part in the connectivity search.
                    IPart partOfSelectedCurve = mSketcherFace.Parent.Parent;
                    var curvesOnPart =
                        ((IDesignCurveParent)partOfSelectedCurve).Curves.Where(curve => !curve.IsDeleted).ToList();

                    if (curvesOnPart.Any())
                    {
                        TcKernel.Execute(CadViewResources.Foil_Removal_Checkpoint, () =>
                        {
                            // The selected curve is brought back from component placement into
                            // part space before the search, so that it is compared in the same
                            // space as the part's curves.
                            var connectedCurves = Tc2DProcessingHelper
                                                    .GetConnectedCurves(
                                                        new List<ITrimmedCurve> { CurveSegment.Create(selectedCurve.Shape.Geometry.CreateTransformedCopy(ComponentPlacement.Inverse), selectedCurve.Shape.Bounds) },
                                                        curvesOnPart.Select(curve => curve.Shape)).ToList();

                            // The connected design curves are removed before imprinting. Their
                            // geometry is then re-imprinted as the foil removal profile on every
                            // face coplanar with the sketcher face.
                            Tc2DProcessingUtility.DeleteDesignCurves(curvesOnPart.Select(cv => cv.Master).ToList(), connectedCurves);

                            //// Imprint connected curves as foil removal profile onto the sketcher face.
                            TcCreateFoilRemovalProfile.ImprintCurves(connectedCurves, GetCoincidentFaces(mSketcherFace.Master), Te2DProcessType.Foil_Removal);
                        });
                    }
                }
                catch (ArgumentException)
                {
                    return false;
                }
            }

            return base.OnMouseUp(cursorPos, cursorRay, button);
        }

        /// <summary>
        /// Called when mouse wheel moves.
        /// </summary>
        /// <param name="cursorPos">Screen position of the cursor</param>
        /// <param name="delta">Amount of wheel movement</param>
        /// <returns>true  if the event is processed</returns>
        protected override bool OnMouseWheel(System.Drawing.Point cursorPos, int delta)
        {
            try
            {
                //// Rotate the profile in the default option.
                if (mViewModel.IsDefaultOption)
                {
                    var orientation = ProfileData.Orientation;
                    // Each wheel notch reports 120. Integer division turns the delta into whole
                    // notches, so a partial delta below 120 rotates nothing.
                    delta /= 120;

                    // Each delta represents 15 degree rotation.
                    double increment = delta * 0.2617993877991494;
                    orientation = increment + ProfileData.Orientation;
                    // Only a value that lands on a full turn is folded back to zero. Other values
                    // beyond 2π or below zero are kept as they are.
                    if (TcAccuracy.CompareAngles(orientation, Math.PI * 2) == 0)
                    {
                        orientation = 0.0;
                    }

                    // The profile data is rebuilt rather than edited in place, and only the
                    // orientation changes. The template segments are then regenerated from it, so
                    // the preview picks up the new rotation.
                    ProfileData = new TsFoilRemovalProfileData(
                                        ProfileData.Height,
                                        ProfileData.Angle,
                                        ProfileData.UpperRadius,
                                        ProfileData.LowerRadius,
                                        ProfileData.Quantity,
                                        orientation);

                    // The template has to be regenerated before rendering, because UpdateRendering
                    // and CreateFoilProfileCurves read CurveSegments and not ProfileData.
                    mViewModel.CurveSegments = TcCreateFoilRemovalProfile.GetFoilRemovalProfile(ProfileData, SectionPlaneFrame);
                    var tuple = this.GetPointOnPlane(InteractionContext.CursorRay);
                    TcKernel.Execute("CreateCurve", () => this.UpdateRendering(tuple.Item1));
                }
            }
            catch (TcFoilRemovalException exeption)
            {
                TcMessageUtility.ReportStatus(exeption.Message, TeMessageType.Error);
                this.Rendering = null;
                DeleteReadouts();
            }

            return base.OnMouseWheel(cursorPos, delta);
        }

        /// <summary>
        /// Called when clicking starts
        /// </summary>
        /// <param name="cursorPos">Cursor position</param>
        /// <param name="cursorRay">Cursor ray</param>
        /// <returns>true if it is handled</returns>
        protected override bool OnClickStart(System.Drawing.Point cursorPos, Line cursorRay)
        {
            if (mViewModel.DefineThroughClicks)
            {
                Point point;
                // The drag starts only when the click lands on the section plane. Otherwise the
                // click is refused.
                if (SectionPlane.TryIntersectLine(cursorRay, out point))
                {
                    mStartPoint = point;
                    mEndPoint = null;
                    StatusText = CadViewResources.ClickStartStatusTextMsg;
                    return true;
                }
                else
                {
                    return false;
                }

            }

            return base.OnClickStart(cursorPos, cursorRay);
        }

        /// <summary>
        /// Called when the mouse moves after clicking.
        /// </summary>
        /// <param name="cursorPos">Cursor position</param>
        /// <param name="cursorRay">Cursor ray</param>
        protected override void OnClickMove(System.Drawing.Point cursorPos, Line cursorRay)
        {
            try
            {
                if (mViewModel.DefineThroughClicks)
                {
                    this.DeleteReadouts();

                    var tuple = this.GetPointOnPlane(cursorRay);
                    mEndPoint = tuple.Item2 ? tuple.Item1 : (Point?)null;
                    if (tuple.Item2 && mStartPoint.HasValue && mEndPoint.HasValue && !(mStartPoint.Equals(mEndPoint)))
                    {
                        //// Calculating the rotation angle.
                        Vector vectorFromStartToEnd = mEndPoint.Value - mStartPoint.Value;
                        double magnitude = vectorFromStartToEnd.Magnitude;
                        vectorFromStartToEnd /= magnitude;
                        Vector dirX = Vector.Create(SectionPlaneFrame.DirX.X, SectionPlaneFrame.DirX.Y, SectionPlaneFrame.DirX.Z);
                        Vector dirY = Vector.Create(SectionPlaneFrame.DirY.X, SectionPlaneFrame.DirY.Y, SectionPlaneFrame.DirY.Z);
                        // The projections onto the section frame axes give the drag direction in
                        // plane coordinates. Atan2 of these is the in-plane rotation angle.
                        double dotX = Vector.Dot(vectorFromStartToEnd, dirX);
                        double dotY = Vector.Dot(vectorFromStartToEnd, dirY);
                        double angle = Math.Atan2(dotY, dotX);
                        if (TcAccuracy.CompareAngles(angle, Math.PI * 2) == 0)
                        {
                            angle = 0.0;
                        }

                        //// Calculate quantity of profiles according to the length provided.
                        double quantity = CalculateProfileInstances(magnitude);

                        //// Apply given start and end points to create a foil removal profile.
                        ProfileData = new TsFoilRemovalProfileData(
                                                    ProfileData.Height,
                                                    ProfileData.Angle,
                                                    ProfileData.UpperRadius,
                                                    ProfileData.LowerRadius,
                                                    (int)quantity,
                                                    angle);

                        // The template is regenerated with the drag angle and count. The
                        // start-point translation below is measured against this new template.
                        mViewModel.CurveSegments = TcCreateFoilRemovalProfile.GetFoilRemovalProfile(ProfileData, SectionPlaneFrame).ToList();

                        //// Create translation vector base from start of profile to start point which the user clicked.
                        Vector translationVector = mStartPoint.Value - mViewModel.CurveSegments.First().StartPoint;

                        //// Display preview of the curve.
                        var graphicStyle = new GraphicStyle
                        {
                            FillColor = Color.WhiteSmoke,
                            TextColor = Color.DarkGray,
                            LineWidth = 2f
                        };

                        // This check also stores the current single selection in mSelectedCurve
                        // when a curve is selected. The fitting step below and OnClickEnd rely on
                        // that.
                        bool isIntersecting = this.IsProfileIntersecting(translationVector);
                        graphicStyle.LineColor = isIntersecting ? Color.Red : Color.Blue;

                        var curveProfile = mViewModel.CurveSegments
                                            .Select(curveSegment => curveSegment.CreateTransformedCopy(Matrix.CreateTranslation(translationVector)));
                        var masterCurveSegmentCollection = this.CreateFoilProfileCurves(curveProfile);

                        // When a curve was selected, the chained profile is shifted again so that
                        // it fits along that curve, starting from the clicked point.
                        if (mSelectedCurve != null)
                        {
                            var fittingVector = TcFoilRemovalHelper.GetTranslationVector(mStartPoint.Value, mSelectedCurve, masterCurveSegmentCollection.FirstOrDefault().StartPoint);
                            masterCurveSegmentCollection = masterCurveSegmentCollection.Select(c => c.CreateTransformedCopy(Matrix.CreateTranslation(fittingVector))).ToList();
                        }

                        List<Graphic> graphics = TcFoilRemovalHelper.GetCurveGraphics(masterCurveSegmentCollection, graphicStyle).ToList();

                        //// Create group Graphics and display a value.
                        TextPrimitive displayText = this.CreateDisplayTextBox(dotY, dotX, quantity, angle);
                        graphics.Add(Graphic.Create(graphicStyle, new List<Primitive> { displayText }));
                        Rendering = Graphic.Create(graphicStyle, null, graphics);
                    }
                    else
                    {
                        this.Rendering = null;
                    }
                }
            }
            catch (TcFoilRemovalException exeption)
            {
                TcMessageUtility.ReportStatus(exeption.Message, TeMessageType.Error);
                this.Rendering = null;
                DeleteReadouts();
            }
        }

        /// <summary>
        /// Called when clicking ends, with the final click
        /// </summary>
        /// <param name="cursorPos">Cursor position</param>
        /// <param name="cursorRay">Cursor ray</param>
        /// <returns>true if it is handled</returns>
        protected override bool OnClickEnd(System.Drawing.Point cursorPos, Line cursorRay)
        {
            if (mViewModel.DefineThroughClicks)
            {   
                //// Stop adding curves, if the  end point is same as the start point.
                if ((mStartPoint == mEndPoint) || !mStartPoint.HasValue || !mEndPoint.HasValue)
                {
                    return false;
                }

                //// Create translation vector from start of profile to start point which the user clicked. 
                Vector translationVector = mStartPoint.Value - mViewModel.CurveSegments.FirstOrDefault().StartPoint;

                IEnumerable<CurveSegment> curves = mViewModel.CurveSegments.Select(curveSegment => curveSegment.CreateTransformedCopy(Matrix.CreateTranslation(translationVector)));
                var masterCurveSegmentCollection = this.CreateFoilProfileCurves(curves);
                bool isIntersecting = false;

                // The intersection test and the fitting run only for a selected curve that still
                // exists. Otherwise the profile is imprinted as it was translated.
                if (mSelectedCurve != null && !mSelectedCurve.IsDeleted)
                {
                    isIntersecting = IsProfileIntersecting(mSelectedCurve, masterCurveSegmentCollection);
                    var translationVectorTmp = TcFoilRemovalHelper.GetTranslationVector(mStartPoint.Value, mSelectedCurve, masterCurveSegmentCollection.FirstOrDefault().StartPoint);
                    masterCurveSegmentCollection = masterCurveSegmentCollection.Select(c => c.CreateTransformedCopy(Matrix.CreateTranslation(translationVectorTmp))).ToList();                
                }

                // When the intersection option is unchecked, profiles are imprinted even if they
                // cross existing curves.
                Command isIntersectionCommand = Command.GetCommand("FoilRemovalEnableIntersectionCmd");

                // Imprint curves when there is no intersection or the intersection check is off.
                if (isIntersecting == false || !isIntersectionCommand.IsChecked)
                {
                    List<ITrimmedCurve> connectedCurves = new List<ITrimmedCurve>();

                    connectedCurves.AddRange(this.GetConnectedCurves(mSelectedCurve));

                    //// Gets a list of faces to be imprinted.
                    IDesignFace faceToImprint = TcFoilRemovalHelper.GetSketcherDesignFace(mEndPoint.Value, SectionPlane);
                    // Imprinting runs inside a kernel checkpoint, so all curves go in as one
                    // undoable step. Both the face under the end point and the sketcher face are
                    // passed as targets, which needs mSketcherFace to be set.
                    TcKernel.Execute(CadViewResources.Foil_Removal_Checkpoint, () => TcCreateFoilRemovalProfile.ImprintCurves(connectedCurves, masterCurveSegmentCollection, new List<DesignFace> { faceToImprint.Master, mSketcherFace.Master }));
                }

                Rendering = null;
                StatusText = CadViewResources.ClickEndStatusTextMsg;
                // The selected curve is cleared so that the next drag does not fit to a stale
                // curve.
                mSelectedCurve = null;
            }
            
            return base.OnClickEnd(cursorPos, cursorRay);
        }

        /// <summary>
        /// Called when clicking is cancelled.
        /// </summary>
        protected override void OnClickCancel()
        {
            // Cancelling a click returns the whole tool to its defaults, not just the current
            // drag.
            ResetValues();
        }

        /// <summary>
        /// Called when our tool is initialized
        /// </summary>
        protected override void OnInitialize()
        {
            try
            {
                mViewModel = new TcFoilRemovalToolViewModel();
                this.DataContext = mViewModel;
                
                //// Creates the default profile data.
                mProfileData = new TsFoilRemovalProfileData(
                                        0.01,
                                        0.2617993877991494,
                                        0.0,
                                        0.002,
                                        3,
                                        0.0);

                // The template is built once here so that hover and placement have segments to
                // work with from the start.
                mViewModel.CurveSegments = TcCreateFoilRemovalProfile.GetFoilRemovalProfile(ProfileData, SectionPlaneFrame);
                mViewModel.IsDefaultOption = true;

                TcFoilRemovalHelper.SetToolGuidesCommandState();
                TcFoilRemovalHelper.EnableAllOptionsCommands();

                Command intersectionCommand = Command.GetCommand("FoilRemovalEnableIntersectionCmd");
                // The intersection check starts switched on, so profiles that cross existing
                // curves are refused until the user turns the check off.
                intersectionCommand.IsChecked = true;

                Command defaultOption = Command.GetCommand("FoilRemovalDefaultOptionCommand");
                defaultOption.IsChecked = true;

                //// Tool guide icons.
                Command definePatternCommand = Command.GetCommand("FoilRemovalDefinePatternCommand");
                definePatternCommand.IsChecked = false;

                Command justAttributeOption = Command.GetCommand("FoilRemovalJustAttributeCommand");
                justAttributeOption.IsChecked = false;

                ToolGuideLayout guideLayout = new ToolGuideLayout();
                // The default and pattern options share a group, and the attribute option sits in
                // its own group.
                guideLayout.AddButtonGroup(2, defaultOption, definePatternCommand);
                guideLayout.AddButtonGroup(1, justAttributeOption);

                this.SetToolGuideLayout(guideLayout);
            }
            catch (TcFoilRemovalException exeption)
            {
                TcMessageUtility.ReportStatus(exeption.Message, TeMessageType.Error);
            }

            base.OnInitialize();
        }

        /// <summary>
        /// Check whether the selected curve is circular or not.
        /// </summary>
        /// <param name="selectedCurve">Wire curve.</param>
        /// <returns>True if wire curve is of circular shape.</returns>
        private static bool IsShapeCircular(IWireCurve selectedCurve)
        {
            // Circles, ellipses and NURBS curves are all treated as round, so any of them triggers
            // the lower arc.
            return selectedCurve.Shape.Geometry is Circle
                    || selectedCurve.Shape.Geometry is Ellipse
                    || selectedCurve.Shape.Geometry is NurbsCurve;
        }
        
        /// <summary>
        /// Check for the coincident design faces with the given sketcher face.
        /// </summary>
        /// <param name="sketcherFace">Design face.</param>
        /// <returns>List of coincident faces.</returns>
        private static List<DesignFace> GetCoincidentFaces(DesignFace sketcherFace)
        {
            // Only planar faces of the same body that are coincident with the sketcher plane are
            // added. The sketcher face itself is always first.
            var sketcherplane = sketcherFace.Shape.GetGeometry<Plane>();
            DesignBody parentSketcherBody = sketcherFace.Parent;
            List<DesignFace> coincidentFaces = new List<DesignFace> { sketcherFace };

            foreach (var currentFace in parentSketcherBody.Faces)
            {
                if (currentFace.Shape.GetGeometry<Plane>() is Plane selectedfaceplane && sketcherplane.IsCoincident(selectedfaceplane))
                    coincidentFaces.Add(currentFace);
            }

            return coincidentFaces;
        }

        /// <summary>
        ///   Create curve style.
        /// </summary>
        /// <returns>Graphic style instance.</returns>
        private static GraphicStyle CreateStyle()
        {
            return new GraphicStyle
            {
                FillColor = Color.WhiteSmoke,
                TextColor = Color.DarkGray,
                LineWidth = 2f
            };
        }

        /// <summary>
        /// Gets the selected curve from the preselection.
        /// </summary>
        /// <returns>Selected curve.</returns>
        private static IWireCurve GetSelectedCurve()
        {
            var preselection = Window.ActiveWindow.ActiveContext.Preselection;

            // The preselection is the curve under the cursor, not a committed selection.
            if (preselection is IWireCurve preCurve)
            {
                return preCurve;
            }

            return null;
        }

        /// <summary>
        /// Calculates number of times the profile instance gets rendered.
        /// </summary>
        /// <param name="magnitude">Length of the entire profile.</param>
        /// <returns>Number of times the profile instance gets rendered.</returns>
        private double CalculateProfileInstances(double magnitude)
        {
            //// Calculate profile instances.
            var firstPointOfIteration = mViewModel.CurveSegments.First().StartPoint;
            var lastPointOfIteration = mViewModel.CurveSegments.Last().EndPoint;
            var additionalMagnitude = lastPointOfIteration - firstPointOfIteration;
            // The profile period is the straight distance from the first segment's start to the
            // last segment's end. For example, a drag of 25 with a period of 10 leaves 5, so the
            // result is floor(2.5) = 2. A drag of 30 leaves 0, so the result is 3. A drag of 4
            // gives 0, which the clamp below raises to 1.
            double quantity = magnitude % additionalMagnitude.Magnitude;

            //// Round of number of profile instances if modulus is not 0,
            //// else return quotient value as profile instance.
            quantity = quantity != 0 ? Math.Floor(magnitude / additionalMagnitude.Magnitude) : magnitude / additionalMagnitude.Magnitude;

            // At least one profile is always produced, however short the drag is.
            if (quantity < 1.0)
            {
                return 1.0;
            }

            return quantity;
        }

        /// <summary>
        /// Create foil removal curve.
        /// </summary>
        /// <param name="cursorRay">Cursor position.</param>
        private void CreateFoilRemovalCurves(Line cursorRay)
        {   
            // The profile is placed where the cursor meets the readout target, and the template's
            // first start point is moved there.
            Point cursorPoint = GetReadoutTargetPoint(cursorRay);                        
            Vector translationVector = cursorPoint - mViewModel.CurveSegments.FirstOrDefault().StartPoint;
            var masterCurveSegmentCollection =
                            mViewModel.CurveSegments.Select(
                                curveSegment => curveSegment.CreateTransformedCopy(Matrix.CreateTranslation(translationVector)));
            var masterCurveSegmentCollectionToCreateCurveAsync = this.CreateFoilProfileCurves(masterCurveSegmentCollection).ToList();
            bool isIntersecting = false;
            IWireCurve selectedCurve = GetSelectedCurve();

            if (selectedCurve != null)
            {
                //// Change profile to drawn shape.
                if (IsShapeCircular(selectedCurve) && TcAccuracy.CompareLengths(mProfileData.LowerRadius, 0.0) != 0)
                {
                    var curveSegment = this.CreateLowerArc();
                    // The arc is moved so that it starts at the cursor, then rotated about a Z
                    // axis through that start by the profile orientation.
                    var translatedSegment = curveSegment.CreateTransformedCopy(Matrix.CreateTranslation(cursorPoint - curveSegment.StartPoint));
                    var anticlockwiseSegment = translatedSegment.CreateTransformedCopy(Matrix.CreateRotation(Line.Create(translatedSegment.StartPoint, Direction.DirZ), ProfileData.Orientation));
                    // The chained profile is pushed forward by the arc's chord, so the profile
                    // begins where the arc ends. The arc is then put first in the list.
                    var anticlockwiseVector = anticlockwiseSegment.EndPoint - anticlockwiseSegment.StartPoint;                    
                    var listOfCurveSegments = new List<CurveSegment>();
                    foreach (CurveSegment curveSegmentItem in masterCurveSegmentCollectionToCreateCurveAsync)
                    {
                        listOfCurveSegments.Add(curveSegmentItem.CreateTransformedCopy(Matrix.CreateTranslation(anticlockwiseVector)));
                    }

                    listOfCurveSegments.Insert(0, anticlockwiseSegment);

                    masterCurveSegmentCollectionToCreateCurveAsync = listOfCurveSegments;
                }

                //// Checks if the already created curves are intersecting with the foil removal profile. 
                isIntersecting = this.IsProfileIntersecting(selectedCurve, masterCurveSegmentCollectionToCreateCurveAsync);

                // Profile translated along the selected curve.
                var fittingVector = TcFoilRemovalHelper.GetTranslationVector(cursorPoint, selectedCurve, masterCurveSegmentCollectionToCreateCurveAsync.FirstOrDefault().StartPoint);

                masterCurveSegmentCollectionToCreateCurveAsync = masterCurveSegmentCollectionToCreateCurveAsync.Select(c => c.CreateTransformedCopy(Matrix.CreateTranslation(fittingVector))).ToList();                
            }

            var isIntersectionCommand = Command.GetCommand("FoilRemovalEnableIntersectionCmd");

            // Imprint curves when there is no intersection or the intersection check is off.       
            if (isIntersecting == false || !isIntersectionCommand.IsChecked)
            {
                List<ITrimmedCurve> connectedCurves = new List<ITrimmedCurve>();

                // With no selected curve this adds nothing, so only the profile itself is
                // imprinted.
                connectedCurves.AddRange(this.GetConnectedCurves(selectedCurve));

                //// Gets a list of faces to be imprinted.
                IDesignFace faceToImprint = TcFoilRemovalHelper.GetSketcherDesignFace(cursorPoint, SectionPlane);

                this.ImprintCurves(masterCurveSegmentCollectionToCreateCurveAsync, connectedCurves, faceToImprint);
            }
        }

        /// <summary>
        /// Calculate the display text value.
        /// </summary>
        /// <param name="dotY">Point on Y-axis.</param>
        /// <param name="dotX">Point on X-axis.</param>
        /// <param name="quantity">Number of profiles to be rendered.</param>
        /// <param name="angle">Orientation/rotation angle in radians.</param>
        /// <returns>Display text primitive.</returns>
        private TextPrimitive CreateDisplayTextBox(double dotY, double dotX, double quantity, double angle)
        {
            LocationPoint locationPointEnum;
            int xOffset = 0;
            int yOffset = 0;
            // The label is anchored on the side facing away from the drag direction, with a
            // 6-pixel gap. Ties between the axes go to Y, because the Y tests run first.
            if (dotY >= Math.Abs(dotX))
            {
                //// Positive Y axis.
                locationPointEnum = LocationPoint.BottomCenter;
                yOffset = -6;
            }
            else if (dotY < -Math.Abs(dotX))
            {
                //// Negative Y axis.
                locationPointEnum = LocationPoint.TopCenter;
                yOffset = 6;
            }
            else if (dotX >= Math.Abs(dotY))
            {
                //// Positive X axis.
                locationPointEnum = LocationPoint.LeftCenter;
                xOffset = 6;
            }
            else
            {
                //// Negative X axis.
                locationPointEnum = LocationPoint.RightCenter;
                xOffset = -6;
            }

            // Without an end point no label is created, and null is returned.
            if (mEndPoint.HasValue)
            {
                //// Rounding off to nearest angle in user units.
                string rotation = TcMeasureTool.ToUserUnitString(new Measurement<Angle>(angle, Angle.Radian), 0);
                return TextPrimitive.Create(string.Format(CadViewResources.FoilRemoval_ClickMoveDisplayText, rotation, quantity), locationPointEnum, mEndPoint.Value, xOffset, yOffset, new TextPadding(3));
            }

            return null;
        }

        /// <summary>
        /// Checks whether foil removal is intersecting itself if the geometry is a part of the body or not.
        /// </summary>
        /// <param name="vector">Translation vector</param>
        /// <returns>True if profile is intersecting with the geometry, else false.</returns>
        private bool IsProfileIntersecting(Vector vector)
        {
            //// Checks the intersection of top faces.
            bool isIntersecting = false;
            // This overload uses the single selection, not the preselection, and stores it in
            // mSelectedCurve as a side effect.
            var selectedCurve = Window.ActiveWindow.ActiveContext.SingleSelection as IWireCurve;
            if (selectedCurve != null)
            {
                mSelectedCurve = selectedCurve;
                var translation = Matrix.CreateTranslation(vector);
                var curveProfile = mViewModel.CurveSegments
                                    .Select(curveSegment => curveSegment.CreateTransformedCopy(translation));
                var masterCurveSegmentCollection = this.CreateFoilProfileCurves(curveProfile);
                isIntersecting = this.IsProfileIntersecting(selectedCurve, masterCurveSegmentCollection);
            }

            return isIntersecting;
        }

        /// <summary>
        /// Verify intersection of profiles if selected wire curve on top face of the body intersects with foil removal profile.
        /// </summary>
        /// <param name="selectedCurve">Wire curve</param>
        /// <param name="masterCurveSegmentCollection">Collection of foil removal profiles</param>
        /// <returns>True if geometry intersects with the profiles, else false.</returns>
        private bool IsProfileIntersecting(IWireCurve selectedCurve, IEnumerable<CurveSegment> masterCurveSegmentCollection)
        {
            //// Checks the intersection of top faces.
            bool isIntersecting = false;
            // Without a sketcher face there is no part to compare with, so the result is always
            // false.
            if (mSketcherFace != null)
            {
                try
                {
                    var designCurve = ((IDesignCurveParent)mSketcherFace.Parent.Parent).Curves;
                    if (designCurve.Any())
                    {
                        var connectedCurves = Tc2DProcessingHelper.GetConnectedCurves(new List<ITrimmedCurve> { CurveSegment.Create(selectedCurve.Shape.Geometry.CreateTransformedCopy(ComponentPlacement.Inverse), selectedCurve.Shape.Bounds) }, designCurve.Select(o => o.Shape));
                        isIntersecting = TcFoilRemovalHelper.AreProfilesIntersecting(masterCurveSegmentCollection, connectedCurves);
                    }
                }
                catch (ArgumentException)
                {
                    return isIntersecting;
                }
            }

            return isIntersecting;
        }

        /// <summary>
        /// Gets the foil removal profile.
        /// </summary>
        /// <param name="foilProfileCurvesSet"> Foil removal profile curves set</param>
        /// <returns>Entire foil removal profile</returns>
        private IEnumerable<CurveSegment> CreateFoilProfileCurves(IEnumerable<CurveSegment> foilProfileCurvesSet)
        {
            var foilProfileCurves = new List<CurveSegment>();
            // Each pass appends the current copy of the profile. It then moves a fresh copy of the
            // untranslated template so that its start meets the previous copy's end. The copies
            // are therefore chained end to end, Quantity times. A Quantity of zero or less returns
            // an empty list, and callers that take FirstOrDefault().StartPoint would then have no
            // segment to read.
            for (int instance = 0; instance < ProfileData.Quantity; instance++)
            {
                foilProfileCurves.AddRange(foilProfileCurvesSet);
                // The move vector is measured from the template's own start, not from the previous
                // copy's start. This is why the template in CurveSegments has to stay
                // untranslated.
                Vector moveVector = foilProfileCurvesSet.LastOrDefault().EndPoint - mViewModel.CurveSegments.FirstOrDefault().StartPoint;
                foilProfileCurvesSet = mViewModel.CurveSegments
                                        .Select(curveSegment => curveSegment.CreateTransformedCopy(Matrix.CreateTranslation(moveVector)));
            }

            return foilProfileCurves;
        }

        /// <summary>
        /// Gets the point of intersection of line and plane if it is not deleted.
        /// </summary>
        /// <param name="line">Line</param>
        /// <returns>Point of intersection of line and plane</returns>
        private Tuple<Point, bool> GetPointOnPlane(Line line)
        {
            Point intersectionPoint;
            // If the ray misses the plane, the out value is the default point. In that case the
            // face boundary test below decides validity.
            SectionPlane.TryIntersectLine(line, out intersectionPoint);
            Point sectionPlanePoint = intersectionPoint;

            // Clear current selection or tool is enabled.
            if (mSketcherFace == null || mSketcherFace.IsDeleted)
            {
                sectionPlanePoint = SectionPlane.ProjectPoint(intersectionPoint).Point;

                // Sets the sketcher face.
                this.mIsSketcherFaceModified = this.SetSketcherFace();
            }
            else if (mSketcherFace != null)
            {
                Frame sketchPlaneFrame = mSketcherFace.Shape.GetGeometry<Plane>().Frame;
                // Any difference between the face frame and the section plane frame counts as a
                // rotated plane and triggers a new face lookup.
                bool hasRotationAngleChanged = !sketchPlaneFrame.Equals(SectionPlane.Frame);
                if (hasRotationAngleChanged)
                {
                    // Sets the sketcher face.
                    this.mIsSketcherFaceModified = this.SetSketcherFace();
                }
            }

            // The point is valid only when a sketcher face exists and the point lies inside its
            // boundary.
            bool isValidPoint = mSketcherFace != null && TcLaPuProcessingToolBase.IsCursorPositionWithinBoundaryOfFace(mSketcherFace, sectionPlanePoint);
            return new Tuple<Point, bool>(sectionPlanePoint, isValidPoint);
        }

        /// <summary>
        ///  Sets the sketcher face and returns true if it sets successfully otherwise returns false.
        /// </summary>
        /// <returns>True if sets successfully otherwise false.</returns>
        private bool SetSketcherFace()
        {
            try
            {
                var activeComponent = TcComponentRegistry.Instance.GetRegisteredComponent<TiActiveComponentHelper>().GetActiveComponent();
                // The template is regenerated from the current section frame before the face
                // lookup. It then stays aligned with the plane even when the lookup throws.
                this.mViewModel.CurveSegments = TcCreateFoilRemovalProfile.GetFoilRemovalProfile(ProfileData, SectionPlaneFrame);
                mSketcherFace = TcFoilRemovalHelper.GetSketcherDesignFace(activeComponent, SectionPlane);
                return true;
            }
            catch (TcFoilRemovalException exeption)
            {
                TcMessageUtility.ReportStatus(exeption.Message, TeMessageType.Error);
                this.Rendering = null;
                DeleteReadouts();
                return false;
            }
        }

        /// <summary>
        /// Gets the selected curve's connected list of curves.
        /// </summary>
        /// <param name="selectedCurve">Wire curve</param>
        /// <returns>Curves connected to select wire curve.</returns>
        private IEnumerable<ITrimmedCurve> GetConnectedCurves(IWireCurve selectedCurve)
        {
            List<ITrimmedCurve> connectedCurves = new List<ITrimmedCurve>();

            try
            {
                if (mSketcherFace != null)
                {
                    var designCurve = ((IDesignCurveParent)mSketcherFace.Parent.Parent).Curves;
                    if (designCurve.Any() && selectedCurve != null)
                    {
                        // The selected curve is moved back out of component placement before the
                        // search, the same way as in OnMouseUp.
                        var curveSegment = new List<ITrimmedCurve> { CurveSegment.Create(selectedCurve.Shape.Geometry.CreateTransformedCopy(ComponentPlacement.Inverse), selectedCurve.Shape.Bounds) };
                        connectedCurves.AddRange(Tc2DProcessingHelper.GetConnectedCurves(curveSegment, designCurve.Select(o => o.Shape)));
                    }
                }
            }
            catch (ArgumentException)
            {
                return connectedCurves;
            }

            return connectedCurves;
        }

        /// <summary>
        /// Updates the preview.
        /// </summary>
        /// <param name="point">Point to which the preview is moved.</param>
        private void UpdateRendering(Point point)
        {
            var translationVector = point - mViewModel.CurveSegments.First().StartPoint;
            var translation = Matrix.CreateTranslation(translationVector);
            var curveProfile = mViewModel.CurveSegments
                                .Select(curveSegment => curveSegment.CreateTransformedCopy(translation));
            var masterCurveSegmentCollection = this.CreateFoilProfileCurves(curveProfile);
            var graphicStyle = CreateStyle();
            var graphics = new List<Graphic>();
            bool isIntersecting = false;
            IWireCurve selectedCurve = GetSelectedCurve();
            bool isLowerRadiusConsidered = false;

            if (selectedCurve != null)
            {
                // The lower arc is added ahead of the chain for the intersection test only. It is
                // drawn as its own graphic here.
                if (IsShapeCircular(selectedCurve) && TcAccuracy.CompareLengths(mProfileData.LowerRadius, 0.0) != 0)
                {
                    isLowerRadiusConsidered = true;
                    var curveSegment = this.CreateLowerArc();
                    var translatedSegment = curveSegment.CreateTransformedCopy(Matrix.CreateTranslation(point - curveSegment.StartPoint));
                    var anticlockwiseSegment = translatedSegment.CreateTransformedCopy(Matrix.CreateRotation(Line.Create(curveSegment.StartPoint, Direction.DirZ), ProfileData.Orientation));                    

                    // Create vector for moving the subsequent curves.
                    var vectorFromFirstToNextCurve = anticlockwiseSegment.EndPoint - anticlockwiseSegment.StartPoint;
                    var listOfCurveSegments = masterCurveSegmentCollection.Select(segment => segment.CreateTransformedCopy(Matrix.CreateTranslation(vectorFromFirstToNextCurve))).ToList();

                    listOfCurveSegments.Insert(0, anticlockwiseSegment);

                    CurvePrimitive curvePrimitive = CurvePrimitive.Create(anticlockwiseSegment);
                    // The arc is already at the first position of the list, so this moves the arc
                    // graphic onto the cursor point.
                    var vectorToMovePreview = point - listOfCurveSegments.First().StartPoint;
                    graphics.Add(Graphic.Create(graphicStyle, new List<Primitive> { curvePrimitive }, null, Matrix.CreateTranslation(vectorToMovePreview)));
                    masterCurveSegmentCollection = listOfCurveSegments;
                }

                isIntersecting = this.IsProfileIntersecting(selectedCurve, masterCurveSegmentCollection);

                // The arc is dropped again before the chain graphics are built, so it is not drawn
                // twice.
                if (isLowerRadiusConsidered)
                {
                    masterCurveSegmentCollection = masterCurveSegmentCollection.Skip(1);
                }
            }

            graphics.AddRange(TcFoilRemovalHelper.GetCurveGraphics(masterCurveSegmentCollection, graphicStyle));
            // The line color is set after the graphics are built, but they share this style
            // object. Red means the profile crosses existing curves, and blue means it does not.
            graphicStyle.LineColor = isIntersecting ? Color.Red : Color.Blue;
            Rendering = Graphic.Create(graphicStyle, null, graphics);
        }

        /// <summary>
        /// Create lower arc.
        /// </summary>
        /// <returns>Circular curve.</returns>
        private CurveSegment CreateLowerArc()
        {
            // The lower arc spans π minus the profile angle. With the default angle of 15 degrees
            // that is 165 degrees. The arc center is placed so that the arc's start point falls
            // exactly on the origin: at startRadian = 3π/2 − θ/2 the circle point works out to
            // (R·sin(θ/2) − R·sin(θ/2), R·cos(θ/2) − R·cos(θ/2)) = (0, 0). Callers depend on this
            // when they translate by "target − StartPoint".
            var thirtyDegreesInRadian = Math.PI - this.mProfileData.Angle;
            var yAxisModifier = this.mProfileData.LowerRadius * Math.Sin(thirtyDegreesInRadian / 2);
            var startRadian = Math.PI + ((Math.PI - thirtyDegreesInRadian) / 2);
            // End minus start equals the opening angle θ, so the arc always sweeps θ
            // counter-clockwise from its start.
            var endRadian = Math.PI + ((Math.PI + thirtyDegreesInRadian) / 2);
            return CurveSegment.Create(Circle.Create(Frame.Create(Point.Create(0 + yAxisModifier, this.mProfileData.LowerRadius * Math.Cos(thirtyDegreesInRadian / 2), 0), Direction.DirX, Direction.DirY), this.mProfileData.LowerRadius), Interval.Create(startRadian, endRadian));
        }

        /// <summary>
        /// Imprints the Curves as Foil removal.
        /// </summary>
        /// <param name="masterCurveSegmentCollection">Foil removal profile</param>
        /// <param name="connectedCurves">Connected curves</param>
        /// <param name="faceToImprint">Design face to imprint.</param>
        private void ImprintCurves(IEnumerable<CurveSegment> masterCurveSegmentCollection, IEnumerable<ITrimmedCurve> connectedCurves, IDesignFace faceToImprint)
        {
            // The imprint targets both the face under the cursor and the sketcher face, inside one
            // undoable checkpoint.
            TcKernel.Execute(CadViewResources.Foil_Removal_Checkpoint, () => TcCreateFoilRemovalProfile.ImprintCurves(connectedCurves, masterCurveSegmentCollection, new List<DesignFace> { faceToImprint.Master, mSketcherFace.Master }));
        }
    }
}
