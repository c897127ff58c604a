namespace Valdano.DradaRio.BoostDesign.Reactors
{
    using System.Collections.Generic;

    using Valdano.DradaRio.CoreComponents.Interface.DataScope;
    using Valdano.DradaRio.CoreComponents.ReactorFramework.Reactors;
    using Valdano.DradaRio.ValdanoTechInfraInterface;
    using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;

    /// <summary>
    /// Class TcProblemHandlerFactory which contains all the problem handler that are available to use in greens part
    /// </summary>
    public class TcProblemHandlerFactory
    {
        #region Fields


        /// <summary>
        /// dictionay with all possible problem handler
        /// </summary>
        private readonly Dictionary<TeCADErrorType, TiProblemStrategy> mProblemHandlerStrategies = new Dictionary<TeCADErrorType, TiProblemStrategy>();

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TcProblemHandlerFactory"/> class.
        /// </summary>
        /// <param name="cadPart">cadpart that containts the exe part</param>
        /// <param name="dataScope">ds to use</param>
        /// <param name="pdmAccessor">the pdm up up to date</param>
        public TcProblemHandlerFactory(TcCADPart cadPart, TiDataScope dataScope, TcPDMAccessor pdmAccessor)
        {
            // Add throws on a duplicate key, so each error type may be registered only once. All
            // handlers are built here up front and share the same part, data scope and PDM
            // accessor.
            this.mProblemHandlerStrategies.Add(TeCADErrorType.PARTERROR, new TcPartProblemHandler(cadPart, dataScope, pdmAccessor));
            this.mProblemHandlerStrategies.Add(TeCADErrorType.RAWMATERIALERROR, new TcRawMaterialProblemHandler(cadPart, dataScope, pdmAccessor));
            this.mProblemHandlerStrategies.Add(TeCADErrorType.GEOMETRYERROR, new TcGeometryProblemHandler(cadPart, dataScope, pdmAccessor));
            // Manufacturability warnings go to a geometry handler, but a separate instance from
            // the one for GEOMETRYERROR, so the two share no handler state.
            this.mProblemHandlerStrategies.Add(TeCADErrorType.PARTMANUFACTURABILITYWARNING, new TcGeometryProblemHandler(cadPart, dataScope, pdmAccessor));
            // Any error type without an entry here gets no handler from GetProblemHandler.
            this.mProblemHandlerStrategies.Add(TeCADErrorType.UNFOLDPROBLEM, new TcUnfoldProblemHandler(cadPart, dataScope, pdmAccessor));
        }
        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// determines the problem handler for a problem
        /// </summary>
        /// <param name="problemType">the problem type to determine the available problem handler</param>
        /// <returns>the found problem handler null otherwise</returns>
        public TiProblemStrategy GetProblemHandler(TeCADErrorType problemType)
        {
            TiProblemStrategy problemHandler;
            // TryGetValue sets problemHandler to null for any type not added above, so callers
            // must check for null instead of catching an exception.
            this.mProblemHandlerStrategies.TryGetValue(problemType, out problemHandler);
            return problemHandler;
        }
        #endregion
    }
}
