using System;
using System.Collections.Generic;
using Valdano.DradaRio.BoostDesign.Tasks;
using Valdano.DradaRio.CoreComponents.Constants;
using Valdano.DradaRio.CoreComponents.Interface.TaskFramework;
using Valdano.DradaRio.SystemFW.Helper;
using Valdano.DradaRio.TaskFramework;
using Valdano.DradaRio.ValdanoTechInfraInterface;

namespace Valdano.DradaRio.BoostDesign.TaskInfoProviders
{
    /// <summary>
    /// Contains methods to initialize upper tool categories
    /// </summary>
    public class TcUpperToolCategoryInfoProvider : TcToolTypeProvider
    {
        /// <summary>
        /// This flag keeps the property page subscription to one per instance. Shallow clones copy
        /// its value, so a clone made after the first call never subscribes again.
        /// </summary>
        private bool mSubscribedToDatasourceChange;

        /// <summary>
        /// Initializes a new instance of the <see cref="TcUpperToolCategoryInfoProvider"/> class.
        /// </summary>
        /// <param name="taskTypeId">The task type id.</param>
        /// <param name="userInputType">Type of the user input.</param>
        public TcUpperToolCategoryInfoProvider(TcTaskTypeIdentification taskTypeId, TeTaskUserInputType userInputType)
        {
            TaskTypeId = taskTypeId;
            UserInputType = userInputType;
        }

        #region Methods

        /// <summary>
        /// Returns the list of upper tool categories after filtering.
        /// </summary>
        /// <remarks>Problemcontext.</remarks>
        /// <param name="problemContext">The problem context.</param>
        public override IEnumerable<string> GetSolutionDataSource(TcTaskParam problemContext)
        {
            var availableToolTypes = new List<string>();
            try
            {
                // Null means the bend lacks the data needed to filter, and the result is then an
                // empty list.
                var dataSource = GetSolutionDataSource(problemContext, null, TeToolType.UPPERCATEGORY);
                if (dataSource != null)
                {
                    availableToolTypes.AddRange(dataSource);
                }
            }
            catch (InvalidOperationException invalidOperation)
            {
                TcMessageUtility.ReportStatus(invalidOperation);
            }

            // The subscription runs even when the query failed, so a later bend method change can
            // still refresh the list.
            if (!mSubscribedToDatasourceChange)
            {
                ObserveDataSourceChange();
                mSubscribedToDatasourceChange = true;
            }

            return availableToolTypes;
        }

        /// <summary>
        /// Returns the selected value.
        /// </summary>
        /// <remarks>Problem context.</remarks>
        /// <param name="problemContext">The problem context.</param>
        public override string GetSelectedUserInput(TcTaskParam problemContext)
        {
            var cadBendFeature = GetCadBendFeature(problemContext);
            return cadBendFeature?.UpperToolCategory;
        }

        /// <summary>
        /// Prepares the parameter based on the tasks parameters and a selected value.
        /// </summary>
        /// <remarks>Taskparameter, Selected Value.</remarks>
        /// <param name="problemTaskParam">The problem task parameter.</param>
        /// <param name="selectedValue">The selected value.</param>
        public override TcTaskParam PrepareSolutionParam(TcTaskParam problemTaskParam, string selectedValue)
        {
            var bendTask = (TcCADToolTypesTaskParam)problemTaskParam;
            // Only the category is set here; the upper tool type on the task stays as it was.
            bendTask.UpperToolCategory = selectedValue;
            return bendTask;
        }

        #endregion Methods
    }
}
