/*
 * Attaches hatch definitions to picked faces or, when a datum plane is active, to curve chains
 * drawn on that plane. Activating the tool builds a fresh view model with a default offset and
 * angle and looks up the option-panel commands. It then processes whatever is already selected.
 * After that, each mouse release processes the preselected face or curve. Whether a datum is
 * active decides the mode, and the same check shows or hides the offset and angle controls on
 * every mouse move.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Geometry;

using Valdano.DradaRio.AppFW.BaseFramework.Command;
using Valdano.DradaRio.AppFW.BaseFramework.Units;
using Valdano.DradaRio.BoostDesign.Resources;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;

using Point = System.Drawing.Point;

namespace Valdano.DradaRio.BoostDesign.Tools
{
    public class TcHatchDefinitionTool : Tool
    {
        /// <summary>
        /// The command that launched the tool; its IsChecked is set true on activation and false on
        /// deactivation.
        /// </summary>
        private readonly Command mCommand;
        #region ButtonCommands
        /// <summary>
        /// Handles to the option-panel commands, looked up by name on each activation; every use is
        /// null-checked, so a command that is not found is simply skipped.
        /// </summary>
        private Command mHatchingParametersGroupCommand;
        private Command mHatchingAngleLableCommand;
        private Command mHatchingAngleCommand;
        private Command mHatchingLengthLableCommand;
        private Command mHatchingLengthCommand;
        #endregion

        /// <summary>
        /// Replaced with a new instance on every activation, so values set on it last only until
        /// the tool is next enabled.
        /// </summary>
        public TcHatchDefinitionViewModel DataContext { get; private set; }

       
        public TcHatchDefinitionTool(Command command)
            : base(command.Name, InteractionMode.Solid)
        {
            mCommand = command;
        }

        public override string OptionsXml
        {
            get
            {
                return string.Format(BoostDesignCommands.HatchDefinitionToolOptions);
            }
        }

        /// <summary>
        /// Enabling runs the full setup and disabling only unchecks the command; the base class
        /// handles the change afterwards in both cases.
        /// </summary>
        protected override void OnEnable(bool enable)
        {
            if (enable)
            {
                OnActivated();
            }
            else
            {
                OnDeactivated();
            }
            base.OnEnable(enable);
        }

        /// <summary>
        /// Runs for any mouse button and always reports the event handled. A preselected face takes
        /// priority. Curves are considered only when no face is under the cursor and a datum plane
        /// is active. The selection is cleared after every release, whether or not anything was
        /// hatched.
        /// </summary>
        protected override bool OnMouseUp(Point cursorPos, Line cursorRay, MouseButtons button)
        {
            TcKernel.Execute(
            "Hatching",
            new TdCommandTask(() =>
            {
                {
                    var currentFace = Window.ActiveWindow.ActiveContext.Preselection as IDesignFace;
                    if (currentFace != null)
                    {
                        DataContext.DefineHatchesOnFace(currentFace.Master);
                    }
                    else if (Window.ActiveWindow.ActiveContext.ActiveDatum != null)
                    {
                        var dcurve = Window.ActiveWindow.ActiveContext.Preselection as IDesignCurve;
                        // Holds at most the one preselected curve, so Define2DHatches gets a
                        // single seed curve from which it finds the connected chain.
                        var dcurves = new List<DesignCurve>();
                        if (dcurve != null)
                        {
                            dcurves.Add(dcurve.Master);
                        }

                        if (dcurves.Any())
                        {
                            DatumPlane datumPlane = Window.ActiveWindow.ActiveContext.ActiveDatum.Master;
                            DataContext.Define2DHatches(datumPlane, dcurves);
                        }
                    }
                }
                Window.ActiveWindow.ActiveContext.Selection = null;
            }));

            return true;
        }

        /// <summary>
        /// Escape clears the tool's rendering and consumes the key; all other keys pass through
        /// unhandled.
        /// </summary>
        protected override bool OnKeyUp(Keys modifiers, Keys code)
        {
            if (code == Keys.Escape)
            {
                Rendering = null;
                return true;
            }

            return false;
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
        }

        /// <summary>
        /// Refreshes the option controls on every move, so they appear or disappear as a datum
        /// plane is activated; returning false leaves the event to others.
        /// </summary>
        protected override bool OnMouseMove(Point cursorPos, Line cursorRay, MouseButtons button)
        {
            SetCommandStatus();
            return false;
        }

        private void OnActivated()
        {
            // Order matters: SetCommandStatus reads HatchOffset and HatchAngle from DataContext,
            // so the view model has to exist before it runs.
            InitializeDataContext();
            InitializeCommands();
            SetCommandStatus();

            var activeDatum = Window.ActiveWindow.ActiveContext.ActiveDatum;
            if (activeDatum == null)
            {
                StatusText = BoostDesignCommands.HatchDefinitionFaceStatus;
            }
            else
            {
                StatusText = BoostDesignCommands.HatchDefinitionPlaneStatus;
            }

            mCommand.IsChecked = true;

            // A selection made before activation is hatched at once: faces when no datum is
            // active, otherwise the selected curves on the active datum. The selection is then
            // cleared.
            var currentSelection = Window.ActiveWindow.ActiveContext.Selection;
            if (currentSelection.Any())
            {
                if (activeDatum == null)
                {
                    foreach (var face in currentSelection.OfType<IDesignFace>())
                    {
                        DataContext.DefineHatchesOnFace(face.Master);
                    }
                }
                else
                {
                    if (activeDatum != null)
                    {
                        IEnumerable<DesignCurve>
                            dCurves = currentSelection.OfType<IDesignCurve>().Select(s => s.Master);
                        if (dCurves.Any())
                        {
                            DataContext.Define2DHatches(activeDatum.Master, dCurves);
                        }
                    }
                }
                Window.ActiveWindow.ActiveContext.Selection = null;
            }
        }

       

        private void OnDeactivated()
        {
            mCommand.IsChecked = false;
        }

      

        /// <summary>
        /// Sets the offset and angle that every hatch uses until the next activation creates a new
        /// view model.
        /// </summary>
        private void InitializeDataContext()
        {
            DataContext = new TcHatchDefinitionViewModel();
            DataContext.HatchOffset = new TcLength(0.005);
            DataContext.HatchAngle = new TcAngle(0.785398);
        }

        private void InitializeCommands()
        {
            mHatchingParametersGroupCommand =
                SpaceClaim.Api.V16.Command.GetCommand("HatchingParametersOptionsGroupCommand");
            mHatchingLengthLableCommand = SpaceClaim.Api.V16.Command.GetCommand("HatchingOffsetLabelCmd");
            mHatchingLengthCommand = SpaceClaim.Api.V16.Command.GetCommand("SetHatchingOffsetCmd");
            mHatchingAngleLableCommand = SpaceClaim.Api.V16.Command.GetCommand("HatchingAngleLabelCmd");
            mHatchingAngleCommand = SpaceClaim.Api.V16.Command.GetCommand("SetHatchingAngleCmd");
        }

        /// <summary>
        /// The option controls are visible only while a datum plane is active, because only the
        /// plane mode uses offset and angle. The value fields are rewritten from DataContext in
        /// user units on each call.
        /// </summary>
        private void SetCommandStatus()
        {
            var activeDatum = Window.ActiveWindow.ActiveContext.ActiveDatum;
            var isVisible = activeDatum != null;

            if (mHatchingParametersGroupCommand != null)
            {
                mHatchingParametersGroupCommand.IsVisible = isVisible;
            }

            if (mHatchingLengthLableCommand != null)
            {
                mHatchingLengthLableCommand.IsVisible = isVisible;
            }

            if (mHatchingLengthCommand != null)
            {
                mHatchingLengthCommand.IsVisible = isVisible;
                mHatchingLengthCommand.Text = DataContext.HatchOffset.ConvertToUserUnit();
            }

            if (mHatchingAngleLableCommand != null)
            {
                mHatchingAngleLableCommand.IsVisible = isVisible;
            }

            if (mHatchingAngleCommand != null)
            {
                mHatchingAngleCommand.IsVisible = isVisible;
                mHatchingAngleCommand.Text = (DataContext.HatchAngle).ConvertToUserUnit();
            }
        }
    }
}
