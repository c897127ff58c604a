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
    /// Provider for lower tool category
    /// </summary>
    public class TcLowerToolCategoryInfoProvider : TcToolTypeProvider
    {
        /// <summary>
        /// Makes sure the change subscription below happens only once per provider instance, even
        /// though the list is rebuilt on every call.
        /// </summary>
        private bool mSubscribedToDatasourceChange;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="taskTypeId">the related task id</param>
        /// <param name="userInputType">the user input type for this provider</param>
        public TcLowerToolCategoryInfoProvider(TcTaskTypeIdentification taskTypeId, TeTaskUserInputType userInputType)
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
                // No filter value is passed. A failure to read the tool list leaves an empty list
                // and reports the error instead of throwing.
                solutions.AddRange(GetSolutionDataSource(problemContext, null, TeToolType.LowerCategory));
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
            // When no bend feature can be found for the context, no selection is shown.
            if (cadBendFeature == null)
            {
                return null;
            }
            return cadBendFeature.LowerToolCategory;            
        }

        /// <summary>
        /// Updates the problemTaskParam with the user inout value selected
        /// </summary>
        /// <param name="problemTaskParam">TcTaskParam object to update</param>
        /// <param name="selectedValue">the user selected input</param>
        /// <returns>TcTaskParam</returns>
        public override TcTaskParam PrepareSolutionParam(TcTaskParam problemTaskParam, string selectedValue)
        {
            // The cast throws if the context is not a tool-types parameter; the category is
            // written as selected, with no check.
            var toolTypeTaskParam = (TcCADToolTypesTaskParam)problemTaskParam;
            toolTypeTaskParam.LowerToolCategory = selectedValue;            
            return toolTypeTaskParam;
        }
    }
}
