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
    /// Contains methods to initialize upper tools
    /// </summary>
    public class TcUpperToolTypeInfoProvider : TcToolTypeProvider
    {
        /// <summary>
        /// This keeps the data source subscription to one per instance. A flag copied by Clone
        /// stops a clone made later from subscribing again.
        /// </summary>
        private bool mSubscribedToDatasourceChange;

        /// <summary>
        /// Initializes a new instance of the <see cref="TcUpperToolTypeInfoProvider"/> class.
        /// </summary>
        /// <param name="taskTypeId">The task type id.</param>
        /// <param name="userInputType">Type of the user input.</param>
        public TcUpperToolTypeInfoProvider(TcTaskTypeIdentification taskTypeId, TeTaskUserInputType userInputType)
        {
            TaskTypeId = taskTypeId;
            UserInputType = userInputType;
        }

        #region Methods

        /// <summary>
        /// Returns the list of upper tools after filtering.
        /// </summary>
        /// <remarks>Problemcontext.</remarks>
        /// <param name="problemContext">The problem context.</param>
        public override IEnumerable<string> GetSolutionDataSource(TcTaskParam problemContext)
        {
            var availableToolTypes = new List<string>();
            try
            {
                // A null data source means the bend data is incomplete and gives an empty list,
                // not an error.
                var dataSource = GetSolutionDataSource(problemContext, null, TeToolType.UPPER);
                if (dataSource != null)
                {
                    availableToolTypes.AddRange(dataSource);
                }
            }
            catch (InvalidOperationException invalidOperation)
            {
                TcMessageUtility.ReportStatus(invalidOperation);
            }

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
            return cadBendFeature?.UpperToolType;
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
            bendTask.UpperToolType = selectedValue;
            // The category is derived from the chosen type so that both stay consistent. An
            // unknown type name gives an empty category.
            bendTask.UpperToolCategory = GetToolCategory(selectedValue);
            return bendTask;
        }

        #endregion Methods
    }
}
