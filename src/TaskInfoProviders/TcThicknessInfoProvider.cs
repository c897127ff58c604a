using System;
using System.Collections.Generic;
using System.Linq;
using Valdano.DradaRio.AppFW.BaseFramework.ApplicationSettings;
using Valdano.DradaRio.AppFW.BaseFramework.Units;
using Valdano.DradaRio.AppFW.DocumentManagement;
using Valdano.DradaRio.AppFW.MVVM.ViewModel;
using Valdano.DradaRio.BoostDesign.Utilities;
using Valdano.DradaRio.CADInfrastructure;
using Valdano.DradaRio.CoreComponents.Constants;
using Valdano.DradaRio.CoreComponents.Interface.TaskFramework;
using Valdano.DradaRio.CoreComponents.Interface.UserTaskFramework;
using Valdano.DradaRio.DesignInfrastructure;
using Valdano.DradaRio.Interface.AppFW.AppFWInterface;
using Valdano.DradaRio.TaskFramework;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;
using Valdano.DradaRio.SystemFW;

namespace Valdano.DradaRio.BoostDesign.TaskInfoProviders
{
    /// <summary>
    /// Info Provider for thickness
    /// </summary>
    public class TcThicknessInfoProvider : TiUserTaskInfoProvider, ICloneable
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
        public TcThicknessInfoProvider(TcTaskTypeIdentification taskTypeId, TeTaskUserInputType userInputType)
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
        /// This method creates a copy of this instance
        /// </summary>
        /// <returns>clone object</returns>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        /// <summary>
        /// The method to retrieve possible solutions for the user selection
        /// </summary>
        /// <param name="problemContext">TcTaskParam object</param>
        /// <returns>List of solutions fulfilling the selection</returns>
        public IEnumerable<string> GetSolutionDataSource(TcTaskParam problemContext)
        {
            // The material name comes from a thickness assignment parameter first, then from a CAD
            // parameter; any other type leaves it empty.
            var materialName = string.Empty;
            var taskParam = problemContext as TcThicknessAssignmentTaskParam;
            if (taskParam != null)
            {
                materialName = taskParam.MaterialName;
            }
            else
            {
                var cadTaskParam = problemContext as TcCADParam;
                if (cadTaskParam != null)
                {
                    materialName = cadTaskParam.MaterialName;
                }
            }
            var appSettings = TcComponentRegistry.Instance.GetRegisteredComponent<TiApplicationSettingsManager>();
            var filterThicknessesUsingCurrentUnitSystem = false;
            // If the setting is missing, TryGetValue leaves the flag false, so the part's own
            // thickness is not added.
            appSettings.TryGetValue("SheetMetal.Design.FilterThicknessUsingCurrentUnitSystem",
                                    out filterThicknessesUsingCurrentUnitSystem);

            var part = GetCadPart();
            // Without a sheet metal part, a length of 0 stands in and may be added to the list.
            var partThickness = part != null ? part.GetThickness() : new TcLength(0);
            var thicknessList = new List<TcLength>();
            thicknessList.AddRange(TcThicknessUtility.GetThicknessForMaterialFromDb(materialName , filterThicknessesUsingCurrentUnitSystem));
            
            // Add the current CAD file thickness to the list if not exists
            if (filterThicknessesUsingCurrentUnitSystem && !thicknessList.Contains(partThickness))
                thicknessList.Add(partThickness);
           
            // With no material name the list is always empty, even after the lookup and the part
            // thickness were gathered.
            return !string.IsNullOrEmpty(materialName) ? thicknessList.Select(t => t.ConvertToUserUnit()) : new List<string>();
        }

        /// <summary>
        /// Retrieves the selected userinput
        /// </summary>
        /// <param name="problemContext">TcTaskParam object</param>
        /// <returns>user selection</returns>
        public string GetSelectedUserInput(TcTaskParam problemContext)
        {
            // No thickness is ever preselected.
            return string.Empty;
        }

        /// <summary>
        /// Updates the problemTaskParam with the user inout value selected
        /// </summary>
        /// <param name="problemTaskParam">TcTaskParam object to update</param>
        /// <param name="selectedValue">the user selected input</param>
        /// <returns>TcTaskParam</returns>
        public TcTaskParam PrepareSolutionParam(TcTaskParam problemTaskParam, string selectedValue)
        {
            TcLength length;
            // If parsing fails, the return value is ignored and the out value from TryParseLength
            // is used as the thickness.
            TcLength.TryParseLength(selectedValue, out length);

            var taskParam = problemTaskParam as TcThicknessAssignmentTaskParam;
            if (taskParam == null)
            {
                // A CAD parameter is turned into a new thickness assignment parameter that carries
                // its objects, feature index and material; any other type leaves taskParam null,
                // and the assignment below throws.
                var caDTaskParam = problemTaskParam as TcCADParam;
                if (caDTaskParam != null)
                {
                    taskParam = new TcThicknessAssignmentTaskParam(caDTaskParam.AssociatedObjects, caDTaskParam.FeatureIndex, caDTaskParam.MaterialName, new TcLength(0),false);
                }
            }
            taskParam.Thickness = length;
            return taskParam;  
        }


        private static TcCADPart GetCadPart()
        {
            var dataSessionManager = TcComponentRegistry.Instance.GetRegisteredComponent<TiDataSessionManager>();
            var documentManager = TcComponentRegistry.Instance.GetRegisteredComponent<TiDocumentManager>();
            // Throws when there is no active document, because ActiveDocument is dereferenced
            // before any check.
            var session = dataSessionManager.GetDataSession(documentManager.ActiveDocument.Uri, TeTechnologyContext.Sheetmetal);
            TcCADPart part = null;
            if (session != null)
            {
                part = session.DataScope.GetPDMObject<TcCADPart>();
            }
            return part;
        }
    }
}
