using System.ComponentModel;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Extensibility;
using Valdano.DradaRio.AppFW.ViewManagement;
using Valdano.DradaRio.BoostDesign.Tools;

namespace Valdano.DradaRio.BoostDesign.Commands.ThicknenUp
{
    /// <summary>
    /// Base class for ThickenUpTool options / selection / action commands. This is a simple structure preventing commands
    /// from multiple tools colliding in ID and stuff. Don´t use for anything else, as commands can also exist in
    /// NullTool-stacked tools which makes everything more complicated.
    /// </summary>
    internal class TcThickenUpToolCommand : CommandCapsule
    {
        /// <summary>
        /// The name must be unique per instance, which is why subclasses append a GUID.
        /// </summary>
        protected TcThickenUpToolCommand(string name)
            : base(name)
        {
        }

        private TcThickenUpToolViewModel mViewModel;

        public TcThickenUpToolViewModel ViewModel
        {
            get
            {
                return mViewModel;
            }
            set
            {
                // Each assignment adds a PropertyChanged subscription. Assigning null throws on
                // the next line.
                mViewModel = value;
                mViewModel.PropertyChanged += OnPropertyChanged;
            }
        }

        /// <summary>
        /// No-op by default. Subclasses override it to react to view model changes.
        /// </summary>
        protected virtual void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        protected TcThickenUpTool ThickenUpTool
        {
            get
            {
                // Null when there is no active window or when another tool is active, so callers
                // must check.
                return Window.ActiveWindow?.ActiveTool as TcThickenUpTool;
            }
        }
    }
}
