/*
 * Lets the user put the edge loops (contours) of the active part into a numbered cutting sequence,
 * set each contour's start point and direction, and see the resulting path drawn in the view. All
 * sequence state is stored as attributes on design edges (SEQ_NUMBER, CLICKED_POSITION,
 * orientation, outer-loop and open-contour keys). Each attribute is written both locally and as a
 * propagated quality attribute, inside TcKernel.Execute blocks. CollectLaserMarkedEdges rebuilds
 * DataContext.SelectedEdges from those attributes, and the SequenceElements property derives the
 * ordered contours from SelectedEdges on every read, so every edit is followed by a fresh
 * collection before drawing. Mouse-up acts on the view model's mode flags, mouse-move and Tab
 * redraw the cursor label and rubber band, and the wheel slides a start point along its edge.
 */
#region namespaces

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using System.Windows.Forms;
using Valdano.DradaRio.AppFW.BaseFramework.Command;
using Valdano.DradaRio.AppFW.ViewManagement;
using Valdano.DradaRio.AppFW.ViewManagement.InteractionTools;
using Valdano.DradaRio.BoostDesign.Resources;
using Valdano.DradaRio.Common.Infrastructure.Logging;
using Valdano.DradaRio.CoreComponents.Interface.QualityAttribute;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.Extensions;
using Valdano.DradaRio.SystemFW;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Display;
using SpaceClaim.Api.V16.Geometry;
using SpaceClaim.Api.V16.Modeler;
using Color = System.Drawing.Color;
using Matrix = SpaceClaim.Api.V16.Geometry.Matrix;
using Point = SpaceClaim.Api.V16.Geometry.Point;
using SystemFw = Valdano.DradaRio.SystemFW.Helper;

#endregion

namespace Valdano.DradaRio.BoostDesign.Tools
{
  /// <summary>
  /// Interactive tool that runs in Solid interaction mode. Its per-session collections are
  /// recreated on enable and emptied on disable, while DataContext is created once in OnInitialize.
  /// </summary>
  public class TcLaserPreparationTool : Tool
  {
    #region Fields

    /// <summary>
    /// Command that launched the tool. Its check state is set to match the enabled state at the end
    /// of OnEnable.
    /// </summary>
    private readonly Command mCommand;
    /// <summary>
    /// Edge picked by the last left click, or null when that click hit no usable edge. OnMouseWheel
    /// reads it, so a start point can only be slid after a click in change-start mode. The wheel
    /// code can also replace it with a neighbouring edge of the same loop.
    /// </summary>
    private DesignEdge mCurrentSelectedEdge;
    /// <summary>
    /// Graphics gathered for the current redraw. The render helpers only append to it, so each
    /// redraw first replaces it with a new list; reusing the old list would stack every contour and
    /// segment on top of the previous copy.
    /// </summary>
    private List<Graphic> mGraphics = new List<Graphic>();
    /// <summary>
    /// Direction handles placed on path segments by RenderLaserPath. They are deleted at the start
    /// of each RenderLaserPath call and on disable, because a handle stays in the view until it is
    /// deleted.
    /// </summary>
    private List<Handle> mArrowPrimitives = new List<Handle>();
    /// <summary>
    /// Arrow handles on the connector to the outer contour. Each mouse move adds a new one, so the
    /// earlier ones are deleted at the start of every OnMouseMove.
    /// </summary>
    private List<Handle> mOuterContourArrowConnectors = new List<Handle>();
    /// <summary>
    /// Faces connected to the top face of the contours already in the sequence.
    /// IsContourOnAdjacentFace compares a newly picked contour against this set and refuses
    /// contours from elsewhere.
    /// </summary>
    private List<DesignFace> mAllAdjacentFaces = new List<DesignFace>();
    /// <summary>
    /// Set by the wheel handler when the start parameter has been clamped to a bound of the current
    /// edge. The next wheel step, in either direction, then switches to a neighbouring edge instead
    /// of moving along this one.
    /// </summary>
    private bool mIsReachedAtEnd;
    /// <summary>
    /// Counts OnEnable calls. An enable that resumes after its await uses it to tell whether a
    /// later enable or disable arrived in the meantime.
    /// </summary>
    private int mEnableRequest;
    
    #endregion

    #region Constructor

    /// <summary>
    /// Asks the base tool for Solid interaction mode. The command is kept only so that its checked
    /// state can mirror the enabled state.
    /// </summary>
    public TcLaserPreparationTool(Command command) : base(InteractionMode.Solid)
    {
      this.mCommand = command;
    }
    #endregion
    #region Properties

    /// <summary>
    /// Ribbon options layout for this tool, read from the command resources.
    /// </summary>
    public override string OptionsXml => BoostDesignCommands.LaserPreparationToolOptions;

    /// <summary>
    /// View model holding the mode flags, the current sequence number, the reference edge and the
    /// selected edges. It is created in OnInitialize, and every handler below dereferences it.
    /// </summary>
    public TcLaserPreparationToolViewModel DataContext { get; private set; }

    /// <summary>
    /// Origin of the last cursor ray seen in OnMouseMove. OnKeyUp places the sequence-number label
    /// here because key events carry no cursor position.
    /// </summary>
    private Point mMousePosition { get; set; }
    #endregion
    #region Public Methods

    /// <summary>
    /// Provides the placement matrix of sheetmetal bendt part..
    /// </summary>
    protected internal static Matrix ComponentPlacement
    {
      // Placement of the active component, or the identity matrix when there is no active
      // component or it is empty. Callers multiply points by it, set it as Graphic.Transform, or
      // transform planes and curves with it before meeting the cursor ray.
      get
      {
        var activePartPlacement = Matrix.Identity;
        var activePartComponent = TcComponentRegistry.Instance.GetRegisteredComponent<TiActiveComponentHelper>().GetActiveComponent();
        if (activePartComponent != null && !TcSpaceClaimComponentUtils.IsEmptyComponent(activePartComponent))
        {
          activePartPlacement = activePartComponent.Placement;
        }
        return activePartPlacement;
      }
    }

    /// <summary>
    /// Initializes the tool.
    /// </summary>
    protected override void OnInitialize()
    {
      // The toggles are fetched by their registered names. The same names are looked up again
      // throughout the handlers below, so renaming a command means changing every lookup.
      var changeStartPositionCmd = Command.GetCommand("LaserPreparationChangeStartPositionCmd");
      var selectReferenceCmd = Command.GetCommand("LaserPreparationSelectReferenceElementCmd");
      var editSequenceCmd = Command.GetCommand("LaserPreparationEditSequenceCmd");
      var deleteFromSequenceCmd = Command.GetCommand("LaserPreparationDeleteFromSequenceCmd");
      var setSequenceOptionCmd = Command.GetCommand("LaserPreparationSetSequenceOptionCmd");
      var changeContourOrientationCmd = Command.GetCommand("LaserPreparationChangeContourOrientationCmd");

      // The initial check states mirror the view model built below: edit-sequence mode and the
      // sequence option on, every other mode off. This keeps the ribbon and DataContext in
      // agreement from the start.
      changeStartPositionCmd.IsChecked = false;
      editSequenceCmd.IsChecked = true;
      deleteFromSequenceCmd.IsChecked = false;
      setSequenceOptionCmd.IsChecked = true;
      changeContourOrientationCmd.IsChecked = false;

      // Re-reads the sequence whenever the edit button is pressed. The handler is detached again
      // in OnEnable(false).
      editSequenceCmd.Executed += this.EditSequenceCmdExecuted;

      // ContourDirection is the orientation that SetAttribute writes on newly sequenced closed
      // contours.
      this.DataContext = new TcLaserPreparationToolViewModel
      {
        IsChangeStartPosition = false,
        IsEditSequence = true,
        DeleteFromSequence = false,
        ChangeContourOrientation = false,
        ContourDirection = TeLaserContourElementOrientation.CLOCKWISE
      };
      // Setup the tool guide, which is a guide for the user in the Ribbon interface.
      // It's an optional feature.
      var toolGuide = new ToolGuideLayout();
      toolGuide.AddButtonGroup(1, editSequenceCmd);
      toolGuide.AddButtonGroup(3, selectReferenceCmd, changeStartPositionCmd, changeContourOrientationCmd);
      toolGuide.AddButtonGroup(1, deleteFromSequenceCmd);
      this.SetToolGuideLayout(toolGuide);
      base.OnInitialize();
    }

    /// <summary>
    /// Called when the tool is disabled or enabled.
    /// </summary>
    /// <param name="enable">If this is enabled or disabled.</param>
    protected override async void OnEnable( bool enable )
    {
      // Takes a ticket before awaiting. Example: an enable gets 1 and a disable arriving during
      // the wait gets 2; when the enable resumes, 1 != 2, so it returns without rebuilding
      // anything.
      var enableRequest = ++this.mEnableRequest;
      if ( enable )
      {
        // Waits until the window is in Solid mode. Because the method is async void, the caller
        // regains control at this await. The rest, including the checked state and base.OnEnable,
        // runs later, or not at all when the ticket is stale.
        await this.WaitTillInteractionModeIsSolid();
        if ( enableRequest != this.mEnableRequest )
        {
          return;
        }
        // Limits picking to design edges.
        this.SelectionTypes = new[] { typeof( IDesignEdge ) };
        // Fresh per-session collections, so handles and faces from a previous session are never
        // reused.
        this.DataContext.SelectedEdges = new List<DesignEdge>();
        this.mGraphics = new List<Graphic>();
        this.mArrowPrimitives = new List<Handle>();
        this.mOuterContourArrowConnectors = new List<Handle>();
        this.mAllAdjacentFaces = new List<DesignFace>();
        // Fills SelectedEdges from edges that already carry sequence attributes, so a sequence
        // made earlier reappears.
        this.CollectLaserMarkedEdges();

        // New contours are numbered after the view model's last number. Example: when
        // LastSequenceNumber reports 4, the next pick gets 5.
        this.DataContext.SequenceNumber = this.DataContext.LastSequenceNumber + 1;
        this.SetupLaserPathOnInitialize();
        if (this.DataContext.SequenceNumber > 2)
        {
          this.RenderLaserPath();
        }
        // Wraps the gathered graphics in the path style so they show at once, before any mouse
        // movement.
        this.Rendering = Graphic.Create(TcLaserPreparationStyleDef.GetLaserPathStyle(), null, this.mGraphics);
        this.StatusText = CadViewResources.CreateLaserSequenceMessage;

        // Seeds mAllAdjacentFaces from the first face of the collected edges that has an opposite
        // face. Later picks are then checked against the faces connected to the existing sequence.
        if ( this.DataContext.SelectedEdges.Any())
        {
          DesignFace topFace;
          if ((topFace = this.DataContext.SelectedEdges.SelectMany(e => e.Faces).FirstOrDefault(f => f.GetOppositeFace() != null)) != null)
          {
            var featureFaces = topFace.GetConnectedFaces(false).ToList();
            if (featureFaces.Any() )
            {
              this.mAllAdjacentFaces.AddRange( featureFaces );
            }
          }
        }
      }
      else
      {
        // Disable path: deletes the remaining handles, empties the collections, clears the
        // rendering and detaches the edit handler, so the next session starts empty.
        foreach ( var arrowPrimitive in this.mArrowPrimitives.Where( aP => !aP.IsDeleted ) )
        {
          if ( !arrowPrimitive.IsDeleted )
          {
            arrowPrimitive.Delete();
          }
        }
        this.mArrowPrimitives.Clear();

        foreach ( var outerContourArrowConnector in this.mOuterContourArrowConnectors )
        {
          if ( !outerContourArrowConnector.IsDeleted )
          {
            outerContourArrowConnector.Delete();
          }
        }
        this.mOuterContourArrowConnectors.Clear();
        this.mAllAdjacentFaces.Clear();
        this.mGraphics.Clear();
        this.Rendering = null;
        Command.GetCommand("LaserPreparationEditSequenceCmd").Executed -= this.EditSequenceCmdExecuted;
        this.StatusText = string.Empty;
      }
      // Runs for both enable and disable; in the enable case it runs only after the wait.
      this.mCommand.IsChecked = enable;
      base.OnEnable( enable );
    }

    /// <summary>
    /// Called when Mouse button is released.
    /// </summary>
    /// <returns>Returns whether the Design Editor needs to update itself. Not typically required to be true unless geometry gets updated in the tool.</returns>
    /// <param name="cursorPos">Location of the cursor.</param>
    /// <param name="cursorRay">A line from the eye point through the cursor position, normal to the screen, clipped to the view.</param>
    /// <param name="button">Represents the mouse button being pressed.</param>
    protected override bool OnMouseUp( System.Drawing.Point cursorPos, Line cursorRay, MouseButtons button )
    {
      // Only the left button edits; other buttons go straight to the base handler.
      if ( button == MouseButtons.Left )
      {
        // Sets mCurrentSelectedEdge from the preselection, or to null.
        this.SetCurrentSelectedEdge();
        var selectReferenceCmd = Command.GetCommand("LaserPreparationSelectReferenceElementCmd");
        if ( this.mCurrentSelectedEdge != null )
        {
          bool isOuterLoop;
          // Gets the loop containing the picked edge and whether it is the outer boundary. Every
          // mode below works on the whole loop, not on the single edge.
          var loop = this.mCurrentSelectedEdge.GetConnectedEdgesLoop(out isOuterLoop);
          if (loop != null)
          {
            // A closed contour on faces not connected to the existing sequence is refused.
            // Returning here skips both the base handler and every mode below.
            if ( !this.IsContourOnAdjacentFace( loop ) )
            {
              return false;
            }
            // The mode flags are checked independently, so several blocks can run for one click if
            // several flags are set.
            if ( this.DataContext.IsChangeStartPosition )
            {
              this.ChangeStartPosition( cursorRay, loop );
              this.mGraphics = new List< Graphic >();
            }
            // Edit mode with a numbered inner contour: EditExistingSequence moves it to the
            // current number. This happens only when a reference was chosen or the current number
            // lies inside the sequence, and not while the reference command waits for a pick.
            // Unnumbered contours and outer loops go to the else branch.
            if ( this.DataContext.IsEditSequence )
            {
              string seqNumber;

              if ( this.mCurrentSelectedEdge.TryGetTextAttribute( "SEQ_NUMBER", out seqNumber ) && !isOuterLoop )
              {
                if ( (this.DataContext.ReferenceSelectedEdge != null ||
                     this.DataContext.SequenceNumber < this.DataContext.LastSequenceNumber) && !selectReferenceCmd.IsChecked )
                {
                  this.EditExistingSequence( seqNumber );
                }
              }
              else
              {
                // With no reference command and no reference, a number past the end appends
                // through CreateSequence (outer loops included), and a number inside the sequence
                // inserts inner loops. Example: last 5, current 6 appends as 6; current 3 inserts
                // at 3 and shifts 3 to 5 up by one.
                if ( !selectReferenceCmd.IsChecked && this.DataContext.ReferenceSelectedEdge == null )
                {
                  if ( this.DataContext.SequenceNumber > this.DataContext.LastSequenceNumber )
                  {
                    this.CreateSequence( cursorRay, loop, isOuterLoop );
                  }
                  else if ( this.DataContext.SequenceNumber <= this.DataContext.LastSequenceNumber && !isOuterLoop )
                  {
                    this.InsertNewElementToSequence( cursorRay, loop );
                  }
                }
                else if (this.DataContext.SequenceNumber < this.DataContext.LastSequenceNumber ||
                         this.DataContext.ReferenceSelectedEdge != null)
                {
                  // Reached when the reference command is checked or a reference is set. Inner
                  // loops are inserted at the current number, and outer loops are ignored.
                  if ( !isOuterLoop )
                  {
                    this.InsertNewElementToSequence( cursorRay, loop );
                  }
                }
                // A reference serves one insertion only.
                this.DataContext.ReferenceSelectedEdge = null;
              }
            }
            if ( this.DataContext.DeleteFromSequence )
            {
              // Removes the contour's attributes through the view model, and then moves the
              // current number.
              this.DataContext.DeleteElementFromSequence(loop);
              this.mGraphics = new List< Graphic >();
              this.Rendering = null;
              var nextSequenceNumber = this.DataContext.GetImmediateNextSequenceNumber(this.DataContext.SequenceNumber);
              // GetImmediateNextSequenceNumber returning 0 means there is no later number. In that
              // case the current number becomes the previous number plus one; for example, with no
              // next number and previous 4, it becomes 5.
              this.DataContext.SequenceNumber = nextSequenceNumber == 0
                ? this.DataContext.GetImmediatePreviousSequenceNumber( this.DataContext.SequenceNumber ) + 1
                : nextSequenceNumber;
            }

            if ( this.DataContext.ChangeContourOrientation )
            {
              this.ChangeContourOrientation( loop );
            }

            // An inner contour clicked while the reference command is checked becomes the
            // reference; UpdateReferenceElement checks that it carries a number. Any other click
            // clears the reference.
            if ( selectReferenceCmd.IsChecked && this.DataContext.ReferenceSelectedEdge == null && !isOuterLoop )
            {
              this.UpdateReferenceElement(selectReferenceCmd);
            }
            else
            {
              this.DataContext.ReferenceSelectedEdge = null;
            }
          }
          // Rebuilds the graphics after every click on an edge. This method never wraps the list
          // into Rendering; the next OnMouseMove does.
          this.mGraphics = new List< Graphic >();
          this.UpdateContourCurveRendering();
          // In edit mode the path is drawn even for a single contour; outside edit mode, only from
          // number 2 onward.
          if ( this.DataContext.SequenceNumber >= 2 || this.DataContext.IsEditSequence)
          {
            this.RenderLaserPath();
          }
        }
      }

      return base.OnMouseUp( cursorPos, cursorRay, button );
    }

    /// <summary>
    /// Called when Mouse moved with no buttons changed.
    /// </summary>
    /// <returns>Returns whether the Design Editor needs to update itself. Not typically required to be true unless geometry gets updated in the tool.</returns>
    /// <param name="cursorPos">Location of the cursor.</param>
    /// <param name="cursorRay">A line from the eye point through the cursor position, normal to the screen, clipped to the view.</param>
    /// <param name="button">Represents the mouse button being pressed.</param>
    protected override bool OnMouseMove( System.Drawing.Point cursorPos, Line cursorRay, MouseButtons button )
    {
      // An OperationCanceledException raised while drawing is swallowed, so the base handler still
      // runs.
      try
      {
        this.mMousePosition = cursorRay.Origin;
      // Label showing the number the next pick will receive, drawn at the cursor.
      var textPrimitive = TextPrimitive.Create( Convert.ToString( this.DataContext.SequenceNumber ), LocationPoint.Center, this.mMousePosition, 0, 0, new TextPadding( 4 ) );
      var renderPrimitives = new List<Primitive>() { textPrimitive };
      // Deletes the connector handles from the previous move first. Each
      // UpdateOuterContourRenderingData call below adds a fresh one, so without this one extra
      // arrow would be left for every mouse move.
      foreach ( var arrowConnector in this.mOuterContourArrowConnectors )
      {
        arrowConnector.Delete();
      }
      this.mOuterContourArrowConnectors.Clear();
      // With no sequenced edges, only the label and the stored graphics are drawn (see the else
      // branches at the end).
      if (this.DataContext.SelectedEdges.Any())
      {
        var toggleMoveSeqOptionCmd = Command.GetCommand( "LaserPreparationSetSequenceOptionCmd" );
        // Contour data from the view model: start point, end point, open flag and number for each
        // contour. Its last entry is treated as the end of the path.
        var contourData = this.DataContext.GetContourData().ToList();
        if ( contourData.Any() )
        {
          var previousSeqNo = this.DataContext.GetImmediatePreviousSequenceNumber(this.DataContext.SequenceNumber);
          // With the move option on, or past the last number, the rubber band starts from the
          // contour before the current number; otherwise it starts from the contour holding the
          // current number.
          var previousElement = toggleMoveSeqOptionCmd.IsChecked || this.DataContext.SequenceNumber > this.DataContext.LastSequenceNumber ?
            contourData.FirstOrDefault(el => el.SequenceNumber == previousSeqNo) : contourData.FirstOrDefault(el => el.SequenceNumber == this.DataContext.SequenceNumber);
          var lastElement = contourData.LastOrDefault();

          // Appending (current number past the last): shows either the reference-pick feedback or
          // a rubber band from the previous contour to the cursor.
          if (this.DataContext.IsEditSequence && this.DataContext.SequenceNumber > this.DataContext.LastSequenceNumber)
          {
            // Displays outer contour and reference contour differently while editing
                if ( Command.GetCommand( "LaserPreparationSelectReferenceElementCmd" ).IsChecked )
                {
                  // While a reference pick is pending, the label is dropped and only the connector
                  // from the last contour to the outer-contour start is drawn, together with a
                  // prompt to pick the reference.
                  renderPrimitives.Clear();
                  // The path leaves an open contour at its end point and a closed one at its start
                  // point; RenderLaserPath follows the same rule.
                  var previousElementPoint = lastElement.IsOpenContour ? lastElement.EndPt.Value : lastElement.StartPt.Value;
                  this.UpdateOuterContourRenderingData( renderPrimitives, previousElementPoint );
                  this.Rendering = Graphic.Create( TcLaserPreparationStyleDef.GetLaserPathStyle(), primitives: renderPrimitives, graphics: this.mGraphics );
                  this.StatusText = CadViewResources.SetReferenceContourMessage;
                }
                else
                {
                  // Rubber band from the exit point of previousElement to the cursor.
                  var cursorRayPrimitive = LinePrimitive.Create( new List<LineSegment>() { new LineSegment(previousElement.IsOpenContour ? previousElement.EndPt.Value : previousElement.StartPt.Value, cursorRay.Origin ) } );
                  renderPrimitives.Add(cursorRayPrimitive);
                  // When the rubber band starts at the last contour, the cursor is the end of the
                  // path, so the connector to the outer contour starts at the cursor; otherwise it
                  // starts at the last contour's exit. Example: contours 1 to 4, option on,
                  // current 5: previous is 4, which is the last, so the connector starts at the
                  // cursor.
                  var endPoint = previousElement.SequenceNumber == lastElement.SequenceNumber ? this.mMousePosition : lastElement.IsOpenContour ? lastElement.EndPt.Value : lastElement.StartPt.Value;
                  this.UpdateOuterContourRenderingData( renderPrimitives, endPoint );
                  // The label, rubber band and connector use the cursor-ray style and are nested
                  // with mGraphics under the path style.
                  var seqCursorPrimitives = Graphic.Create( TcLaserPreparationStyleDef.GetCursorRayStyle(), primitives: renderPrimitives );
                  var localGraphics = new List<Graphic>() { seqCursorPrimitives };
                  localGraphics.AddRange( this.mGraphics );
                  this.Rendering = Graphic.Create( TcLaserPreparationStyleDef.GetLaserPathStyle(), graphics: localGraphics );
                  this.StatusText = CadViewResources.CreateLaserSequenceMessage;
                }
          }

          // Editing inside the existing sequence: draws the label plus the outer connector, or
          // only the stored graphics while a reference pick is pending.
          if ( this.DataContext.IsEditSequence && this.DataContext.SequenceNumber <= this.DataContext.LastSequenceNumber )
          {
            // Displays outer contour in default styling while editing an existing seq
              if ( !Command.GetCommand( "LaserPreparationSelectReferenceElementCmd" ).IsChecked )
              {
                // Same rule as above: the connector starts at the cursor when previousElement is
                // the last contour.
                var previousElementPoint = previousElement.SequenceNumber == lastElement.SequenceNumber ? this.mMousePosition : lastElement.IsOpenContour ? lastElement.EndPt.Value : lastElement.StartPt.Value;
                this.UpdateOuterContourRenderingData( renderPrimitives, previousElementPoint );
                this.Rendering = Graphic.Create(TcLaserPreparationStyleDef.GetLaserPathStyle(), primitives: renderPrimitives, graphics: this.mGraphics);
              }
              else
              {
                this.Rendering = Graphic.Create(TcLaserPreparationStyleDef.GetLaserPathStyle(), graphics: this.mGraphics);
              }
            this.StatusText = CadViewResources.EditLaserSequenceMessage;
          }

          // Delete, orientation and start-point modes replace the label with a mode prompt and
          // draw only the outer connector from the last contour's exit point.
          if (this.DataContext.DeleteFromSequence || this.DataContext.ChangeContourOrientation || this.DataContext.IsChangeStartPosition)
          {
            this.StatusText = this.GetStatusTextMessage();
            // Displays outer contour in default styling on change start pos or del frm seq
            renderPrimitives.Clear();
            var previousElementPoint = lastElement.IsOpenContour ? lastElement.EndPt.Value : lastElement.StartPt.Value;
            this.UpdateOuterContourRenderingData( renderPrimitives, previousElementPoint );
            this.Rendering = Graphic.Create(TcLaserPreparationStyleDef.GetLaserPathStyle(), primitives: renderPrimitives, graphics: this.mGraphics);
          }
        }
        else
        {
          // No contour data yet: draws only the label and the stored graphics.
          this.Rendering = Graphic.Create(TcLaserPreparationStyleDef.GetLaserPathStyle(), renderPrimitives, this.mGraphics);            
        }
      }
      else
      {
        this.Rendering = Graphic.Create(TcLaserPreparationStyleDef.GetLaserPathStyle(), renderPrimitives, this.mGraphics);
      }
      }catch(OperationCanceledException)
      {
      
      }
      return base.OnMouseMove( cursorPos, cursorRay, button );
    }

    /// <summary>
    /// Called when a key is released.
    /// On Tab key released, increments Sequence Number for the next seq element.
    /// </summary>
    /// <param name="modifiers">The modifier keys (Ctrl, Shift and/or Alt) held down when the key was pressed.</param>
    /// <param name="code">The key code of the key that was pressed.</param>
    protected override bool OnKeyUp( Keys modifiers, Keys code )
    {
      // Only Tab changes state here.
      if ( code == Keys.Tab )
      {
        // In edit mode inside the sequence, Tab jumps to the next existing number, so gaps are
        // skipped. Otherwise, with the sequence option on, it adds one unless the number is
        // already one past the last. Example: last 5, current 5 becomes 6, and it stays 6 on the
        // next Tab.
        if ( this.DataContext.IsEditSequence && this.DataContext.SequenceNumber < this.DataContext.LastSequenceNumber )
        {
          this.DataContext.SequenceNumber = this.DataContext.GetImmediateNextSequenceNumber( this.DataContext.SequenceNumber );
        }
        else if (this.DataContext.SequenceNumber !=
                 this.DataContext.LastSequenceNumber + 1 &&
                 Command.GetCommand("LaserPreparationSetSequenceOptionCmd").IsChecked)
        {
          this.DataContext.SequenceNumber++;
        }

        // The label is redrawn at the stored mouse position, since key events carry none.
        var textPrimitive = TextPrimitive.Create(Convert.ToString(this.DataContext.SequenceNumber),
              LocationPoint.Center, this.mMousePosition, 0, 0, new TextPadding(4));
        var renderPrimitives = new List<Primitive>() { textPrimitive };

        // Rebuilds everything and assigns Rendering right away, so the new number shows without
        // waiting for a mouse move.
        this.mGraphics = new List<Graphic>();
        this.UpdateContourCurveRendering();
        this.RenderLaserPath();
        this.Rendering = Graphic.Create(TcLaserPreparationStyleDef.GetLaserPathStyle(), primitives: renderPrimitives, graphics: this.mGraphics);
      }
      return base.OnKeyUp( modifiers, code );
    }

    /// <summary>
    /// Called when mouse wheel button is rotated.
    /// </summary>
    /// <param name="cursorPos">Current mouse position.</param>
    /// <param name="delta">Magnitude of the motion. Clockwise is positive.</param>
    protected override bool OnMouseWheel( System.Drawing.Point cursorPos, int delta )
    {
      // Acts only in change-start mode after an edge has been clicked.
      if ( this.DataContext.IsChangeStartPosition && this.mCurrentSelectedEdge != null )
      {
        DesignEdge nextConnectedEdge;
        double position;
        bool isOuterLoop;
        // Wrapper for the edge as it is now. The kernel blocks below remove the propagated
        // position through this wrapper even after mCurrentSelectedEdge has been switched.
        var tcSelectedEdge = new TcEdge(new TcSpaceClaimEdge(this.mCurrentSelectedEdge));
        var loop = this.mCurrentSelectedEdge.GetConnectedEdgesLoop( out isOuterLoop );
        // Current start parameter on this edge.
        this.mCurrentSelectedEdge.TryGetNumberAttribute( "CLICKED_POSITION", out position );
        double sCurveBoundStart = this.mCurrentSelectedEdge.Shape.Bounds.Start;
        double sCurveBoundEnd = this.mCurrentSelectedEdge.Shape.Bounds.End;
        // A positive delta moves the start forward along the edge, a negative one backward.
        if ( delta > 0 )
        {
          // Already clamped at a bound: moves the start to the loop edge whose start point equals
          // this edge's end point, beginning at parameter 0, and strips the position from the edge
          // being left. An edge whose shape is reversed does not switch.
          if ( this.mIsReachedAtEnd )
          {
            if ( !this.mCurrentSelectedEdge.Shape.IsReversed )
            {
              nextConnectedEdge = loop.Edges.FirstOrDefault( edge => edge.StartPoint.Equals( this.mCurrentSelectedEdge.Shape.EndPoint )).GetDesignEdge();
              if ( nextConnectedEdge != null )
              {
                position = 0;
                TcKernel.Execute( "CreateCurve", new TdCommandTask( () =>
                                                                                {
                                                                                 this.mCurrentSelectedEdge.RemoveNumberAttribute(
                                                                                  "CLICKED_POSITION" );
                                                                                 tcSelectedEdge.RemovePropagatedAttribute(
                                                                                  "CLICKED_POSITION", TeQualityAttributeType.PartInstanceBound );
                                                                                   this.mCurrentSelectedEdge = nextConnectedEdge;
                                                                                   this.mIsReachedAtEnd = false;
                                                                                 } ) );
              }
            }
          }
          else
          {
            // Each notch moves one twenty-fifth of the edge's parameter span. Example: bounds 0 to
            // 50 give steps of 2; from 49 the next step gives 51, which is clamped to 50, and the
            // flag is set so the following step changes edge.
            position += Math.Abs( sCurveBoundEnd - sCurveBoundStart ) / 25.0;
            if ( position > sCurveBoundEnd )
            {
              position = sCurveBoundEnd;
              this.mIsReachedAtEnd = true;
            }
          }
        }
        else
        {
          // Backward move: switches to the edge whose end point equals this edge's start point,
          // starting at that edge's upper parameter bound.
          if ( this.mIsReachedAtEnd )
          {
            if ( !this.mCurrentSelectedEdge.Shape.IsReversed )
            {
              nextConnectedEdge = loop.Edges.FirstOrDefault( edge => edge.EndPoint.Equals( this.mCurrentSelectedEdge.Shape.StartPoint )).GetDesignEdge();
              if ( nextConnectedEdge != null )
              {
                position = nextConnectedEdge.Shape.Bounds.End;
                TcKernel.Execute( "CreateCurve", new TdCommandTask( () =>
                                                                                {
                                                                                 this.mCurrentSelectedEdge.RemoveNumberAttribute(
                                                                                  "CLICKED_POSITION" );
                                                                                 tcSelectedEdge.RemovePropagatedAttribute(
                                                                                  "CLICKED_POSITION", TeQualityAttributeType.PartInstanceBound );
                                                                                   this.mCurrentSelectedEdge = nextConnectedEdge;
                                                                                   this.mIsReachedAtEnd = false;
                                                                                 } ) );
              }
            }
          }
          else
          {
            // Mirror of the forward step: clamps at the lower bound and sets the flag.
            position -= Math.Abs( sCurveBoundEnd - sCurveBoundStart ) / 25.0;
            if ( position < sCurveBoundStart )
            {
              position = sCurveBoundStart;
              this.mIsReachedAtEnd = true;
            }
          }
        }
        // Writes the parameter on whatever edge mCurrentSelectedEdge refers to when this block
        // runs. If TcKernel.Execute runs the blocks in order, a switch made earlier in this call
        // puts the position on the new edge.
        TcKernel.Execute( "CreateCurve", new TdCommandTask( () =>
        {
          this.mCurrentSelectedEdge.SetNumberAttribute( "CLICKED_POSITION", position );
          double projectedPointPos = position;
          // For the outer loop, the propagated value is the matching parameter on the opposite
          // edge, while the local attribute keeps the parameter on this edge.
          if (isOuterLoop)
          {
            var bottomEdge = this.mCurrentSelectedEdge.GetOppositeEdge();
            if ( bottomEdge != null)
            {
              projectedPointPos = this.GetCurveEvaluationParamOnBottomEdge( this.mCurrentSelectedEdge, bottomEdge, position );
            }
          }
          new TcEdge( new TcSpaceClaimEdge( this.mCurrentSelectedEdge ) ).AddPropagatedAttribute( new TsQualtityAttribute( "CLICKED_POSITION", Convert.ToString( projectedPointPos, CultureInfo.CurrentCulture ), TeQualityAttributeType.PartInstanceBound ) );
        } ) );

        // Rebuilds the path. Rendering is reset to null first and reassigned only when graphics
        // were produced.
        this.mGraphics = new List<Graphic>();
        this.UpdateContourCurveRendering();
        if (this.DataContext.SequenceNumber > 2)
        {
          this.RenderLaserPath();
        }
        if ( this.mGraphics.Any() )
        {
          this.Rendering = null;
          this.Rendering = Graphic.Create(TcLaserPreparationStyleDef.GetLaserPathStyle(), graphics: this.mGraphics);
        }
      }

      return base.OnMouseWheel( cursorPos, delta );
    }
    #endregion

    #region Action Handlers

    /// <summary>
    /// Returns the prompt for the first active mode, in the order delete, orientation, start point;
    /// returns an empty string when none is active.
    /// </summary>
    private string GetStatusTextMessage()
    {
      if ( this.DataContext.DeleteFromSequence )
      {
        return CadViewResources.DeleteFromLaserSequenceMessage;
      }
      if ( this.DataContext.ChangeContourOrientation )
      {
        return CadViewResources.ChangeContourOrientationMessage;
      }
      if ( this.DataContext.IsChangeStartPosition )
      {
        return CadViewResources.ModifyContourStartPositionMessage;
      }
      return string.Empty;
    }

    /// <summary>
    /// Numbered contours: closed loops flip their orientation, open loops swap their start and end.
    /// An unnumbered contour changes only when it is the outer loop, which SetAttribute leaves
    /// without a SEQ_NUMBER.
    /// </summary>
    private void ChangeContourOrientation( Loop selectedLoop )
    {
      if ( this.mCurrentSelectedEdge.TextAttributes.Keys.Any( att => att.Equals( "SEQ_NUMBER" ) ) )
      {
        if ( selectedLoop.IsClosedLoop() )
        {
          this.ChangeOrientationForClosedContour( selectedLoop );
        }
        else
        {
          this.SwapEndPointsOfOpenContour( selectedLoop );
        }
      }
      else
      {
        bool isOuterLoop;
        // Only the outer flag is needed here; the loop itself is already selectedLoop.
        this.mCurrentSelectedEdge.GetConnectedEdgesLoop( out isOuterLoop );
        if ( isOuterLoop )
        {
          //change orientation for outer loop
          this.ChangeOrientationForClosedContour( selectedLoop );
        }
      }
    }

    /// <summary>
    /// Moves an open contour's start to its other extreme end. OPEN_CONTOUR_CLICK_POSITION on the
    /// clicked edge says where the start is now: "START" means the first point from
    /// GetExtremeEndPointsOfLoop, any other value the second. Example: with "START", the start
    /// moves to Item2, Item1 becomes the end, and every edge is relabelled "END".
    /// </summary>
    private void SwapEndPointsOfOpenContour( Loop selectedLoop )
    {
      if (selectedLoop != null)
      {
        var endPointTpl = selectedLoop.GetExtremeEndPointsOfLoop();
        // Without an edge holding CLICKED_POSITION the contour has no start yet, and nothing
        // changes.
        var edgeWithPositionAttribute =
          selectedLoop.Edges.FirstOrDefault(e => e.GetDesignEdge().NumberAttributes.Keys.Contains("CLICKED_POSITION"));
        if ( edgeWithPositionAttribute != null )
        {
          string openContourClickPos;
          this.mCurrentSelectedEdge.TryGetTextAttribute( "OPEN_CONTOUR_CLICK_POSITION", out openContourClickPos );
          var positionToApply = openContourClickPos == "START" ? "END" : "START";
          var newPosition = openContourClickPos == "START" ? endPointTpl.Item2 : endPointTpl.Item1;

          // The end that held the start becomes the new end point. Its parameter is computed
          // before the kernel block runs.
          var loopEndPoint = openContourClickPos == "START" ? endPointTpl.Item1 : endPointTpl.Item2;
          var epEdge =
            selectedLoop.Edges.FirstOrDefault( e => e.StartPoint.Equals( loopEndPoint ) || e.EndPoint.Equals( loopEndPoint ) );
          var epProjPt = epEdge.ProjectPoint( loopEndPoint ).Param;

          TcKernel.Execute("UpdateEndPoints", new TdCommandTask(() =>
          {
            // Removes the start from its previous edge, both locally and propagated.
            var prevPosAppliedEdge = edgeWithPositionAttribute.GetDesignEdge();
            if (prevPosAppliedEdge != null)
            {
              prevPosAppliedEdge.RemoveNumberAttribute("CLICKED_POSITION");
              new TcEdge(new TcSpaceClaimEdge(prevPosAppliedEdge)).RemovePropagatedAttribute( "CLICKED_POSITION", TeQualityAttributeType.PartInstanceBound );
            }
            // The edge touching the new start point receives CLICKED_POSITION at the projected
            // parameter.
            var parentEdge = selectedLoop.Edges.FirstOrDefault(e => e.StartPoint.Equals(newPosition) || e.EndPoint.Equals(newPosition));
            if (parentEdge != null)
            {
              var projParam = parentEdge.ProjectPoint(newPosition).Param;
              var designParentEdge = parentEdge.GetDesignEdge();
              designParentEdge.SetNumberAttribute("CLICKED_POSITION", projParam);
              var tcDesignEdge = new TcEdge(new TcSpaceClaimEdge(designParentEdge));
              tcDesignEdge.AddPropagatedAttribute( new TsQualtityAttribute( "CLICKED_POSITION", projParam.ToString( CultureInfo.CurrentCulture ), TeQualityAttributeType.PartInstanceBound ) );
              // Every loop edge gets the new click-position label and has its end-position
              // attribute cleared. The end position is then set only on the edge at the new end,
              // so a single edge reports the end.
              foreach ( var containerEdge in selectedLoop.Edges )
              {
                var edge = containerEdge.GetDesignEdge();
                var tcEdge = new TcEdge(new TcSpaceClaimEdge(edge));
                edge.RemoveTextAttribute("OPEN_CONTOUR_CLICK_POSITION");
                tcEdge.RemovePropagatedAttribute( "OPEN_CONTOUR_CLICK_POSITION", TeQualityAttributeType.PartEntryBound );
                edge.SetTextAttribute("OPEN_CONTOUR_CLICK_POSITION", positionToApply);
                tcEdge.AddPropagatedAttribute( new TsQualtityAttribute( "OPEN_CONTOUR_CLICK_POSITION", positionToApply, TeQualityAttributeType.PartEntryBound ) );

                edge.RemoveNumberAttribute( "OPEN_CONTOUR_END_POSITION" );
                tcEdge.RemovePropagatedAttribute( "OPEN_CONTOUR_END_POSITION", TeQualityAttributeType.PartInstanceBound );
              }

              var designEpEdge = epEdge.GetDesignEdge();
              designEpEdge.SetNumberAttribute("OPEN_CONTOUR_END_POSITION", epProjPt);
              var tcDesignEpEdge = new TcEdge( new TcSpaceClaimEdge( designEpEdge ) );
              tcDesignEpEdge.AddPropagatedAttribute( new TsQualtityAttribute( "OPEN_CONTOUR_END_POSITION", Convert.ToString( epProjPt, CultureInfo.CurrentCulture ), TeQualityAttributeType.PartInstanceBound ) );
            }
          }));
        }
      }
    }

    /// <summary>
    /// Flips a closed contour's orientation as read from the clicked edge; nothing happens when
    /// that edge has no orientation attribute. Enum.Parse throws if the stored text is not a member
    /// name of TeLaserContourElementOrientation.
    /// </summary>
    private void ChangeOrientationForClosedContour( Loop selectedLoop )
    {
      if (this.mCurrentSelectedEdge.TextAttributes.Keys.Contains( "LASER_CONTOUR_ORIENTATION" ) )
      {
        string contourOrientationName;
        this.mCurrentSelectedEdge.TryGetTextAttribute( "LASER_CONTOUR_ORIENTATION",
                                                       out contourOrientationName );
        var contourOrientationType =
          (TeLaserContourElementOrientation)Enum.Parse( typeof( TeLaserContourElementOrientation ),
                                                        contourOrientationName );
        // Example: a stored COUNTER_CLOCKWISE gives CLOCKWISE; any other value gives
        // COUNTER_CLOCKWISE.
        var orientationToApply = contourOrientationType == TeLaserContourElementOrientation.COUNTER_CLOCKWISE
          ? TeLaserContourElementOrientation.CLOCKWISE
          : TeLaserContourElementOrientation.COUNTER_CLOCKWISE;

        TcKernel.Execute("ChangeContourOrientation", new TdCommandTask(() =>
        {
          // Every edge of the loop gets the new value locally, so the loop reads the same
          // whichever edge is queried.
          foreach (var sameLoopEdge in selectedLoop.Edges)
          {
            var edge = sameLoopEdge.GetDesignEdge();
            var tcEdge = new TcEdge(new TcSpaceClaimEdge(edge));
            edge.RemoveTextAttribute("LASER_CONTOUR_ORIENTATION");
            tcEdge.RemovePropagatedAttribute( "LASER_CONTOUR_ORIENTATION", TeQualityAttributeType.PartEntryBound );
            edge.SetTextAttribute("LASER_CONTOUR_ORIENTATION", Convert.ToString(orientationToApply));

            if (selectedLoop.IsOuter)
            {
              // For the outer loop the propagated orientation is the opposite of the toggled
              // value written locally.
              var outerContourOrientation = orientationToApply == TeLaserContourElementOrientation.COUNTER_CLOCKWISE
                                              ? TeLaserContourElementOrientation.CLOCKWISE
                                              : TeLaserContourElementOrientation.COUNTER_CLOCKWISE;
              var tcDesingEdge = new TcEdge(new TcSpaceClaimEdge(sameLoopEdge.GetDesignEdge()));
              tcDesingEdge.AddPropagatedAttribute( new TsQualtityAttribute( "LASER_CONTOUR_ORIENTATION", Convert.ToString( outerContourOrientation ), TeQualityAttributeType.PartEntryBound ) );
            }
          }

          // Forces a full rebuild on the next redraw.
          this.mGraphics = new List<Graphic>();
          this.Rendering = null;
        }));
      }
    }

    /// <summary>
    /// Only closed contours take a clicked start point; open contours take their start from their
    /// extreme end points.
    /// </summary>
    private void ChangeStartPosition( Line cursorRay, Loop loop )
    {
      if (loop.IsClosedLoop())
      {
        var tcSelectedEgde = new TcEdge(new TcSpaceClaimEdge(this.mCurrentSelectedEdge));
        // Parameter on the picked edge under the cursor, computed before the kernel block runs.
        CurveEvaluation projectedPoint = this.GetCurveEvaluation( this.mCurrentSelectedEdge, cursorRay );
        TcKernel.Execute( "CreateCurve", new TdCommandTask( () =>
        {
          // When a different edge of the loop is clicked, the start is first cleared from every
          // loop edge, so the loop keeps one start edge. A repeated click on the same edge only
          // overwrites the value.
          if ( !this.mCurrentSelectedEdge.NumberAttributes.Any( att => att.Key.Equals( "CLICKED_POSITION" )))
          {
            foreach ( var edge in loop.Edges )
            {
              var containerEdge = edge.GetDesignEdge();
              var tcEdge = new TcEdge(new TcSpaceClaimEdge(containerEdge));
              if ( containerEdge.NumberAttributes.Keys.Contains( "CLICKED_POSITION" ) )
              {
                containerEdge.RemoveNumberAttribute( "CLICKED_POSITION" );
                tcEdge.RemovePropagatedAttribute( "CLICKED_POSITION", TeQualityAttributeType.PartInstanceBound );
              }
            }
          }

          this.mCurrentSelectedEdge.SetNumberAttribute( "CLICKED_POSITION", projectedPoint.Param );
          double param = projectedPoint.Param;
          // For the outer loop, the propagated parameter refers to the opposite edge, as in the
          // wheel handler.
          if ( loop.IsOuter )
          {
            var bottomEdge = this.mCurrentSelectedEdge.GetOppositeEdge();
            if ( bottomEdge != null )
            {
              param = this.GetCurveEvaluationParamOnBottomEdge( this.mCurrentSelectedEdge, bottomEdge, projectedPoint.Param );
            }
          }
          tcSelectedEgde.AddPropagatedAttribute( new TsQualtityAttribute( "CLICKED_POSITION", Convert.ToString( param, CultureInfo.CurrentCulture ), TeQualityAttributeType.PartInstanceBound ) );
        } ) );
      }
    }

    /// <summary>
    /// Inserts the picked inner contour at the current number and shifts the later inner contours.
    /// Each later contour takes the number of the one after it, and the last one takes its own
    /// number plus one, so gaps are kept. Example: numbers 2, 5, 7 with current 2 become 5, 7, 8,
    /// and the new contour gets 2. Outer-loop elements are left out of the renumbering.
    /// </summary>
    private void InsertNewElementToSequence( Line cursorRay, Loop loop )
    {
      var designEdges = loop.Edges.Select(e => e.GetDesignEdge()).Where(designEdge => designEdge != null).ToList();
      // Outer-loop elements are captured here, before SelectedEdges is rebuilt below.
      var outerLoopElems = this.SequenceElements.Where(el => el.IsOuterLoop).ToList();
      var remainingElements = SequenceElements.Except( outerLoopElems ).ToList();
      var newSeqElement = new TsSequenceElementData( this.DataContext.SequenceNumber,
        designEdges );
      var elementsPriorToNewSeq = remainingElements.Where(e => e.SequenceNumber < this.DataContext.SequenceNumber).ToList();
      var contourElementsPostNewSeq = remainingElements.Except(elementsPriorToNewSeq).ToList();
      var modifiedContourElementsPostNewSeqElem = new List<TsSequenceElementData>();

      for (var i = 0; i < contourElementsPostNewSeq.Count(); i++)
      {
        var contourData = contourElementsPostNewSeq.ElementAt(i);
        if (!contourData.Equals(contourElementsPostNewSeq.LastOrDefault()))
        {
          var nextData = contourElementsPostNewSeq.ElementAt(i + 1);
          var newData = new TsSequenceElementData(nextData.SequenceNumber, contourData.ContourEdges);
          modifiedContourElementsPostNewSeqElem.Add(newData);
        }
        else
        {
          var newData = new TsSequenceElementData(contourData.SequenceNumber + 1, contourData.ContourEdges);
          modifiedContourElementsPostNewSeqElem.Add(newData);
        }
      }

      var newSequenceList = new List<TsSequenceElementData>();
      newSequenceList.AddRange(elementsPriorToNewSeq);
      newSequenceList.Add(newSeqElement);
      newSequenceList.AddRange(modifiedContourElementsPostNewSeqElem);

      // SetAttribute first marks the new contour with its number, start and orientation. Then
      // every element's edges are given their new SEQ_NUMBER, locally and propagated.
      var orderedSequenceList = newSequenceList.OrderBy(e => e.SequenceNumber);
      TcKernel.Execute("UpdateCurveData", new TdCommandTask(() =>
      {
        this.SetAttribute(this.mCurrentSelectedEdge, loop, cursorRay );
        foreach (var element in orderedSequenceList)
        {
          foreach (var edge in element.ContourEdges)
          {
            edge.SetTextAttribute("SEQ_NUMBER", element.SequenceNumber.ToString(CultureInfo.InvariantCulture));
            var tcEdge = new TcEdge(new TcSpaceClaimEdge(edge));
            tcEdge.AddPropagatedAttribute( new TsQualtityAttribute( "SEQ_NUMBER", element.SequenceNumber.ToString( CultureInfo.InvariantCulture ), TeQualityAttributeType.PartEntryBound ) );
          }
        }
      }));

      // SequenceElements reads SelectedEdges, so the edges are re-collected from the new
      // attributes. The outer-loop edges from the earlier snapshot are then appended again.
      CollectLaserMarkedEdges();
      if (outerLoopElems.Any())
      {
        if ( outerLoopElems.First().ContourEdges != null )
        {
          if ( outerLoopElems.First().ContourEdges.Any() )
          {
            this.DataContext.SelectedEdges.AddRange( outerLoopElems.First().ContourEdges );
          }
        }
      }

      // With the option on, the view model advances the current number.
      if (Command.GetCommand("LaserPreparationSetSequenceOptionCmd").IsChecked)
      {
        this.DataContext.SetNextSequenceNumber();
      }

      // Forces a full redraw.
      this.mGraphics = new List<Graphic>();
      this.Rendering = null;
    }

    /// <summary>
    /// Moves the clicked contour (number seqNo) to the current number and shifts the contours
    /// between them up by one place. Example: current 2, clicked 5, contours 2, 3, 4, 5: 5 becomes
    /// 2, 2 becomes 3, 3 becomes 4 and 4 becomes 5. Clicking a contour numbered at or below the
    /// current number only reports a warning status.
    /// </summary>
    private void EditExistingSequence(string seqNumber)
    {
      var seqNo = Convert.ToInt32(seqNumber, CultureInfo.InvariantCulture);
      if (seqNo > this.DataContext.SequenceNumber)
      {
        var outerLoopElem = this.SequenceElements.FirstOrDefault(el => el.IsOuterLoop);
        // Only inner contours numbered from the current number through seqNo are renumbered.
        var remainingElements = this.SequenceElements.Except(new List<TsSequenceElementData> { outerLoopElem }).Where(e => e.SequenceNumber >= this.DataContext.SequenceNumber && e.SequenceNumber <= seqNo).ToList();
        var modifiedRemainingElements = new List<TsSequenceElementData>();
        for (var i = 0; i < remainingElements.Count(); i++)
        {
          var contourData = remainingElements.ElementAt(i);
          if (contourData.SequenceNumber.Equals(seqNo))
          {
            var newData = new TsSequenceElementData(this.DataContext.SequenceNumber,
              contourData.ContourEdges);
            modifiedRemainingElements.Add(newData);
          }
          else if (!contourData.Equals(remainingElements.Last()))
          {
            var nextData = remainingElements.ElementAt(i + 1);
            var newData = new TsSequenceElementData(nextData.SequenceNumber, contourData.ContourEdges);
            modifiedRemainingElements.Add(newData);
          }
          else
          {
            modifiedRemainingElements.Add(contourData);
          }
        }

        // Contours outside that range, including the outer loop, keep their numbers.
        var outerLoopElementPostEditNum = this.SequenceElements.Except(remainingElements).ToList();

        var newSequenceList = new List<TsSequenceElementData>();
        newSequenceList.AddRange(outerLoopElementPostEditNum);
        newSequenceList.AddRange(modifiedRemainingElements);

        var orderedSequenceList = newSequenceList.OrderBy(e => e.SequenceNumber);
        TcKernel.Execute("UpdateCurveData", new TdCommandTask(() =>
        {
          foreach (var element in orderedSequenceList)
          {
            foreach (var edge in element.ContourEdges)
            {
              edge.SetTextAttribute("SEQ_NUMBER", element.SequenceNumber.ToString(CultureInfo.InvariantCulture));
              var tcEdge = new TcEdge(new TcSpaceClaimEdge(edge));
              tcEdge.AddPropagatedAttribute( new TsQualtityAttribute( "SEQ_NUMBER", element.SequenceNumber.ToString( CultureInfo.InvariantCulture ), TeQualityAttributeType.PartEntryBound ) );
            }
          }
        }));
        // Same re-collection as in InsertNewElementToSequence, since SelectedEdges feeds
        // SequenceElements.
        CollectLaserMarkedEdges();
        if (outerLoopElem.ContourEdges != null && outerLoopElem.ContourEdges.Any())
        {
          this.DataContext.SelectedEdges.AddRange(outerLoopElem.ContourEdges);
        }

        if (Command.GetCommand("LaserPreparationSetSequenceOptionCmd").IsChecked)
        {
          this.DataContext.SetNextSequenceNumber();
        }

        this.mGraphics = new List<Graphic>();
        this.Rendering = null;
      }
      else
      {
        SystemFw.TcMessageUtility.ReportStatus( 23311018, TeMessageType.Warning );
      }
    }

    /// <summary>
    /// Appends a contour only when the sequence option is on. The kernel block writes its
    /// attributes, and its edges join SelectedEdges straight away so the next redraw shows them. An
    /// outer loop takes no number, so the current number advances only for inner loops.
    /// </summary>
    private void CreateSequence( Line cursorRay, Loop loop, bool isOuterLoop )
    {
      if ( Command.GetCommand( "LaserPreparationSetSequenceOptionCmd" ).IsChecked)
      {
        TcKernel.Execute("CreateCurve", new TdCommandTask(() =>
        {
          this.SetAttribute( this.mCurrentSelectedEdge, loop, cursorRay, isOuterLoop );
        }));
        
        foreach (var edge in loop.Edges)
        {
          this.DataContext.SelectedEdges.Add(edge.GetDesignEdge());
        }

        if (!isOuterLoop)
        {
          this.DataContext.SequenceNumber++;
        }
      }
    }

    /// <summary>
    /// Strips each sequencing attribute from the loop's edges, locally and propagated, and forces a
    /// redraw. Each key is checked first, so only attributes that are present get removed.
    /// </summary>
    private void DeleteElementFromSequence(Loop loop)
    {
      TcKernel.Execute("RemoveAttributes", new TdCommandTask(() =>
      {
        foreach (var containerEdge in loop.Edges)
        {
          var edge = containerEdge.GetDesignEdge();
          var tcEdge = new TcEdge(new TcSpaceClaimEdge(edge));
          if (edge.NumberAttributes.Keys.Contains("CLICKED_POSITION"))
          {
            edge.RemoveNumberAttribute("CLICKED_POSITION");
            tcEdge.RemovePropagatedAttribute( "CLICKED_POSITION", TeQualityAttributeType.PartInstanceBound );
          }
          if (edge.TextAttributes.Keys.Contains("SEQ_NUMBER"))
          {
            edge.RemoveTextAttribute("SEQ_NUMBER");
            tcEdge.RemovePropagatedAttribute( "SEQ_NUMBER", TeQualityAttributeType.PartEntryBound );
          }
          if (edge.TextAttributes.Keys.Contains("LASER_CONTOUR_ORIENTATION"))
          {
            edge.RemoveTextAttribute("LASER_CONTOUR_ORIENTATION");
            tcEdge.RemovePropagatedAttribute( "LASER_CONTOUR_ORIENTATION", TeQualityAttributeType.PartEntryBound );
          }

          if (edge.TextAttributes.Keys.Contains("OPEN_CONTOUR_CLICK_POSITION"))
          {
            edge.RemoveTextAttribute("OPEN_CONTOUR_CLICK_POSITION");
            tcEdge.RemovePropagatedAttribute( "OPEN_CONTOUR_CLICK_POSITION", TeQualityAttributeType.PartEntryBound );
          }

          if (edge.NumberAttributes.Keys.Contains("OPEN_CONTOUR_END_POSITION"))
          {
            edge.RemoveNumberAttribute("OPEN_CONTOUR_END_POSITION");
            tcEdge.RemovePropagatedAttribute( "OPEN_CONTOUR_END_POSITION", TeQualityAttributeType.PartInstanceBound );
          }
        }

        this.mGraphics = new List<Graphic>();
        this.Rendering = null;
      }));
    }

    #endregion

    #region Render Methods

    /// <summary>
    /// Adds the outer-contour connector line to the caller's primitives and records its arrow
    /// handle for deletion on the next move. Does nothing when no outer-loop start exists.
    /// </summary>
    private void UpdateOuterContourRenderingData(List<Primitive> primitives, Point connectingPt)
    {
      var rendringData = this.GetOuterContourRenderingData( connectingPt );
      if ( rendringData != null && rendringData.Item1 != null && rendringData.Item2 != null )
      {
        primitives.Add( rendringData.Item1 );
        this.mOuterContourArrowConnectors.Add( rendringData.Item2 );
      }
    }

    /// <summary>
    /// Makes the clicked numbered contour the reference and sets the current number relative to it.
    /// With the option on, the current number becomes the next existing number after it; if there
    /// is none, it becomes seqNo + 1 and the reference is dropped. Example: with numbers 1, 2, 3,
    /// picking 2 gives 3 and picking 3 gives 4. Without the option, the current number is seqNo
    /// itself.
    /// </summary>
    private void UpdateReferenceElement(Command referenceCmd)
    {
      string seqNumStr;
      this.mCurrentSelectedEdge.TryGetTextAttribute( "SEQ_NUMBER", out seqNumStr );

      if ( !string.IsNullOrEmpty( seqNumStr ) )
      {
        this.DataContext.ReferenceSelectedEdge = this.mCurrentSelectedEdge;
        var toggleMoveSeqOptionCmd = Command.GetCommand("LaserPreparationSetSequenceOptionCmd");
        var seqNo = Convert.ToInt32(seqNumStr, CultureInfo.InvariantCulture);
        if (toggleMoveSeqOptionCmd.IsChecked)
        {
          var nextSeqNo = this.DataContext.GetImmediateNextSequenceNumber(seqNo);
          if (nextSeqNo == 0)
          {
            this.DataContext.SequenceNumber = seqNo + 1;
            this.DataContext.ReferenceSelectedEdge = null;
          }
          else
          {
            this.DataContext.SequenceNumber = nextSeqNo;
          }
        }
        else
        {
          this.DataContext.SequenceNumber = seqNo;
        }
        // Switches to edit mode and releases the reference command, so the next click edits
        // relative to the reference.
        this.DataContext.IsEditSequence = true;
        Command.GetCommand( "LaserPreparationEditSequenceCmd" ).IsChecked = true;
        referenceCmd.IsChecked = false;
      }
      else
      {
        // An unnumbered edge is not a valid reference. Clearing the current edge stops the wheel
        // handler from acting on it.
        this.mCurrentSelectedEdge = null;
      }
    }

    /// <summary>
    /// Runs when the edit button is pressed. The outer element is read before
    /// CollectLaserMarkedEdges resets SelectedEdges, which SequenceElements depends on; its edges
    /// are then appended and the path redrawn.
    /// </summary>
    private void EditSequenceCmdExecuted( object sender, EventArgs e )
    {
      if (this.SequenceElements.Any())
      {
        var outerLoopElem = this.SequenceElements.FirstOrDefault(el => el.IsOuterLoop);
        this.CollectLaserMarkedEdges();
        if ( outerLoopElem.ContourEdges != null && outerLoopElem.ContourEdges.Any() )
        {
          this.DataContext.SelectedEdges.AddRange( outerLoopElem.ContourEdges );
        }
        this.SetupLaserPathOnInitialize();
      }
    }

    /// <summary>
    /// Takes the planar face of the edge that has an opposite face and transforms its plane and the
    /// edge curve by the placement. It meets the cursor ray with that plane and projects the hit
    /// point onto the curve; the returned Param is used as the start parameter.
    /// </summary>
    private CurveEvaluation GetCurveEvaluation( DesignEdge selectedEdge, Line cursorRay )
    {
      var plane = selectedEdge.Faces.Where(f => f.Shape.Geometry is Plane).FirstOrDefault(face => face.GetOppositeFace() != null).Shape.GetGeometry<Plane>().CreateTransformedCopy(ComponentPlacement);

      plane.TryIntersectLine( cursorRay, out Point rayPoint );

      var edge = selectedEdge.Shape.Geometry.CreateTransformedCopy(ComponentPlacement);
      return edge.ProjectPoint( rayPoint );
    }

    /// <summary>
    /// Clears the current edge first, so a click on nothing leaves none. A preselected design edge
    /// is accepted when its shape maps back to a design edge; otherwise a warning status is shown.
    /// </summary>
    private void SetCurrentSelectedEdge( )
    {
      this.mCurrentSelectedEdge = null;
      if ( Window.ActiveWindow.ActiveContext.Preselection != null )
      {
        var selectedDesignEdge = Window.ActiveWindow.ActiveContext.Preselection.Master as DesignEdge;
        if ( selectedDesignEdge != null )
        {
          var designEdge = selectedDesignEdge.Shape.GetDesignEdge();
          if ( designEdge != null )
          {
            this.mCurrentSelectedEdge = selectedDesignEdge;
          }
          else
          {
            SystemFw.TcMessageUtility.ReportStatus( 23311161, TeMessageType.Warning );
          }
        }
      }
    }

    /// <summary>
    /// Draws the contours first, then the path segments and direction glyphs, all appended to
    /// mGraphics.
    /// </summary>
    private void SetupLaserPathOnInitialize( )
    {
      this.UpdateContourCurveRendering();
      this.RenderLaserPath();
    }

    /// <summary>
    /// Rebuilds SelectedEdges from attributes on the reference faces. A
    /// TcSheetPartGeometryException leaves the face set empty, and because the scan runs in finally
    /// it happens on both paths. A loop counts as sequenced when any edge has CLICKED_POSITION or
    /// SEQ_NUMBER. Its edges are added only if one of them has CLICKED_POSITION; otherwise its
    /// attributes are removed through the view model.
    /// </summary>
    private void CollectLaserMarkedEdges( )
    {
      this.DataContext.SelectedEdges = new List<DesignEdge>();
      IEnumerable<DesignFace> faces =Enumerable.Empty<DesignFace>();

      try
      {
        faces = Tc2DProcessingHelper.GetReferenceFaces( Tc2DProcessingHelper.SheetMetalAspect )
                  .Where( f => !f.IsDeleted ).ToList();
      }
      catch (  Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.Exceptions.TcSheetPartGeometryException)
      {
        faces = Enumerable.Empty<DesignFace>();
      }
      finally
      {
        foreach ( var face in faces )
        {
          foreach ( var containerLoop in face.Shape.Loops.Where( l => !l.IsDeleted ) )
          {
            if ( containerLoop.Edges.Where( e => e != null )
                  .Select( edge => edge.GetDesignEdge() )
                  .Where( de => de != null )
                  .FirstOrDefault( de => de.NumberAttributes.Keys.Contains( "CLICKED_POSITION" ) ||
                                          de.TextAttributes.Keys.Contains( "SEQ_NUMBER" ) ) != null )
            {
              var designEdges = new List<DesignEdge>();
              foreach ( var edge in containerLoop.Edges )
              {
                designEdges.Add( edge.GetDesignEdge() );
              }

              if (designEdges.Any(e => e.NumberAttributes.ContainsKey("CLICKED_POSITION")))
              {
                this.DataContext.SelectedEdges.AddRange(designEdges);
              }
              else
              {
                //Delete Erroneous contour -> SeqAttribute present without Position attribute
                this.DataContext.DeleteElementFromSequence(containerLoop);
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Writes every attribute for a newly sequenced loop, and runs inside a kernel block. Closed
    /// loop: the start parameter comes from projecting the cursor onto the picked edge. Open loop:
    /// the start is the first extreme end point, on the edge touching it (which replaces the picked
    /// edge), and OPEN_CONTOUR_END_POSITION goes on the edge touching the second.
    /// </summary>
    private void SetAttribute( DesignEdge selectedEdge, Loop selectedLoop, Line line, bool isOuterLoop = false)
    {
      var loopClosed = selectedLoop.IsClosedLoop();
      double position = 0;
      if ( loopClosed )
      {
        CurveEvaluation projectedPoint = this.GetCurveEvaluation( selectedEdge, line );
        if ( projectedPoint != null )
        {
          position = projectedPoint.Param;
        }
      }
      else
      {
        var endPointTpl = selectedLoop.GetExtremeEndPointsOfLoop();
        if ( endPointTpl != null )
        {
          var loopStartPoint = endPointTpl.Item1;
          var parentEdge =
            selectedLoop.Edges.FirstOrDefault(e => e.StartPoint.Equals(loopStartPoint) || e.EndPoint.Equals(loopStartPoint));
          position = parentEdge.ProjectPoint( loopStartPoint ).Param;
          selectedEdge = parentEdge.GetDesignEdge();

          var loopEndPoint = endPointTpl.Item2;
          var parentEpEdge =
            selectedLoop.Edges.FirstOrDefault( e => e.StartPoint.Equals( loopEndPoint ) || e.EndPoint.Equals( loopEndPoint ) );
          var epProjPt = parentEpEdge.ProjectPoint( loopEndPoint ).Param;
          var designParentEpEdge = parentEpEdge.GetDesignEdge();
          designParentEpEdge.SetNumberAttribute( "OPEN_CONTOUR_END_POSITION", epProjPt );
          var tcDesignEpEdge = new TcEdge(new TcSpaceClaimEdge(designParentEpEdge));
          tcDesignEpEdge.AddPropagatedAttribute( new TsQualtityAttribute( "OPEN_CONTOUR_END_POSITION", Convert.ToString( epProjPt, CultureInfo.CurrentCulture ), TeQualityAttributeType.PartInstanceBound ) );
        }
      }

      // The sequence holds one outer loop, so the old outer loop's attributes are removed before
      // the new one is written.
      if (isOuterLoop)
      {
        this.RemovePreviousOuterLoop();
      }

      TcEdge edgeWithPositionAttribute = null;

      // Inner loops: every edge gets the current SEQ_NUMBER, and the edge already holding a start
      // is remembered. Outer loops get LASER_CONTOUR_OUTER_LOOP with the text "True" instead of a
      // number.
      foreach (var containerEdge in selectedLoop.Edges.Select( ed => new TcEdge( new TcSpaceClaimEdge( ed.GetDesignEdge() ) ) ) )
      {
        var edge = containerEdge.SCEdge.SCDesignEdge;

        if ( !isOuterLoop )
        {
          if ( edge.NumberAttributes.FirstOrDefault( att => att.Key.Equals( "CLICKED_POSITION" ) ).Key != null )
          {
            edgeWithPositionAttribute = containerEdge;
          }
          edge.SetTextAttribute( "SEQ_NUMBER", Convert.ToString( this.DataContext.SequenceNumber, CultureInfo.InvariantCulture ) );
          containerEdge.AddPropagatedAttribute( new TsQualtityAttribute( "SEQ_NUMBER",  Convert.ToString(this.DataContext.SequenceNumber, CultureInfo.InvariantCulture ), TeQualityAttributeType.PartEntryBound ) );
        }
        else
        {
          edge.SetTextAttribute( "LASER_CONTOUR_OUTER_LOOP", isOuterLoop.ToString( CultureInfo.InvariantCulture ) );
          containerEdge.AddPropagatedAttribute( new TsQualtityAttribute( "LASER_CONTOUR_OUTER_LOOP", isOuterLoop.ToString(CultureInfo.InvariantCulture ), TeQualityAttributeType.PartEntryBound ) );
        }

        // Closed loops get the view model's direction locally, and an outer loop propagates the
        // opposite direction. Open loops are labelled with their start at "START".
        if (loopClosed)
        {
          edge.SetTextAttribute("LASER_CONTOUR_ORIENTATION", Convert.ToString(this.DataContext.ContourDirection));
          if (isOuterLoop)
          {
            var outerContourOrientation =
              this.DataContext.ContourDirection == TeLaserContourElementOrientation.COUNTER_CLOCKWISE
                ? TeLaserContourElementOrientation.CLOCKWISE
                : TeLaserContourElementOrientation.COUNTER_CLOCKWISE;
            containerEdge.AddPropagatedAttribute( new TsQualtityAttribute( "LASER_CONTOUR_ORIENTATION", Convert.ToString( outerContourOrientation ), TeQualityAttributeType.PartEntryBound ) );
          }
        }
        else
        {
          edge.SetTextAttribute("OPEN_CONTOUR_CLICK_POSITION", "START");
          containerEdge.AddPropagatedAttribute( new TsQualtityAttribute( "OPEN_CONTOUR_CLICK_POSITION", "START", TeQualityAttributeType.PartEntryBound ) );
        }
      }

      var tcEdge = new TcEdge(new TcSpaceClaimEdge(selectedEdge));
      // When another edge of the loop already held the start point, CLICKED_POSITION is cleared on
      // that edge before being set on the picked one, so the loop keeps a single start edge.
      if (edgeWithPositionAttribute != null && !edgeWithPositionAttribute.SCEdge.SCDesignEdge.Equals( selectedEdge ) )
      {
        edgeWithPositionAttribute.SCEdge.SCDesignEdge.RemoveNumberAttribute("CLICKED_POSITION");
        edgeWithPositionAttribute.RemovePropagatedAttribute( "CLICKED_POSITION", TeQualityAttributeType.PartInstanceBound );
      }
      selectedEdge.SetNumberAttribute("CLICKED_POSITION", position);
      // As elsewhere, an outer loop's propagated start refers to the opposite edge.
      double projectedPointPos = position;
      if ( isOuterLoop )
      {
        var bottomEdge = selectedEdge.GetOppositeEdge();
        if ( bottomEdge != null )
        {
          projectedPointPos = this.GetCurveEvaluationParamOnBottomEdge( selectedEdge, bottomEdge, position );
        }
      }
      tcEdge.AddPropagatedAttribute( new TsQualtityAttribute( "CLICKED_POSITION", Convert.ToString( projectedPointPos, CultureInfo.CurrentCulture ), TeQualityAttributeType.PartInstanceBound ) );
    }

    /// <summary>
    /// Evaluates the point at paramOnTopEdge on the top edge and projects it onto the bottom edge,
    /// returning the parameter there. Returns 0 when either edge is null or an evaluation or
    /// projection yields nothing.
    /// </summary>
    private double GetCurveEvaluationParamOnBottomEdge( DesignEdge topEdge, DesignEdge bottomEdge, double paramOnTopEdge )
    {
      if ( topEdge != null && bottomEdge != null )
      {
        var topEdgePoint = topEdge.Shape.Geometry.Evaluate( paramOnTopEdge );
        if ( topEdgePoint != null )
        {
          var point =topEdgePoint.Point;
          var curvePointOnBottomEdge = bottomEdge.Shape.ProjectPoint( point );
          if ( curvePointOnBottomEdge != null )
          {
            return curvePointOnBottomEdge.Param;
          }
        }
      }
      return  0;
    }

    /// <summary>
    /// Open loops are accepted without checks. For a closed loop, the clicked edge's top face must
    /// exist and not be deleted. If no faces are stored or the connected-face count differs, the
    /// new faces must overlap any stored ones and then replace them (with the top face alone when
    /// it has no connected faces). With equal counts, the top face must already be stored; under a
    /// flat pattern, a stored face must also match its area and perimeter.
    /// </summary>
    private bool IsContourOnAdjacentFace( Loop loop )
    {
      if ( loop.IsClosedLoop() )
      {
        var topFace = this.mCurrentSelectedEdge.Faces.FirstOrDefault(f => f.GetOppositeFace() != null);
        if ( topFace != null && !topFace.IsDeleted )
        {
          var featureFaces = topFace.GetConnectedFaces(false).ToList();
          if ( !this.mAllAdjacentFaces.Any() ||
               featureFaces.Count() != this.mAllAdjacentFaces.Count )
          {
            if ( this.mAllAdjacentFaces.Any() )
            {
              var isFaceConnected = false;
              // Sets the flag when any stored face is also among the newly connected faces.
              foreach ( var masterFace in this.mAllAdjacentFaces.Where( featureFaces.Contains ) )
              {
                isFaceConnected = true;
              }

              if ( !isFaceConnected )
              {
                return false;
              }
            }

            this.mAllAdjacentFaces.Clear();
            if ( featureFaces.Any() )
            {
              this.mAllAdjacentFaces.AddRange( featureFaces );
            }
            else
            {
              this.mAllAdjacentFaces.Add( topFace );
            }
          }
          else
          {
            if ( !this.mAllAdjacentFaces.Contains( topFace ) && topFace.Parent.Parent.SheetMetal != null )
            {
              return false;
            }

            if (topFace.Parent.Parent.FlatPattern != null &&
                this.mAllAdjacentFaces.Contains(topFace))
            {
              if (!this.mAllAdjacentFaces.Any(f => Accuracy.EqualAreas(f.Area, topFace.Area) && Accuracy.EqualLengths(f.Perimeter, topFace.Perimeter)))
              {
                return false;
              }
            }
            else if (!this.mAllAdjacentFaces.Contains(topFace))
            {
              return false;
            }
          }
        }
        else
        {
          return false;
        }
      }

      return true;
    }

    /// <summary>
    /// Removes the start, orientation and outer flag from the current outer loop's edges, locally
    /// and propagated. SetAttribute calls it before writing a new outer loop.
    /// </summary>
    private void RemovePreviousOuterLoop( )
    {
      if ( this.SequenceElements.Any( ) )
      {
        var outerLoopElement = this.SequenceElements.FirstOrDefault( el => el.IsOuterLoop );
        if ( outerLoopElement.ContourEdges != null )
        {
          foreach ( var duplicateOuterEdge in outerLoopElement.ContourEdges )
          {
            var tcDuplicateOuterEdge = new TcEdge( new TcSpaceClaimEdge( duplicateOuterEdge ) );
            if ( duplicateOuterEdge.NumberAttributes.Keys.Contains( "CLICKED_POSITION" ) )
            {
              duplicateOuterEdge.RemoveNumberAttribute( "CLICKED_POSITION" );
              tcDuplicateOuterEdge.RemovePropagatedAttribute( "CLICKED_POSITION", TeQualityAttributeType.PartInstanceBound );
            }
            if ( duplicateOuterEdge.TextAttributes.Keys.Contains( "LASER_CONTOUR_ORIENTATION" ) )
            {
              duplicateOuterEdge.RemoveTextAttribute( "LASER_CONTOUR_ORIENTATION" );
              tcDuplicateOuterEdge.RemovePropagatedAttribute( "LASER_CONTOUR_ORIENTATION", TeQualityAttributeType.PartEntryBound );
            }
            if ( duplicateOuterEdge.TextAttributes.Keys.Contains( "LASER_CONTOUR_OUTER_LOOP" ) )
            {
              duplicateOuterEdge.RemoveTextAttribute( "LASER_CONTOUR_OUTER_LOOP" );
              tcDuplicateOuterEdge.RemovePropagatedAttribute( "LASER_CONTOUR_OUTER_LOOP", TeQualityAttributeType.PartEntryBound );
            }
          }
        }
      }
    }

    /// <summary>
    /// Recomputed on every read from SelectedEdges, walking one loop per start edge each time. It
    /// is empty while any selected edge is deleted. Each selected edge holding CLICKED_POSITION
    /// yields one element carrying the edges of its loop. When SEQ_NUMBER is absent and the out
    /// value is null, Convert.ToInt32 gives 0, so the outer loop sorts first.
    /// </summary>
    private IEnumerable<TsSequenceElementData> SequenceElements
    {
      get {
        var outputSequenceElements = new List<TsSequenceElementData>();
        if (this.DataContext.SelectedEdges.Any())
        {
          if (this.DataContext.SelectedEdges.All(e => !e.IsDeleted) )
          {
            foreach ( var seqElement in this.DataContext.SelectedEdges.Where( dEdge =>
              dEdge.NumberAttributes.Keys.Contains( "CLICKED_POSITION" ) ) )
            {
              seqElement.TryGetTextAttribute( "SEQ_NUMBER", out var seqNumberString );
              var designEdges = new List<DesignEdge>();
              bool isOuterLoop;
              var loop = seqElement.GetConnectedEdgesLoop( out isOuterLoop );
              if ( loop != null )
              {
                foreach ( var edge in loop.Edges )
                {
                  var designEdge = edge.GetDesignEdge();
                  if ( designEdge != null )
                  {
                    designEdges.Add( designEdge );
                  }
                }
              }

              if ( designEdges.Any( ) )
              {
                outputSequenceElements.Add( new TsSequenceElementData( Convert.ToInt32( seqNumberString ), designEdges ) );
              }
            }
          }
        }
        return outputSequenceElements.OrderBy(elem => elem.SequenceNumber);
      }
    }
    /// <summary>
    /// Draws the segments joining consecutive contours, with arrows. Old arrow handles are deleted
    /// first. The first contour draws no segment and only sets lastPoint to its exit point; each
    /// following contour gets a segment from the previous exit point to its start.
    /// </summary>
    private void RenderLaserPath()
    {
      var nonSequencedContourPrimitives = new List<Primitive>();
      var sequencedContourPrimitives = new List<Primitive>();
      var currentSeqContourPrimitives = new List<Primitive>();
      foreach ( var arrowPrimitive in this.mArrowPrimitives )
      {
        arrowPrimitive.Delete();
      }
      this.mArrowPrimitives.Clear();

      Point lastPoint = ComponentPlacement * default(Point);
      var contourElements = this.DataContext.GetContourData().ToList();
      foreach ( var element in contourElements )
      {
        if ( element.StartPt != contourElements.FirstOrDefault( ).StartPt )
        {
          var renderColor = Color.Blue;
          var cursorRayPrimitive = LinePrimitive.Create( new List<LineSegment>() { new LineSegment( element.StartPt.Value, lastPoint ) } );
          // Editing inside the sequence: the colour comes from the number of the contour whose
          // start is lastPoint. Below current − 1 gives blue, equal gives red, anything else
          // black. Example: with current 4, the segment leaving contour 3 is red.
          if ( this.DataContext.IsEditSequence && this.DataContext.SequenceNumber < this.DataContext.LastSequenceNumber )
          {
            if (contourElements.FirstOrDefault(seqPt => seqPt.StartPt.Value.Equals(lastPoint)).SequenceNumber <
                this.DataContext.SequenceNumber - 1) 
            {
              sequencedContourPrimitives.Add( cursorRayPrimitive );
              renderColor = Color.Blue;
            }
            else if (contourElements.FirstOrDefault(seqPt => seqPt.StartPt.Value.Equals(lastPoint)).SequenceNumber == this.DataContext.SequenceNumber - 1)
            {
              sequencedContourPrimitives.Add( cursorRayPrimitive );
              renderColor = Color.Red;
            }
            else
            {
              sequencedContourPrimitives.Add(cursorRayPrimitive);
              renderColor = Color.Black;
            }
          }
          // Otherwise the colour comes from the number of the contour the segment leads to,
          // through GetColorToSet.
          if ( ( this.DataContext.IsEditSequence && this.DataContext.SequenceNumber >= this.DataContext.LastSequenceNumber ) || (this.DataContext.IsChangeStartPosition || this.DataContext.DeleteFromSequence || this.DataContext.ChangeContourOrientation))
          {
            sequencedContourPrimitives.Add( cursorRayPrimitive );
            renderColor = this.GetColorToSet(element.SequenceNumber);
          }

          // The arrow sits at the segment midpoint and points from lastPoint toward the next
          // start. Example: (0,0,0) to (10,4,0) gives (5,2,0).
          var arrowPoint = Point.Create( ( lastPoint.X + element.StartPt.Value.X ) / 2.0, ( lastPoint.Y + element.StartPt.Value.Y ) / 2.0,
                              ( lastPoint.Z + element.StartPt.Value.Z ) / 2.0 );
          var direction = element.StartPt.Value - lastPoint;
          this.mArrowPrimitives.Add( this.CreateDirectionHandle( renderColor, arrowPoint, direction.Direction ) );
        }

        var lastPointInContour = element.IsOpenContour ? element.EndPt.Value : element.StartPt.Value;
        lastPoint = lastPointInContour;
      }

      if ( sequencedContourPrimitives.Any() )
      { 
        var sequenceGraphic = Graphic.Create(TcLaserPreparationStyleDef.GetLaserPathStyle(), primitives: sequencedContourPrimitives);
        this.mGraphics.Add(sequenceGraphic);
      }

      if ( nonSequencedContourPrimitives.Any() )
      {
        var removeSequenceGraphic = Graphic.Create(TcLaserPreparationStyleDef.GetNonSequencedStyle(),primitives:nonSequencedContourPrimitives);
        removeSequenceGraphic.Transform = ComponentPlacement;
        this.mGraphics.Add(removeSequenceGraphic);
      }
      if ( currentSeqContourPrimitives.Any( ) )
      {
        var currentSeqGraphic = Graphic.Create( TcLaserPreparationStyleDef.GetCurrentSequenceStyle( ), primitives: currentSeqContourPrimitives );
        currentSeqGraphic.Transform = ComponentPlacement;
        this.mGraphics.Add( currentSeqGraphic );
      }

      // Direction glyphs are appended last.
      this.DisplayContourDirectionArrow();
    }

    /// <summary>
    /// Colour relative to the current number. Example: with current 4, contour 3 is blue, 4 is red
    /// and 5 is black.
    /// </summary>
    private Color GetColorToSet( int currentSequenceNumber )
    {
      if ( currentSequenceNumber < this.DataContext.SequenceNumber )
      {
        return Color.Blue;
      }
      if ( currentSequenceNumber == this.DataContext.SequenceNumber )
      {
        return Color.Red;
      }
      if ( currentSequenceNumber > this.DataContext.SequenceNumber )
      {
        return Color.Black;
      }
      return Color.Blue;
    }

    /// <summary>
    /// Evaluates CLICKED_POSITION on the outer loop's start edge to get the start point. Returns a
    /// line from lastPoint to that point and a black arrow at its midpoint pointing toward the
    /// start, or null when there is no outer-loop start.
    /// </summary>
    private Tuple< LinePrimitive, Handle > GetOuterContourRenderingData( Point lastPoint)
    {
      if ( this.SequenceElements.Any( ) )
      {
        var outerLoopElement = this.SequenceElements.FirstOrDefault( el => el.IsOuterLoop );
        if ( outerLoopElement.ContourEdges != null )
        {
          var validEdge =
            outerLoopElement.ContourEdges.FirstOrDefault( e => e.NumberAttributes.Keys.Contains( "CLICKED_POSITION" ) );
          if ( validEdge != null )
          {
            validEdge.TryGetNumberAttribute( "CLICKED_POSITION", out var position );
            var selectedPointOnCurve = validEdge.Shape.Geometry.Evaluate( position )
              .Point;

            var welcomePrimitives = LinePrimitive.Create(new List<LineSegment>() {new LineSegment(selectedPointOnCurve, lastPoint)});
            var arrowPoint = Point.Create((lastPoint.X + selectedPointOnCurve.X) / 2.0,
              (lastPoint.Y + selectedPointOnCurve.Y) / 2.0, (lastPoint.Z + selectedPointOnCurve.Z) / 2.0);
            var direction = selectedPointOnCurve - lastPoint;
            var outerContourArrowPrimitive = this.CreateDirectionHandle(Color.Black, arrowPoint, direction.Direction);

            return new Tuple<LinePrimitive, Handle>(welcomePrimitives, outerContourArrowPrimitive);
          }
        }
      }

      return null;
    }

    /// <summary>
    /// Draws only the outer loop's start edge (the one holding CLICKED_POSITION), in the
    /// non-sequenced style and transformed by the placement.
    /// </summary>
    private void DisplayOuterContour( )
    {
      if ( this.SequenceElements.Any( ) )
      {
        var outerLoopElementPostEditNum = this.SequenceElements.FirstOrDefault( el => el.IsOuterLoop );
        if ( outerLoopElementPostEditNum.ContourEdges != null )
        {
          var curvesToRenderData = outerLoopElementPostEditNum.ContourEdges.Where( dEdge =>
            dEdge.NumberAttributes.Keys.Contains( "CLICKED_POSITION" ) )
            .Select( de => CurvePrimitive.Create( de.Shape ) );

          var nonSequencedCurvePrimList = curvesToRenderData.Cast< Primitive >( ).ToList();
          var nonSequencedGraphic = Graphic.Create(TcLaserPreparationStyleDef.GetNonSequencedStyle(), primitives: nonSequencedCurvePrimList);
          nonSequencedGraphic.Transform = ComponentPlacement;
          this.mGraphics.Add(nonSequencedGraphic);
        }
      }
    }

    /// <summary>
    /// Adds a direction glyph for each contour at the mid-parameter of its start edge, chosen from
    /// LASER_CONTOUR_ORIENTATION. Contours without that attribute, as open ones are written, get
    /// none. Example: bounds 2 to 10 are evaluated at 6.
    /// </summary>
    private void DisplayContourDirectionArrow( )
    {
      foreach ( var seqData in this.SequenceElements )
      {
        var validEdge =
          seqData.ContourEdges.FirstOrDefault( e => e.NumberAttributes.Keys.Contains( "CLICKED_POSITION" ) );
        if ( validEdge != null )
        {
          validEdge.TryGetTextAttribute( "LASER_CONTOUR_ORIENTATION",
            out string contourOrientationName );
          if ( !string.IsNullOrEmpty(contourOrientationName) )
          {
            var arrowHeadData = string.Empty;
            if (contourOrientationName == "CLOCKWISE")
            {
              arrowHeadData = "↻";
            }
            else if (contourOrientationName == "COUNTER_CLOCKWISE")
            {
              arrowHeadData = "↺";
            }

            var midPointOnCurve =
              validEdge.Shape.Geometry.Evaluate((validEdge.Shape.Bounds.Start + validEdge.Shape.Bounds.End) / 2.0)
                .Point;
            var textPrimitive = TextPrimitive.Create( arrowHeadData, LocationPoint.MiddleRight,
              ComponentPlacement * midPointOnCurve, 0, 0, new TextPadding( 2 ) );
            var graphic = Graphic.Create(TcLaserPreparationStyleDef.GetContourDirectionStyle(),
              new List<Primitive>() { textPrimitive });
            this.mGraphics.Add( graphic );
          }
        }
      }
     }
    
    
    /// <summary>
    /// Draws the outer start edge, then splits the inner contours into three graphics around a
    /// split number. Those below it use the contour style, the one at it the current-sequence
    /// style, and those above it the non-sequenced style. All three graphics are added even when
    /// empty.
    /// </summary>
    private void UpdateContourCurveRendering( )
    {
      if ( this.SequenceElements.Any() )
      {
        this.DisplayOuterContour();
        var contourSequence = this.SequenceElements.Where( el => !el.IsOuterLoop ).ToList();
        IEnumerable< CurvePrimitive > currentCurvesToRender = Enumerable.Empty< CurvePrimitive >();
        IEnumerable< CurvePrimitive > referenceCurvesToRender = Enumerable.Empty< CurvePrimitive >();
        IEnumerable< CurvePrimitive > remainingCurvesToRender = Enumerable.Empty< CurvePrimitive >();
        if ( this.DataContext.IsEditSequence )
        {
          // Option on: the split is at the previous number, so the last placed contour is
          // highlighted. Option off: the split is at the current number itself.
          if ( Command.GetCommand( "LaserPreparationSetSequenceOptionCmd" ).IsChecked)
          {
            var previousSequenceNumber = this.DataContext.GetImmediatePreviousSequenceNumber(this.DataContext.SequenceNumber);
            currentCurvesToRender = contourSequence.Where(e => e.SequenceNumber < previousSequenceNumber).SelectMany(o => o.ContourEdges).Select(de => CurvePrimitive.Create(de.Shape));
            referenceCurvesToRender = contourSequence.Where( e => e.SequenceNumber == previousSequenceNumber ).SelectMany( o => o.ContourEdges ).Select( de => CurvePrimitive.Create( de.Shape ) );
            remainingCurvesToRender = contourSequence.Where(e => e.SequenceNumber > previousSequenceNumber).SelectMany(o => o.ContourEdges).Select(de => CurvePrimitive.Create(de.Shape));
          }
          else
          {
            currentCurvesToRender = contourSequence.Where(e => e.SequenceNumber < this.DataContext.SequenceNumber).SelectMany(o => o.ContourEdges).Select(de => CurvePrimitive.Create(de.Shape));
            referenceCurvesToRender = contourSequence.Where( e => e.SequenceNumber == this.DataContext.SequenceNumber ).SelectMany( o => o.ContourEdges ).Select( de => CurvePrimitive.Create( de.Shape ) );
            remainingCurvesToRender = contourSequence.Where( e => e.SequenceNumber > this.DataContext.SequenceNumber ).SelectMany( o => o.ContourEdges ).Select( de => CurvePrimitive.Create( de.Shape ) );
          }
        }
        else
        {
          // Outside edit mode, the split is the first existing number found from the previous
          // number upward. When there is none it is 0, and all three groups stay empty.
          var currentSequenceNumber = this.DataContext.GetImmediatePreviousSequenceNumber( this.DataContext.SequenceNumber );
          var allContourSeqNumbers = this.DataContext.GetContourData().Select(d => d.SequenceNumber);
          var validReferenceSequenceNumber = this.GetReferenceSequenceNumber( currentSequenceNumber, allContourSeqNumbers );
          if ( validReferenceSequenceNumber != 0 )
          {
            var referenceSequenceElement =
              contourSequence.Where( e => e.SequenceNumber == validReferenceSequenceNumber ).ToList();
            referenceCurvesToRender = referenceSequenceElement.SelectMany( o => o.ContourEdges )
              .Select( de => CurvePrimitive.Create( de.Shape ) );
            currentCurvesToRender = contourSequence
              .Except( referenceSequenceElement ).Where( e => e.SequenceNumber < validReferenceSequenceNumber )
              .SelectMany( o => o.ContourEdges ).Select( de => CurvePrimitive.Create( de.Shape ) );
            remainingCurvesToRender = contourSequence
              .Except( referenceSequenceElement ).Where( e => e.SequenceNumber > validReferenceSequenceNumber )
              .SelectMany( o => o.ContourEdges ).Select( de => CurvePrimitive.Create( de.Shape ) );
          }
        }

        var currentCurvePrimList = currentCurvesToRender.Cast< Primitive >( ).ToList();
        var currentGraphic = Graphic.Create(TcLaserPreparationStyleDef.GetContourStyle(), primitives: currentCurvePrimList);
        currentGraphic.Transform = ComponentPlacement;
        this.mGraphics.Add( currentGraphic );

        var referenceCurvePrimList = referenceCurvesToRender.Cast< Primitive >( ).ToList();
        var referenceGraphic = Graphic.Create(TcLaserPreparationStyleDef.GetCurrentSequenceStyle(), primitives:referenceCurvePrimList);
        referenceGraphic.Transform = ComponentPlacement;
        this.mGraphics.Add( referenceGraphic );

        var remainingCurvePrimList = remainingCurvesToRender.Cast<Primitive>().ToList();
        var remainingGraphic = Graphic.Create(TcLaserPreparationStyleDef.GetNonSequencedStyle(), primitives: remainingCurvePrimList);
        remainingGraphic.Transform = ComponentPlacement;
        this.mGraphics.Add(remainingGraphic);
      }
    }

    /// <summary>
    /// Follows the next numbers forward until one appears in allSequenceNumbers. A 0 from
    /// GetImmediateNextSequenceNumber ends the walk and returns 0. Example: with numbers 2 and 5
    /// and a start of 3, if the next number after 3 is 5, the result is 5.
    /// </summary>
    private int GetReferenceSequenceNumber(int previousSequenceNumber, IEnumerable< int > allSequenceNumbers)
    {
      if ( allSequenceNumbers.Contains(previousSequenceNumber) )
      {
        return previousSequenceNumber;
      }

      var previousNumber = this.DataContext.GetImmediateNextSequenceNumber( previousSequenceNumber );
      return previousNumber == 0 ? previousNumber : this.GetReferenceSequenceNumber( previousNumber, allSequenceNumbers );
    }
    
    /// <summary>
    /// Polls every 25 milliseconds until the mode is Solid, and returns at once when it already is.
    /// </summary>
    private async Task WaitTillInteractionModeIsSolid( )
    {
      if (Window.InteractionMode != InteractionMode.Solid)
      {
        while ( !this.IsInteractionModeSolid( ) )
        {
          await Task.Delay( 25 );
        }
      }
    }

    private bool IsInteractionModeSolid( )
    {
      if ( this.Window.InteractionMode == InteractionMode.Solid )
      {
          return true;
      }
      return false;
    }
    #endregion
  }
}
