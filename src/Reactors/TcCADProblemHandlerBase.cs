using Valdano.DradaRio.CoreComponents.Interface.DataScope;
using Valdano.DradaRio.CoreComponents.Interface.TaskFramework;
using Valdano.DradaRio.CoreComponents.ReactorFramework.Reactors;
using Valdano.DradaRio.CoreComponents.TaskFramework;
using Valdano.DradaRio.TaskFramework;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;

namespace Valdano.DradaRio.BoostDesign.Reactors
{
    /// <summary>
    ///		Base class for problem handlers of CAD problems.
    /// </summary>
    public class TcCADProblemHandlerBase
    {
        #region Construction

        /// <summary>
        /// Creates a new instance of <see cref="TcCADProblemHandlerBase"/>.
        /// </summary>
        /// <param name="cadPart">CAD part instance.</param>
        /// <param name="dataScope">Data scope instance.</param>
        /// <param name="pdmAccessor">PDM Accessor instance.</param>
        public TcCADProblemHandlerBase(TcCADPart cadPart, TiDataScope dataScope, TcPDMAccessor pdmAccessor)
        {
            // The handler captures these three references once; the private setters keep them
            // fixed for its whole life.
            this.CADPart = cadPart;
            this.DataScope = dataScope;
            this.PDMAccessor = pdmAccessor;
        }


        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the CAD part.
        /// </summary>
        public TcCADPart CADPart { get; private set; }

        /// <summary>
        /// Gets the PDM accessor.
        /// </summary>
        public TcPDMAccessor PDMAccessor { get; private set; }

        /// <summary>
        /// Gets the data scope.
        /// </summary>
        public TiDataScope DataScope { get; private set; }
        #endregion

        #region Public Methods

        /// <summary>
        /// Updates a problem.
        /// </summary>
        /// <param name="problemType">The type of the problem to update.</param>
        /// <param name="cadParam">CAD part instance.</param>
        /// <param name="problemStatus">Determines if the problem should be created or removed.</param>
        public virtual void UpdateProblem(TcTaskTypeIdentification problemType, TcTaskParam cadParam, TeProblemStatus problemStatus)
        {
            // A null problem type is silently ignored, so nothing is added or removed.
            if (problemType != null)
            {
                // Built fresh each time, so AddProblemFor and RemoveProblemFor must identify the
                // problem by its type and parameter rather than by instance.
                TcProblem problem = new TcProblem(problemType, cadParam);
                // Any status other than Created removes the problem, not only an explicit removal
                // status.
                if (problemStatus == TeProblemStatus.Created)
                {
                    PDMAccessor.AddProblemFor(CADPart, problem);
                }
                else
                {
                    PDMAccessor.RemoveProblemFor(CADPart, problem);
                }
            }
        }

        #endregion
    }
}
