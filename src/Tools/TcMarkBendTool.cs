/*
 * Lets the user click sheet-metal bends to mark or unmark them by storing text attributes on the
 * bend, and highlights in red the bends that can still be marked or unmarked. A shared view model,
 * fed by the options and tool-guide commands, holds the marking mode, the mark option and the
 * partial length. Mouse-up applies the change to the clicked bend and its coupled partner, then
 * rebuilds the red highlight. Mouse-move shows that highlight plus the stored mark text near the
 * cursor. SetIndicators fills a primitive list that OnMouseMove redraws on every move, and
 * disabling the tool clears it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Media.Effects;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Geometry;
using SpaceClaim.Api.V16.Display;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Controls.Primitives;
using System.Windows.Forms;
using Valdano.DradaRio.BoostDesign.Commands.MarkBend;
using Valdano.DradaRio.BoostDesign.Resources;
using Valdano.DradaRio.BoostDesign.ViewModels;
using Valdano.DradaRio.Common.Infrastructure.Collections;
using Valdano.DradaRio.Common.Infrastructure.Logging;
using Valdano.DradaRio.SpaceClaimInfra.BaseFramework;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.Exceptions;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.SystemFW.Helper;
using Point = System.Drawing.Point;

namespace Valdano.DradaRio.BoostDesign.Tools
{
    using Valdano.DradaRio.SpaceClaimInfra.DocumentManagement;

    /// <summary>
	/// Represents a marking tool in DradaRio boost.
	/// </summary>
	/// <seealso cref="Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.TcSelectTool" />
	public class TcMarkBendTool : TcSelectTool
	{
        #region Constants

        /// <summary>
        /// Attribute key on a bend that holds the chosen mark option; an empty or missing value
        /// means the bend is unmarked.
        /// </summary>
        private const string MARK_BEND = "MarkBend";
	    /// <summary>
	    /// Attribute key that holds the partial mark length in millimetres; it is written only when
	    /// the mark option is the partial one.
	    /// </summary>
	    private const string PARTIAL_MARK_LENGTH = "PartialMarkLength";
        #endregion

        #region Fields 

        /// <summary>
        /// Command that launched the tool; its checked state mirrors whether the tool is enabled.
        /// </summary>
        private readonly Command mCommand;
	    /// <summary>
	    /// Shared by all option and guide commands below, so a change made in any of them reaches
	    /// this tool through OnViewModelPropertyChanged.
	    /// </summary>
	    private readonly TcMarkBendToolViewModel mViewModel;
        private readonly TcMarkBendOptionsGroupCommand mMarkBendOptionsGroupCommand;
        private readonly TcMarkBendOptionCommand mMarkBendOptionCommand;
        private readonly TcMarkBendOptionLabelCommand mMarkBendOptionLabelCommand;
        private readonly TcMarkBendToolGuideCommand mMarkBendToolGuideCommand;
        private readonly TcUnmarkBendToolGuideCommand mUnmarkBendToolGuideCommand;
        /// <summary>
        /// Highlight primitives for the current indicator bends: SetIndicators rebuilds the list,
        /// OnMouseMove draws it, and disabling the tool clears it.
        /// </summary>
        private List<TcPrimitive> mPrimitives;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the component placement.
        /// </summary>
        /// <value>
        /// The component placement.
        /// </value>
        protected internal static Matrix ComponentPlacement
        {
	        get
	        {
		        // Identity is the fallback when there is no active component or it is empty, so
		        // graphics are drawn untransformed.
		        var matrix = SpaceClaim.Api.V16.Geometry.Matrix.Identity;
		        var component = TcComponentRegistry.Instance.GetRegisteredComponent<TiActiveComponentHelper>()
				        .GetActiveComponent();
		        if (component != null && !TcSpaceClaimComponentUtils.IsEmptyComponent(component))
		        {
			        matrix = component.Placement;
		        }
		        return matrix;
	        }
        }

        /// <inheritdoc/>
        public override string OptionsXml => 
            string.Format(BoostDesignCommands.MarkBendToolOptions, 
                mMarkBendOptionsGroupCommand.Command.Name, 
                mMarkBendOptionLabelCommand.Command.Name, 
                mMarkBendOptionCommand.Command.Name);

        #endregion

        #region Construction and Destruction

        /// <summary>
        /// Initializes a new instance of the <see cref="TcMarkBendTool" /> class.
        /// </summary>
        public TcMarkBendTool(Command command) 
            : base(InteractionMode.Solid)
        {
            mCommand = command;
            mViewModel = new TcMarkBendToolViewModel();
            mViewModel.PropertyChanged += OnViewModelPropertyChanged;
            mMarkBendOptionsGroupCommand = new TcMarkBendOptionsGroupCommand(mViewModel);
            mMarkBendOptionsGroupCommand.Initialize();
            mMarkBendOptionLabelCommand = new TcMarkBendOptionLabelCommand(mViewModel);
            mMarkBendOptionLabelCommand.Initialize();
            mMarkBendOptionCommand = new TcMarkBendOptionCommand(mViewModel);
            mMarkBendOptionCommand.Initialize();
            mMarkBendToolGuideCommand = new TcMarkBendToolGuideCommand(mViewModel);
            mMarkBendToolGuideCommand.Initialize();
            mUnmarkBendToolGuideCommand = new TcUnmarkBendToolGuideCommand(mViewModel);
            mUnmarkBendToolGuideCommand.Initialize();
            mPrimitives = new List<TcPrimitive>();
        }

        #endregion

        #region Methods
        /// <inheritdoc/>
        protected override bool OnMouseUp(Point cursorPos, Line cursorRay, MouseButtons button)
        {
            // The base select tool runs first so the clicked bend is in the selection when it is
            // read below.
            var result = base.OnMouseUp(cursorPos, cursorRay, button);
            if (button == MouseButtons.Left)
            {
                var bends = Window.ActiveWindow.ActiveContext.Selection.OfType<IBend>().ToList();
                if (bends.Any())
                {
                    // Only the first selected bend is used, taken as its master so attributes land
                    // on the master geometry.
                    var selectedBends = new List<Bend> { bends.First().Master };
                    try
                    {
                        // If the bend graph cannot be built, the exception is logged and only the
                        // single clicked bend is changed, without its coupled partner.
                        var bendGraph = TcSheetMetalGraphFactory.Create(bends.First().Parent.Master.SheetMetal);
                        var selectedCoupledBendPair = TcSpaceClaimCADPart.IsCoupledBend(bends.First().Master, bends.First().Parent.Master.SheetMetal.Bends, bendGraph).ToList();
                        if (selectedCoupledBendPair.Any())
                        {
                            selectedBends.AddRange(selectedCoupledBendPair);
                        }
                    }
                    catch (TcSheetPartGeometryException e)
                    {
                        TcLogger.LogMessage(e);
                    }

                    // The view model's mode decides the action on the same click: set the mark
                    // attributes or remove them.
                    if (mViewModel.MarkingMode)
                    {
                        MarkBends(selectedBends);
                    }
                    else
                    {
                        UnMarkBends(selectedBends);
                    }
                    // Rebuilds the highlight so the changed bend drops out of the set still to be
                    // marked or unmarked.
                    SetIndicators(GetMarkOrUnmarkedBends(mViewModel.MarkingMode));
                }
                // Clearing the selection keeps the clicked bend from staying selected, so the next
                // click starts fresh.
                Window.ActiveWindow.ActiveContext.Selection = null;
                StatusText = mViewModel.MarkingMode
                    ? BoostDesignCommands.MarkBendStatusMessage
                    : BoostDesignCommands.UnMarkBendStatusMessage;
            }

            return result;
        }

        /// <inheritdoc/>
        protected override void OnInitialize()
        {
            var layout = new ToolGuideLayout();
            // Puts the mark and unmark guide commands into one button group, which switches the
            // marking mode through the view model.
            layout.AddButtonGroup(1, new[] { mMarkBendToolGuideCommand.Command, mUnmarkBendToolGuideCommand.Command });
            SetToolGuideLayout(layout);
            base.OnInitialize();
        }

        /// <inheritdoc/>
        protected override void OnEnable(bool enable)
        {
			if (enable )
            {
                // Restricts picking to bends, so the selection read in OnMouseUp holds only bends.
                SelectionTypes = new[] { typeof(IBend) };
                StatusText = BoostDesignCommands.MarkBendStatusMessage;
                // On enable, the status text is the marking message and the highlight shows
                // unmarked bends; both come from fixed values, not from the view model's current
                // mode.
                SetIndicators(GetMarkOrUnmarkedBends(true));
            }
            else
            {
                // On disable, indicators, cached primitives and rendering are all cleared, so no
                // red highlight stays after leaving the tool.
                RemoveIndicators();
                mPrimitives.Clear();
                Rendering = null;
            }
            // Syncs the launching command's checked state with the tool before the base class
            // handles enabling.
            mCommand.IsChecked = enable;
            base.OnEnable(enable);
        }

        /// <inheritdoc/>
        protected override bool OnMouseMove(Point cursorPos, Line cursorRay, MouseButtons button)
        {
            var selectedObject = Window.ActiveWindow.ActiveContext.Preselection;
            var baseStyle = new GraphicStyle { FillColor = Color.Red };
            // Rebuilt on each move from the primitives cached by SetIndicators, so the red
            // highlight follows the latest indicator set.
            var baseGraphic = Graphic.Create(baseStyle, mPrimitives.Select(p => p.Primitive).ToList());
            baseGraphic.Transform = ComponentPlacement;
            if (selectedObject != null)
            {
                // Reads the stored mark option of the hovered object; a missing attribute gives an
                // empty value and the plain highlight.
                selectedObject.Master.TryGetTextAttribute(MARK_BEND, out var partialBendLengthText);
                if (!string.IsNullOrEmpty(partialBendLengthText)) 
                { 
                    var partialBendLengthTextMm = partialBendLengthText;
                    // Maps a stored option to its localized text by position, which assumes both
                    // option lists share one order; for example, a value at index 1 of
                    // MarkBendOptions shows entry 1 of LocalizedMarkBendOptions. Values not in the
                    // list are shown unchanged.
                    if (TcMarkBendToolViewModel.MarkBendOptions.Any() &&
                        TcMarkBendToolViewModel.LocalizedMarkBendOptions.Any() &&
                        TcMarkBendToolViewModel.MarkBendOptions.Contains(partialBendLengthText))
                    {
						
                        partialBendLengthTextMm = TcMarkBendToolViewModel.LocalizedMarkBendOptions
			                .ElementAt(TcMarkBendToolViewModel.MarkBendOptions.ToList().IndexOf(partialBendLengthText));
                    }
                    
					var lengthPrimitiveHighlightGraphic = Graphic.Create(baseStyle, mPrimitives.Select(p => p.Primitive).ToList());
					lengthPrimitiveHighlightGraphic.Transform = ComponentPlacement;
					var textStyle = new GraphicStyle
                    {
                        FillColor = Color.WhiteSmoke,
                        TextColor = Color.Black,
                        LineWidth = 2.0f
                    };
                    // The label is centred on the cursor ray's origin, with 4 units of padding
                    // around the text.
                    var textPrimitive = TextPrimitive.Create(partialBendLengthTextMm, LocationPoint.MidCenter, cursorRay.Origin, 0, 0, new TextPadding(4));
                    // The red highlight is passed as a child of the text graphic, so a single
                    // rendering shows both the label and the highlight.
                    var textGraphic = Graphic.Create(textStyle, new List<Primitive> { textPrimitive }, lengthPrimitiveHighlightGraphic);
                    Rendering = textGraphic;
                }
                else
                {
                    Rendering = baseGraphic;
                }
				
            }
            else
            {
                Rendering = baseGraphic;
            }
			return base.OnMouseMove(cursorPos, cursorRay, button);
        }

        /// <summary>
        /// Gets the mark or unmarked bends.
        /// </summary>
        /// <param name="isToBeMarked">if set to <c>true</c> [is to be marked]; otherwise, [mark status is set to [unmark]].</param>
        /// <returns>List of bends having required marking attribute.</returns>
        private static List<Bend> GetMarkOrUnmarkedBends(bool isToBeMarked)
        {
            // With no active component there is no part to scan, and an empty list is returned.
            var activeComponent = TcComponentRegistry.Instance.GetRegisteredComponent<TiActiveComponentHelper>().GetActiveComponent();
            var modelerPart = activeComponent == null ? null : TcModelerEntityFactory.Create(
                activeComponent.Template, true) as TcModelerPart;
            var selectedBends = new List<Bend>();
            if (modelerPart != null)
            {
                try
                {
                    foreach (var bend in modelerPart.GetSheetMetalBends())
                    {
                        // Each bend goes into exactly one of the two sets by whether its mark
                        // attribute is empty: unmarked bends when marking, marked bends when
                        // unmarking.
                        bend.SheetMetalBend.TryGetTextAttribute(MARK_BEND, out var bendMarkSettings);
                        if (string.IsNullOrEmpty(bendMarkSettings) && isToBeMarked)
                        {
                            selectedBends.Add(bend.SheetMetalBend);
                        }

                        if ((!string.IsNullOrEmpty(bendMarkSettings) && !isToBeMarked))
                        {
                            selectedBends.Add(bend.SheetMetalBend);
                        }
                    }
                }
                catch (InvalidOperationException)
                {
                    // An InvalidOperationException while listing bends reports an information
                    // status, and the bends gathered before the failure are still returned.
                    TcMessageUtility.ReportStatus(23313033,
                        TeMessageType.Information);
                }
            }

            return selectedBends;
        }

        /// <summary>
        /// Called when [ViewModel property changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs" /> instance containing the event data.</param>
        private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change to MarkingMode matters; the status text and the highlight switch to
            // the set that fits the new mode.
            switch (e.PropertyName)
            {
                case nameof(TcMarkBendToolViewModel.MarkingMode):
                    StatusText = mViewModel.MarkingMode
                    ? BoostDesignCommands.MarkBendStatusMessage
                    : BoostDesignCommands.UnMarkBendStatusMessage;
                   SetIndicators(GetMarkOrUnmarkedBends(mViewModel.MarkingMode));
                    break;
            }
        }

        /// <summary>
        /// Marks the bends.
        /// </summary>
        /// <param name="bends">The bends.</param>
        private void MarkBends(IEnumerable<Bend> bends)
        {
            // All attribute changes for one click run inside a single kernel call under the mark
            // checkpoint name.
            TcKernel.Execute(BoostDesignCommands.Mark_Bend_Checkpoint, () =>
            {
                bends.ForEach(bend => bend.SetTextAttribute(MARK_BEND, mViewModel.MarkOption));
                            // The partial length is stored only for the partial option; any other
                            // option removes a previously stored length so it cannot linger. The
                            // comparison is with a fixed literal, not a localized text.
                            if(mViewModel.MarkOption == "Partial mark")
                            {
                                    // The length is saved as millimetres turned into text, in the
                                    // current culture's number format.
                                    bends.ForEach(bend => bend.SetTextAttribute(PARTIAL_MARK_LENGTH, mViewModel.PartialMarkLength.ValueMM.ToString()));
                            }
             else
                            {
                                 bends.ForEach(bend => bend.RemoveTextAttribute(PARTIAL_MARK_LENGTH));
                            }
    });
        }
        
        /// <summary>
        /// UnMarks the bends.
        /// </summary>
        /// <param name="bends">The bends.</param>
        private void UnMarkBends(IEnumerable<Bend> bends)
        {
            TcKernel.Execute(BoostDesignCommands.Unmark_Bend_Checkpoint, () =>
            {
                // Removes both keys, so an unmarked bend keeps no option and no partial length.
                bends.ForEach(bend => bend.RemoveTextAttribute(MARK_BEND));
                bends.ForEach(bend => bend.RemoveTextAttribute(PARTIAL_MARK_LENGTH));
            });
        }

        /// <summary>
        /// Removes the indicators.
        /// </summary>
        private void RemoveIndicators()
        {
            foreach (var indicator in Indicators)
            {
                indicator.Delete();
            }
        }

        /// <summary>
        /// Sets the indicators.
        /// </summary>
        /// <param name="bends">The bends.</param>
        private void SetIndicators(List<Bend> bends)
        {
            // Clears old indicators, primitives and rendering first, so the result shows only the
            // bends passed in.
            RemoveIndicators();
            mPrimitives.Clear();
            Rendering = null;
            
            if (bends.Any())
            {
                TcSheetMetalBendGraph bendGraph = null;
                try
                {
	                // The graph is built from the first bend's sheet metal, which assumes all
	                // bends given belong to the same part. If it fails, each bend is highlighted
	                // alone without coupling.
	                bendGraph = TcSheetMetalGraphFactory.Create(bends.First().Parent.SheetMetal);
                }
                catch (TcSheetPartGeometryException e)
                {
	                TcLogger.LogMessage(e);
                }
                var relevantBends = new List<Bend>();
                foreach (var bend in bends)
                {
                    // relevantBends holds bends already handled, so each coupled pair is
                    // highlighted once. For example, with bends [A, B, C] where A is coupled to B,
                    // A adds A and B, B is skipped, and C is handled alone.
                    if (!relevantBends.Contains(bend))
                    {
                        var selectedBends = new List<Bend>();
                        relevantBends.Add(bend);
                        if (bendGraph != null)
                        {
                            // Coupled partners are searched only within the given list, so a
                            // partner outside the indicator set is not highlighted.
                            var selectedCoupledBendPair = TcSpaceClaimCADPart.IsCoupledBend(bend, bends, bendGraph).ToList();
                            relevantBends.AddRange(selectedCoupledBendPair);
                            selectedBends.AddRange(selectedCoupledBendPair);
                        }
                        selectedBends.Add(bend);
                        var candidateIndicators = new List<SpaceClaim.Api.V16.IDesignFace>();
                        // Null entries are dropped before collecting faces; each face's master
                        // becomes a highlight primitive.
                        candidateIndicators.AddRange(selectedBends.Where(b1 => b1 != null).SelectMany(o => o.Faces));
                        // Primitives build up across loop iterations in the shared list that
                        // OnMouseMove draws on the next mouse move.
                        mPrimitives.AddRange(TcSpaceClaimUtils.CreatePrimitives(candidateIndicators.Select(f => f.Master)));
                        Graphic.Create(new GraphicStyle { FillColor = Color.Red }, mPrimitives.Select(p => p.Primitive).ToList()).Transform = ComponentPlacement;
                    }
                }
            }
        }
        #endregion
    }
}
