using System;
using System.Collections.Generic;
using Valdano.DradaRio.TaskFramework;
using Valdano.DradaRio.BoostDesign.Reactors;
using Valdano.DradaRio.CoreComponents.Interface.TaskFramework;
using Valdano.DradaRio.SpaceClaimInfra.DFMInfrastructure;

namespace Valdano.DradaRio.BoostDesign.DfMRules
{
    /// <summary>
    /// Clear all feature wraning messages for part if any
    /// Onli in this class class we have solutionId but problemId is not required.
    /// </summary>
    internal class TcClearAllDfMProblemTask : TcDfMTaskModel
    {
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="dfmReactorData">dfm reactor data.</param>
        public TcClearAllDfMProblemTask(TsDfMReactorData dfmReactorData)
            : base(dfmReactorData)
        { }

        #endregion

        #region Public Methods

        /// <summary>
        /// Problem Id.
        /// </summary>
        public override IEnumerable<TcTaskTypeIdentification> ProblemIds
        {
            // This task only clears problems, so it reports no problem ids of its own.
            get { return new List<TcTaskTypeIdentification>(); }
        }

        /// <summary>
        /// Solutions Id.
        /// </summary>
        public override TcTaskTypeIdentification SolutionId
        {
            get { return new TcTaskTypeIdentification("DFM_Clear_All_Problems_Task"); }
        }

        /// <summary>
        /// Execute the task.
        /// </summary>
        /// <param name="task">
        /// Task 
        /// </param>
        public override void Execute(TiTask task)
        {
            InitializeDfMNode();

            // Clears every problem on the node, not only those of one rule.
            ClearAllProblemsOnDfMNode();

            // The node is released instead of committed, because this task adds no problems.
            ReleaseDfMNode();
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Gets the message
        /// </summary>
        /// <param name="message">The message to use</param>
        /// <returns>The failure message</returns>
        internal override string GetFailureMessage(string message)
        {
            // This task never builds a failure message, so any call is rejected.
            throw new NotSupportedException();
        }
       
        #endregion
    }
}
