namespace Valdano.DradaRio.BoostDesign.Commands.FoilRemoval
{
    /// <summary>
    /// Defines a tool command implementation that serves as a label inside the ribbon options and is not interacting with the foil removal tool.
    /// </summary>
    public class TcFoilRemovalSetLabelCommand : TcFoilRemovalOptionsBaseCommand
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="TcFoilRemovalSetLabelCommand"/> class.
        /// </summary>
        /// <param name="commandName">
        /// The command name.
        /// </param>
        public TcFoilRemovalSetLabelCommand(string commandName)
            : base(commandName)
        {
        }

        #endregion
    }
}
