using System;
using System.Collections.Generic;
using Valdano.DradaRio.AppFW.DocumentManagement;
using Valdano.DradaRio.CADInfrastructure;
using Valdano.DradaRio.CoreComponents.Constants;
using Valdano.DradaRio.CoreComponents.Interface.TaskFramework;
using Valdano.DradaRio.CoreComponents.Interface.UserTaskFramework;
using Valdano.DradaRio.Interface.AppFW.AppFWInterface;
using Valdano.DradaRio.TaskFramework;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;
using Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders;
using Valdano.DradaRio.SystemFW;

namespace Valdano.DradaRio.BoostDesign.TaskInfoProviders
{
    /// <summary>
    /// Info Provider for material
    /// </summary>
    public class TcMaterialInfoProvider : TiUserTaskInfoProvider, ICloneable
    {
        /// <summary>
        /// Occurs when the datasource changes.
        /// </summary>
        public event System.EventHandler<System.EventArgs> DataSourceChanged;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="taskTypeId">the related task id</param>
        /// <param name="userInputType">the user input type for this provider</param>
        public TcMaterialInfoProvider(TcTaskTypeIdentification taskTypeId, TeTaskUserInputType userInputType)
        {
            this.TaskTypeId = taskTypeId;
            this.UserInputType = userInputType;
        }

        /// <summary>
        /// Gets the related task id
        /// </summary>
        public TcTaskTypeIdentification TaskTypeId { get; private set; }

        /// <summary>
        /// Gets the user input type for this provider
        /// </summary>
        public TeTaskUserInputType UserInputType { get; private set; }

        /// <summary>
        /// The method to retrieve possible solutions for the user selection
        /// </summary>
        /// <param name="problemContext">TcTaskParam object</param>
        /// <returns>List of solutions fulfilling the selection</returns>
        public IEnumerable<string> GetSolutionDataSource(TcTaskParam problemContext)
        {
            // A new provider is created from the factory on each call, so the list always reflects
            // what the factory returns now.
            var materialProvider = new TcMaterialProviderFactory().GetMaterialProvider();
            return materialProvider.GetMaterialExternalNames();
        }

        /// <summary>
        /// Retrieves the selected userinput
        /// </summary>
        /// <param name="problemContext">TcTaskParam object</param>
        /// <returns>user selection</returns>
        public string GetSelectedUserInput(TcTaskParam problemContext)
        {
            var activeDocument = TcComponentRegistry.Instance.GetRegisteredComponent<TiDocumentManager>().ActiveDocument;
            if (activeDocument == null)
            {
                return null;
            }
            // The context must be a part parameter; any other type makes the as-cast yield null
            // and this line throw.
            var part = (problemContext as TcCADTiSerializableParam<TcCADPart>).PDMTiSerializableValue;
            // Returns "Default" when the part has no material object or its material name is
            // empty.
            string result = "Default";
            if ( part.Material != null && ! string.IsNullOrEmpty(part.MaterialName))
                result = part.MaterialName;
            return result;
            
        }

        /// <summary>
        /// Updates the problemTaskParam with the user inout value selected
        /// </summary>
        /// <param name="problemTaskParam">TcTaskParam object to update</param>
        /// <param name="selectedValue">the user selected input</param>
        /// <returns>TcTaskParam</returns>
        public TcTaskParam PrepareSolutionParam(TcTaskParam problemTaskParam, string selectedValue)
        {
            (problemTaskParam as TcCADTiSerializableParam<TcCADPart>).IsPropertyBasedTaskParam = true;
            // Store selected material string directly from Property UI to param.
            (problemTaskParam as TcCADTiSerializableParam<TcCADPart>).PDMPropertyStringValue = selectedValue;
            return (problemTaskParam as TcCADTiSerializableParam<TcCADPart>);
        }

        /// <summary>
        /// This method creates a copy of this instance
        /// </summary>
        /// <returns>clone object</returns>
        public object Clone()
        {
            // This is a shallow copy, so the clone shares the task identification and any event
            // subscribers.
            return this.MemberwiseClone();
        }
    }
}
