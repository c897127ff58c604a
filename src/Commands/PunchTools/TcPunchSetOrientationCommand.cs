using System.Diagnostics.CodeAnalysis;
using Valdano.DradaRio.AppFW.BaseFramework.Units;
using Valdano.DradaRio.BoostDesign.Tools;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Extensibility;

namespace Valdano.DradaRio.BoostDesign.Commands.PunchTools
{
	/// <summary>
	/// Command for setting the orientation of the punch.
	/// </summary>
	public class TcPunchSetOrientationCommand : CommandCapsule
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="name">The command name.</param>
		public TcPunchSetOrientationCommand(string name)
			: base(name)
		{
		}

		/// <summary>
		/// Gets the active processing tool.
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "int", Justification = "Code Unmodified given at Migration")]
		protected internal static TcLaPuProcessingToolBase Tool
		{
			get
			{
				// ActiveWindow is null when no document window is open, so the property yields
				// null rather than throwing; callers must check for null.
				var window = Window.ActiveWindow;
				// Only tools derived from the processing tool base qualify; any other active tool
				// also yields null.
				return window != null ? window.ActiveTool as TcLaPuProcessingToolBase : null;
			}
		}

		/// <summary>
		/// Called when the command should update.
		/// </summary>
		/// <param name="command">The command being executed.</param>
		protected override void OnUpdate(Command command)
		{
			var tool = Tool;
			if (tool != null)
			{
				// The angle is shown only when the tool's data context exposes a rotation angle;
				// otherwise the command text is left as it was.
				var hasRotationAngle = tool.DataContext as TiHasRotationAngle;
				if (hasRotationAngle != null)
				{
					var value = hasRotationAngle.RotationAngle;
					// Negative angles are shifted into the positive range for display, so a stored
					// angle of -π/2 is shown as 3π/2 in user units.
					if (TcAccuracy.AngleIsNegative(value))
					{
						value = 2 * System.Math.PI + value;
					}

					// Only the displayed value is normalized; the stored rotation angle keeps its
					// sign.
					var angle = new TcAngle(value);
					command.Text = angle.ConvertToUserUnit();
				}
			}
		}

		/// <summary>
		/// Initialize the PunchSetOrientationCommand.
		/// </summary>
		/// <param name="command">The Command to initialize</param>
		protected override void OnInitialize(Command command)
		{
			// The handler is attached once per command initialization, so the text field drives
			// the tool's rotation angle.
			command.TextChanged += OnTextChanged;
			base.OnInitialize(command);
		}

		/// <summary>
		/// Parses the entered rotation value and applies it to the tool.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">A <see cref="CommandTextChangedEventArgs"/> that contains the event data.</param>
		private void OnTextChanged(object sender, CommandTextChangedEventArgs e)
		{
			var tool = Tool;
			if (tool != null)
			{
				// The parse result is ignored; a null angle is what marks input that could not be
				// parsed.
				TcAngle.TryParseAngle(e.NewValue, out var angle);
				if (angle == null)
				{
					// Invalid input is reverted to the previous text and reported as an error
					// status with the rejected string.
					Command.Text = e.OldValue;
					Valdano.DradaRio.SystemFW.Helper.TcMessageUtility.ReportStatus(23311043, Valdano.DradaRio.Common.Infrastructure.Logging.TeMessageType.Error, e.NewValue);
				}
				else
				{
					if (TcAccuracy.AngleIsNegative(angle.Value) == true)
					{
						// This normalized text is overwritten at once by the assignment below, so
						// the field ends up showing the angle as entered.
						var value = 2 * System.Math.PI + angle.Value;
						var angleValue = new TcAngle(value);
						Command.Text = angleValue.ConvertToUserUnit();
					}

					Command.Text = angle.ConvertToUserUnit();
					if (tool.DataContext is TiHasRotationAngle hasRotationAngle)
					{
						// The tool receives the parsed value unnormalized, so a negative entry is
						// stored as negative.
						hasRotationAngle.RotationAngle = angle.Value;
					}
				}
			}
		}
	}
}
