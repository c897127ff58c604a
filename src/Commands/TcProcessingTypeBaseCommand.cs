/*
 * Base for commands that stamp a fixed processing type onto the selected geometry. Each instance
 * holds its own TcMarkGeometryViewModel and the Te2DProcessType its subclass supplies. The view
 * model decides enablement by checking CanExecute on the active selection, and it performs both
 * the marking and the attribute removal.
 */
using System.Collections.Generic;
using System.Linq;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Extensibility;
using Valdano.DradaRio.AppFW.ViewManagement;
using Valdano.DradaRio.SpaceClaimInfra.SpaceClaimInfraInterface;

namespace Valdano.DradaRio.BoostDesign.Commands
{
    public class TcProcessingTypeBaseCommand : CommandCapsule
    {
        private readonly TcMarkGeometryViewModel mViewModel;
        private readonly Te2DProcessType mProcessType;

        protected TcProcessingTypeBaseCommand(string commandName, Te2DProcessType processType) : base(commandName)
        {
            mViewModel = new TcMarkGeometryViewModel();
            mProcessType = processType;
        }

        protected override void OnUpdate(Command command)
        {
            command.IsEnabled = CanExecute;
            base.OnUpdate(command);
        }

        protected bool CanExecute
        {
            get
            {
                // Stays false when there is no active window, so the command is disabled instead
                // of failing on a null window.
                var canExecute = false;
                var activeWindow = Window.ActiveWindow;
                if (activeWindow != null)
                {
                    canExecute = mViewModel.CanExecute(activeWindow.ActiveContext.Selection);
                }
                return canExecute;
            }
        }

        protected void UpdateProcessingType()
        {
            var selection = Window.ActiveWindow.ActiveContext.Selection;

            // An empty selection or one the view model rejects does nothing. Distinct removes
            // duplicate objects before marking, so each object is passed once.
            if (selection.Any() && mViewModel.CanExecute(selection))
                mViewModel.ExecuteMarkGeometry(selection.Distinct(), mProcessType, true);
        }

        protected void RemoveProcessingType(ICollection<IDocObject> selection)
        {
            if (selection.Any() && mViewModel.CanExecute(selection))
                mViewModel.RemoveProcessingTypeAttribute(selection.Distinct());
        }
    }
}
