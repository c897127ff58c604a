/*
 * Handles a task tagged "KFactor_Change" by applying one K-factor to the bend features listed in
 * the task's CAD parameter and to the features coupled with each of them. Execute reads the
 * parameter, prepares design node data, parses the new value, rewrites each differing bend group,
 * then flags the part, records a validation problem, runs solution tasks and commits the part.
 * CadPart and these helper steps come from the base class.
 */
using System;

using Valdano.DradaRio.BoostDesign.Resources;
using Valdano.DradaRio.CADInfrastructure;
using Valdano.DradaRio.CoreComponents.ReactorFramework.Reactors;
using Valdano.DradaRio.TaskFramework;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;
using Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders;
using Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders.DataModel;
using Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders.Extensions;
using Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders.Services;
using Valdano.DradaRio.TechnologyUtility;
using Valdano.DradaRio.ValdanoTechInfraInterface;
using Valdano.DradaRio.Common.InfrastructureInterface;
using Valdano.DradaRio.SystemFW.AspectMessageManagement;
using Valdano.DradaRio.SystemFW.AspectProbelmChecker;
using System.ComponentModel.Composition;

using Valdano.DradaRio.Common.InfrastructureInterface.Exceptions;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface;
using Valdano.DradaRio.Common.InfrastructureInterface.BendTable;

using TechnologyGroupWindowHandling;

using System.Linq;
using System.Collections.Generic;
using System.Globalization;

using Valdano.DradaRio.AppFW.BaseFramework.Units;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders.BendDeductionProvider;

namespace Valdano.DradaRio.BoostDesign.Reactors
{
    [TcTaskTypeIdentification("KFactor_Change")]
    internal sealed class TcSetKFactorTaskExecutor : TcCadTaskExecutorBase, TiDesignCadTask
    {
        [ImportingConstructor]
        public TcSetKFactorTaskExecutor(
            TcReactorCore reactorCore, TiCADModel model, TcPDMAccessor pdmAccessor)
            : base(reactorCore, model, pdmAccessor)
        {
        }

        public void Execute(TiTask task)
        {
            // The `as` cast yields null when AdditionalParam is not a TcCADParam, and the reads of
            // cadParam below would then throw.
            var cadParam = task.AdditionalParam as TcCADParam;

            InitializeDesignNodeData();

            // Parsing uses the current UI culture, so the decimal separator follows that culture;
            // a null string gives 0 and non-numeric text throws FormatException.
            var kFactor =
                 Convert.ToDouble(
                     cadParam.PDMPropertyStringValue,
                     CultureInfo.CurrentUICulture);

            // Only bend features are kept from the feature list; any other feature type is
            // ignored.
            var bendFeatures = cadParam.CADFeatureList.OfType<TcCADBendFeature>();
            UpdateKFactor(CadPart, bendFeatures, kFactor);

            // These flags are set only after every bend has been rewritten, and before solution
            // tasks and the commit run.
            CadPart.IsValid = false;
            CadPart.IsDirty = true;
            AddValidationProblem();

            HandleSolutionTasks();

            UpdateAndCommitCadPart(CadPart);
        }


        private void UpdateKFactor(
            TcCADPart cadPart,
            IEnumerable<TcCADBendFeature> bendFeatures,
            double kFactor)
        {
            // Thickness is read once and reused for every allowance computed below.
            double thickness = cadPart.GetThickness().Value;
            foreach (var bendFeature in bendFeatures)
            {
                // A bend whose K-factor already matches within the TcAccuracy length tolerance is
                // skipped, so its coupled features are not rewritten through it.
                if (!TcAccuracy.EqualLengths(bendFeature.KFactor, kFactor))
                {
                    // Every coupled feature gets the same K-factor, strategy name and recomputed
                    // allowance, so the group stays consistent.
                    var bendFeatureList = cadPart.GetAllCoupledFeatures(bendFeature);
                    foreach (var bendInfo in bendFeatureList)
                    {
                        bendInfo.KFactor = kFactor;
                        bendInfo.SetUnfoldStrategyType(TeUnfoldStrategyType.KFactor.ToString());
                        bendInfo.SetIsModifiedByUser();

                        // The allowance is computed from kFactor, part thickness and the radius
                        // and angle of bendInfo, and stored on bendInfo.
                        bendInfo.BendAllowance =
                            new TcLength(TcBendFactorCalculator.CalculateBendAllowanceFromKFactor(kFactor,
                                thickness,
                                bendInfo.BendRadius.Value,
                                bendInfo.BendAngle.Value));
                    }
                }
            }
        }
    }
}
