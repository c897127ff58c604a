using SpaceClaim.Api.V16.Extensibility;

namespace Valdano.DradaRio.BoostDesign.Commands._2DTemplate
{
    /// <summary>
    /// class for Tc2DTemplateToolLabelCommand
    /// </summary>
    public class Tc2DTemplateToolLabelCommand : CommandCapsule
    {
        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Tc2DTemplateToolLabelCommand"/> class. 
        /// </summary>
        /// <param name="commandName">Command name</param>
        public Tc2DTemplateToolLabelCommand(string commandName) 
            : base(commandName)
        {
            
        }
        #endregion
    }
}
