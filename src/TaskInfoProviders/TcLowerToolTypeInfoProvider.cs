using Valdano.DradaRio.CoreComponents.Interface.UserTaskFramework;
using System;
using System.Collections.Generic;
using Valdano.DradaRio.TaskFramework;
using Valdano.DradaRio.CoreComponents.Interface.TaskFramework;
using Valdano.DradaRio.CoreComponents.Constants;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;
using Valdano.DradaRio.ValdanoTechInfraInterface;
using Valdano.DradaRio.BoostDesign.Tasks;
using Valdano.DradaRio.SystemFW.Helper;

namespace Valdano.DradaRio.BoostDesign.TaskInfoProviders
{
    /// <summary>
    /// Provoider for lower tool type
    /// </summary>
    public class TcLowerToolTypeInfoProvider : TcToolTypeProvider
    {
        /// <summary>
        /// Makes sure ObserveDataSourceChange runs only once per instance, not each time the list
        /// is queried.
        /// </summary>
        private bool mSubscribedToDatasourceChange;
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="taskTypeId">the related task id</param>
        /// <param name="userInputType">the user input type for this provider</param>
        public TcLowerToolTypeInfoProvider(TcTaskTypeIdentification taskTypeId, TeTaskUserInputType userInputType)
        {
            TaskTypeId = taskTypeId;
            UserInputType = userInputType;
        }

        /// <summary>
        /// The method to retrieve possible solutions for the user selection
        /// </summary>
        /// <param name="problemContext">TcTaskParam object</param>
        /// <returns>List of solutions fulfilling the selection</returns>
        public override IEnumerable<string> GetSolutionDataSource(TcTaskParam problemContext)
        {
            var solutions = new List<string>();
            try
            {
                // When reading the list fails with InvalidOperationException, the error is
                // reported and the user gets an empty choice list.
                solutions.AddRange(GetSolutionDataSource(problemContext, null, TeToolType.Lower));
            }
            catch (InvalidOperationException ex)
            {
                TcMessageUtility.ReportStatus(ex);
            }
            if (!mSubscribedToDatasourceChange)
            {
                ObserveDataSourceChange();
                mSubscribedToDatasourceChange = true;
            }
            return solutions;
        }

        /// <summary>
        /// Retrieves the selected userinput
        /// </summary>
        /// <param name="problemContext">TcTaskParam object</param>
        /// <returns>user selection</returns>
        public override string GetSelectedUserInput(TcTaskParam problemContext)
        {
            var cadBendFeature = GetCadBendFeature(problemContext);
            if (cadBendFeature == null)
            {
                return null;
            }
            return cadBendFeature.LowerToolType;            
        }

        /// <summary>
        /// Updates the problemTaskParam with the user inout value selected
        /// </summary>
        /// <param name="problemTaskParam">TcTaskParam object to update</param>
        /// <param name="selectedValue">the user selected input</param>
        /// <returns>TcTaskParam</returns>
        public override TcTaskParam PrepareSolutionParam(TcTaskParam problemTaskParam, string selectedValue)
        {
            var toolTypeTaskParam = (TcCADToolTypesTaskParam)problemTaskParam;
            toolTypeTaskParam.LowerToolType = selectedValue;
            // Choosing a lower tool also sets its category, so the two values stay matched in the
            // parameter.
            toolTypeTaskParam.LowerToolCategory = GetToolCategory(selectedValue);
            return toolTypeTaskParam;
        }

        
    }
}
