using System.Collections.Generic;
using System.Linq;
using Valdano.DradaRio.AppFW.BaseFramework.ApplicationSettings;
using Valdano.DradaRio.AppFW.MVVM.ViewModel;
using Valdano.DradaRio.BoostDesign.Tasks;
using Valdano.DradaRio.Common.Infrastructure.Logging;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.MaterialLibrary;
using Valdano.DradaRio.ProcessDataModel;
using Valdano.DradaRio.Interface.AppFW.AppFWInterface;
using Valdano.DradaRio.TaskFramework;
using Valdano.DradaRio.CADInfrastructure;
using Valdano.DradaRio.CoreComponents.Interface.DataScope;
using Valdano.DradaRio.CoreComponents.Interface.ProblemManagementBC;
using Valdano.DradaRio.CoreComponents.Interface.TaskFramework;
using Valdano.DradaRio.CoreComponents.ReactorFramework.Reactors;
using Valdano.DradaRio.CoreComponents.TaskFramework;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.SystemFW.Helper;
using Valdano.DradaRio.SystemFW.Interface;
using Valdano.DradaRio.ValdanoTechInfraInterface;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;

namespace Valdano.DradaRio.BoostDesign.Reactors
{
    /// <summary>
    ///		Handles problems that regard generating alternatives.
    /// </summary>
    public class TcAlternativesProblemHandler : TcCADProblemHandlerBase
    {
        #region Private Member Fields

        private TiDataScope mDataScope;

        #endregion

        #region Construction

        /// <summary>
        /// Creates a new instance of <see cref="TcAlternativesProblemHandler"/>.
        /// </summary>
        /// <param name="cadPart">CAD part instance.</param>
        /// <param name="dataScope">Data scope instance.</param>
        /// <param name="pdmAccessor">PDM Accessor instance.</param>
        public TcAlternativesProblemHandler(TcCADPart cadPart, TiDataScope dataScope, TcPDMAccessor pdmAccessor)
            : base(cadPart, dataScope, pdmAccessor)
        {
            mDataScope = dataScope;
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Rebuilds the same alternatives problem that UpdateAlternativeProblems adds, so removal
        /// relies on the accessor matching it by type identifier and CAD part rather than by
        /// instance.
        /// </summary>
        public void RemoveGenerateAlternativesProblem()
        {
            TcCADTiSerializableParam<TcCADPart> cadSerializableParam = GetCADTiSerializableParam();
            TcProblem warningProblem = GetAlternativesProblem(cadSerializableParam);
            PDMAccessor.RemoveProblemFor(CADPart, warningProblem);
        }
        /// <summary>
        /// Queues a task for the session of the data scope's root part; the task is passed no
        /// parameters, so it works on that session's current design.
        /// </summary>
        public void RemoveAllProblemsDFM(TiTaskToken token)
        {
            TiDataSessionManager sessionManager = TcComponentRegistry.Instance.GetRegisteredComponent<TiDataSessionManager>();

            // Without a data scope there is no root part URI to find a session, so nothing is
            // queued and no error is raised.
            if (mDataScope != null)
                sessionManager.GetDataSession(mDataScope.RootPartUri).TaskFactory.CreateAndQueueTask(new TcTaskTypeIdentification("DFM_Clear_All_Problems_Task"), (TcTaskParam)null, token);
        }
        #endregion

        #region Internal Methods

        /// <summary>
        /// Updates Problems.
        /// </summary>
        /// <param name="isAlternativePresent">Boolean variable indicating whether alternatives are present.</param>
        internal void UpdateAlternativeProblems(bool isAlternativePresent)
        {
			TcCADTiSerializableParam<TcCADPart> cadSerializableParam = GetCADTiSerializableParam();

            // In a pure CAD environment the problem list is left exactly as it is; nothing is
            // added or removed.
            if (TcSettingsUtility.IsPureCadEnvironment)
                return;

            // Evaluated before the material check because both the success branch and the angle
            // warning below depend on it.
            bool bendAngle = CheckBendFeatureGeometry();

            // Success path: a bendable material and every bend-step angle valid. The alternatives
            // problem then mirrors isAlternativePresent, being added when it is true and removed
            // when it is false.
            if (IsBendMaterial() && bendAngle)
            {
                // Always true here, because CheckBendFeatureGeometry already returns false when
                // there are no bend-step features; the branch therefore always returns.
                if (CADPart.Bends.Where(b => b.WorkStep == TeWorkStep.Bend).Any())
                {
                    //Remove problem
                    PDMAccessor.RemoveProblemFor(CADPart, GetNonBendMaterialProblem(cadSerializableParam));
                    PDMAccessor.RemoveProblemFor(CADPart, new TcProblem(TcCadProblemIdentifiers.BendAngleExceedsPiProblem, cadSerializableParam));

                    if (isAlternativePresent)
                    {
                        PDMAccessor.AddProblemFor(CADPart, GetAlternativesProblem(cadSerializableParam));
                        return;
                    }
                    else
                    {
                        PDMAccessor.RemoveProblemFor(CADPart, GetAlternativesProblem(cadSerializableParam));
                        return;
                    }
                }
            }

            // Reached when the material cannot be bent or some bend is invalid. The material
            // warning takes precedence, so an unbendable part with a bad angle reports only the
            // material problem.
            if (!IsBendMaterial())
            {
                TcProblem nonBendMaterialWarning = GetNonBendMaterialProblem(cadSerializableParam);
                ReportWarning(nonBendMaterialWarning, cadSerializableParam);
            }
            else if (!bendAngle)
            {
                // Also raised when the part has no bend-step features at all, because
                // CheckBendFeatureGeometry treats an empty list as invalid.
                TcProblem angleGreaterThanPi = new TcProblem(TcCadProblemIdentifiers.BendAngleExceedsPiProblem, cadSerializableParam);
                PDMAccessor.RemoveProblemFor(CADPart, GetNonBendMaterialProblem(cadSerializableParam));
                ReportWarning(angleGreaterThanPi, cadSerializableParam);
            }
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Checks if the material of the part is a bend material.
        /// </summary>
        /// <returns>Boolean variable indicating whether the material is a bend material.</returns>
        private bool IsBendMaterial()
        {
            // Stays false when the material service lookup throws, so a service failure is
            // reported as a non-bend material.
            bool isEnergyCalculationPossible = false;
            try
            {
                TiMaterialUtilityFacade mMaterialUtilityFacade = TcUnityHelper.ResolveInterface<TiMaterialUtilityFacade>("DataProviders", TeConfiguration.ReadWrite);
                // A material is bendable when the library returns at least one bend raw material
                // for its name.
                isEnergyCalculationPossible = mMaterialUtilityFacade.GetBendRawMaterials(CADPart.MaterialName).Any();
            }
            catch (TcServiceFacadeUtilityException ex)
            {
                TcMessageUtility.LogMessageInEnglish(23310009, TeLoggingLevel.Error, ex);
                TcMessageUtility.ReportStatus(23311144, TeMessageType.Error, CADPart.MaterialName, ex.Message);
            }
            return isEnergyCalculationPossible;
        }

        /// <summary>
        /// Checks if the bend angle is greater than pi.
        /// </summary>
        /// <returns>Boolean indicating if greather than pi or not.</returns>
        private bool CheckBendFeatureGeometry()
        {
            // False if there are no bend-step features, if any feature fails the angle check, or
            // if the check throws an invalid-operation or cancellation exception.
            bool isValid = true;
            try
            {
                var bendFeatures = CADPart.Bends.Where(b => b.WorkStep == TeWorkStep.Bend).ToList();

                if (!bendFeatures.Any())
                {
                    isValid = false;
                }
                else
                {
                    foreach (TcCADBendFeature bendFeature in bendFeatures)
                    {
                        isValid = bendFeature.SheetMetalBend.CheckForBendAngle();
                        if (!isValid)
                        {
                            // Stop at the first failing bend so that isValid is not overwritten by
                            // a later valid one.
                            break;
                        }
                    }
                }
            }
            catch (System.InvalidOperationException ex)
#pragma warning restore CC0004 // Catch block cannot be empty
			{
                isValid = false;
                TcLogger.LogMessage(ex);
            }
            catch (System.OperationCanceledException ex)
#pragma warning restore CC0004 // Catch block cannot be empty
			{
                isValid = false;
                TcLogger.LogMessage(ex);
            }

            return isValid;
        }

        /// <summary>
        /// Adds the warning and removes the generate alternatives problem.
        /// </summary>
        /// <param name="warning">Warning to be added.</param>
        /// <param name="cadSerializableParam">Serializable CAD part object.</param>
        private void ReportWarning(TiProblem warning, TcCADTiSerializableParam<TcCADPart> cadSerializableParam)
        {
            // Any warning invalidates the alternatives request, so it is always cleared before the
            // warning is added.
            PDMAccessor.RemoveProblemFor(CADPart, GetAlternativesProblem(cadSerializableParam));
            PDMAccessor.AddProblemFor(CADPart, warning);
        }

        /// <summary>
        /// Method to get the serializable CAD part object.
        /// </summary>
        /// <returns>Serializable CAD part object.</returns>
        private TcCADTiSerializableParam<TcCADPart> GetCADTiSerializableParam()
        {
            // Wraps the CAD part in an empty PDM object list with index -1; every problem raised
            // by this handler uses a new wrapper of this form.
            return new TcCADTiSerializableParam<TcCADPart>(new List<TcPDMObject>(), -1) { PDMTiSerializableValue = this.CADPart };
        }

        /// <summary>
        /// Gets the generate warning for missing alternatives with techonolgy context.
        /// </summary>
        /// <param name="cadTiSerializableParam">Serializable CAD part parameter.</param>
        /// <returns>The generate alternatives problem object.</returns>
        private TcProblem GetAlternativesProblem(TcCADTiSerializableParam<TcCADPart> cadTiSerializableParam)
        {
            return new TcProblem(TcCadProblemIdentifiers.GenerateAlternativesProblem, cadTiSerializableParam);
        }

        /// <summary>
        ///	Gets the non-bend material problem to be displayed in the problems list.
        /// </summary>
        /// <param name="cadTiSerializableParam">Serializable CAD part parameter.</param>
        /// <returns>Non-bend material problem to be displayed in the problems list.</returns>
        private TcProblem GetNonBendMaterialProblem(TcCADTiSerializableParam<TcCADPart> cadTiSerializableParam)
        {
            return new TcProblem(TcCadProblemIdentifiers.MaterialNonValidForBendProcessingProblem, cadTiSerializableParam);
        }
        #endregion
    }
}
