/*
 * Option command for the hatch definition tool's angle: it seeds its text with a default angle,
 * and parses each edited text into the tool's view model while that tool is active.
 */
using Valdano.DradaRio.AppFW.BaseFramework.Units;
using Valdano.DradaRio.BoostDesign.Tools;
using SpaceClaim.Api.V16;

namespace Valdano.DradaRio.BoostDesign.Commands.Hatching
{
  public class TcHachingSetAngleCommand : TcHatchingToolCommand
  {
    #region Constructors

    public TcHachingSetAngleCommand()
      : base("SetHatchingAngleCmd") {
    }

    #endregion

    #region Public Methods

    #endregion

    #region Protected Methods

    protected override void OnInitialize(Command command)
    {
      // The seed value 0.005 is formatted in the user's angle unit by ConvertToUserUnit.
      command.Text = new TcAngle(0.005).ConvertToUserUnit();
      command.TextChanged += OnTextChanged;

      base.OnInitialize(command);
    }

    protected override void OnUpdate(Command command)
    {
      if (ViewModel != null)
      {
        command.IsEnabled = true;
      }

      base.OnUpdate(command);
    }

    #endregion

    #region Private Methods

    private void OnTextChanged(object sender, CommandTextChangedEventArgs e) {
      if (Tool != null) {
        TcAngle angle;
        // The Boolean result is not checked; the null test below decides whether HatchAngle is
        // set.
        TcAngle.TryParseAngle(e.NewValue, out angle);

        if (angle != null && ViewModel != null) {
          ViewModel.HatchAngle = angle;
        }
      }
    }

    #endregion
  }
}
