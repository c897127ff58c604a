/*
 * Option command for the hatch definition tool's offset: it seeds its text with a default length,
 * and parses each edited text into the tool's view model while that tool is active.
 */
using SpaceClaim.Api.V16;
using Valdano.DradaRio.AppFW.BaseFramework.Units;
using Valdano.DradaRio.BoostDesign.Tools;

namespace Valdano.DradaRio.BoostDesign.Commands.Hatching
{
  public class TcHatchingOffsetCommand : TcHatchingToolCommand
  {
    #region Constructors

    public TcHatchingOffsetCommand()
      : base("SetHatchingOffsetCmd")
    {
    }

    #endregion

    #region Public Methods

    #endregion

    #region Protected Methods
    
    protected override void OnInitialize(Command command)
    {
      // The seed value 0.005 is formatted in the user's length unit by ConvertToUserUnit.
      command.Text = new TcLength(0.005).ConvertToUserUnit();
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

    private void OnTextChanged(object sender, CommandTextChangedEventArgs e)
    {
      if (Tool != null) {
        TcLength length;
        // The Boolean result is not checked; the null test below decides whether HatchOffset is
        // set.
        TcLength.TryParseLength(e.NewValue, out length);

        if (length != null && ViewModel != null) {
          ViewModel.HatchOffset = length;
        }
      }
    }

    #endregion
  }
}
