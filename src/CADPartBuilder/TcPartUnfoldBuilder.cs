/*
 * Produces unfold results for CAD parts, each a TcResult that pairs a TsResultInfo (error type
 * CADPart plus a part state) with an unfolded component that may be null. One Build overload runs
 * an unfold check inside a kernel command and returns one result per state the check yields; its
 * results carry a null component. The other overload finds or creates the unfold component of a
 * modeler part and returns a single result tagged NoStateInfo. GetCadPartState separately maps
 * unfold outcomes to part states.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valdano.DradaRio.AppFW.BaseFramework.ApplicationSettings;
using Valdano.DradaRio.AppFW.BaseFramework.Command;
using Valdano.DradaRio.BoostDesign.CADValidator;
using Valdano.DradaRio.Common.Infrastructure.Logging;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.ValdanoTechInfraInterface;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;

namespace Valdano.DradaRio.BoostDesign.CADPartBuilder
{
    public static class TcPartUnfoldBuilder
    {
        public static IEnumerable<TcResult<TsResultInfo, TcComponent>> Build(TsUnfoldInputInfo unfoldInputInfo)
        {
            // Starting with an empty list means a failed command or a disabled check yields an
            // empty sequence rather than an error.
            var unfoldState = new List<TeCADPartState>();
            TcComponent unfoldedComponent = null;
            try
            {
                var cadPart = unfoldInputInfo.CadPart;
                // The lambda replaces the captured list, so the results reflect whatever
                // CheckUnfold produced inside the "GetUnfold" command.
                TcKernel.Execute("GetUnfold", new TdCommandTask(() => { unfoldState = CheckUnfold(cadPart).ToList(); }));
            }
            catch (InvalidOperationException ex)
            {
                // Only InvalidOperationException is caught and logged at error level; any other
                // exception propagates to the caller.
                TcLogger.LogMessage(ex, TeLoggingLevel.Error);
            }
            return unfoldState.Select(teCadPartState => GetUnfoldResult(unfoldedComponent, teCadPartState)).ToList();
        }

        public static IEnumerable<TcResult<TsResultInfo, TcComponent>> Build(TcModelerPart modelerPart, TcCADValidator cadValidator)
        {
            // The component is null when modelerPart is null or the anchor-face unfold fails, yet
            // the state is NoStateInfo either way.
            var cadPartState = GetUnfoldResult(GetPartUnfoldComponent(modelerPart, cadValidator), TeCADPartState.NoStateInfo);
            return new List<TcResult<TsResultInfo, TcComponent>> { cadPartState };
        }

        /// <summary>
        /// Maps an unfold outcome to a part state. Success maps to NoStateInfo; NotValid is the
        /// fallback for any value not listed.
        /// </summary>
        public static TeCADPartState GetCadPartState(TeUnfoldState unfoldState)
        {
            // NotValid stays as the result for any unfold state the switch does not list.
            var teCadPartState = TeCADPartState.NotValid;
            switch (unfoldState)
            {
                case TeUnfoldState.IsAfterLoad:
                    teCadPartState = TeCADPartState.InvalidAfterLoad;
                    break;
                case TeUnfoldState.UniqueMaterialThicknessNotfound:
                    teCadPartState = TeCADPartState.UniqueMaterialThicknessNotSuppored;
                    break;
                case TeUnfoldState.AnchorFaceNotDefined:
                    teCadPartState = TeCADPartState.AnchorFaceNotDefined;
                    break;
                case TeUnfoldState.UnfoldNotRequired:
                    teCadPartState = TeCADPartState.UnfoldNotRequired;
                    break;
                case TeUnfoldState.WallsMissing:
                    teCadPartState = TeCADPartState.NoWallFound;
                    break;
                case TeUnfoldState.Success:
                    teCadPartState = TeCADPartState.NoStateInfo;
                    break;
                case TeUnfoldState.Error:
                    teCadPartState = TeCADPartState.NotUnfoldable;
                    break;
            }
            return teCadPartState;
        }

        private static TcResult<TsResultInfo, TcComponent> GetUnfoldResult(TcComponent unfoldedComponent, TeCADPartState unfoldState)
        {
            return new TcResult<TsResultInfo, TcComponent>(new TsResultInfo(TeCADErrorType.CADPart, unfoldState), unfoldedComponent);
        }

        private static TcComponent GetUnfoldComponent(TcCADValidator cadValidator, TcModelerPart modelerPart)
        {
            TcComponent unfoldComponent = null;
            // Only after SelectAnchorFaceAndUnfold returns true is the lookup repeated, so that a
            // component produced by the unfold is read from the part; on false the result is null.
            if (cadValidator.SelectAnchorFaceAndUnfold())
            {
                unfoldComponent = GetPartUnfoldComponent(modelerPart, cadValidator);
            }
            return unfoldComponent;
        }

        private static TcComponent GetPartUnfoldComponent(TcModelerPart modelerPart, TcCADValidator cadValidator)
        {
            TcComponent unfoldComponent = null;
            if (modelerPart != null)
            {
                var component = modelerPart.UnfoldComponet;
                // An existing component is reused only if its own modeler part is flagged as an
                // unfold part; a missing or non-unfold component triggers an unfold attempt.
                if (component != null && component.ModelerPart.IsUnfoldPart)
                {
                    unfoldComponent = component;
                }
                else
                {
                    unfoldComponent = GetUnfoldComponent(cadValidator, modelerPart);
                }
            }
            return unfoldComponent;
        }

        private static IEnumerable<TeCADPartState> CheckUnfold(TcCADPart cadPart)
        {
            // When the "SheetMetal.Design.ValidateUnfold" setting is false, the list stays empty
            // and Build(TsUnfoldInputInfo) returns no results.
            var validateUnfold = TcComponentRegistry.Instance.GetRegisteredComponent<TiApplicationSettingsManager>().GetValue<bool>("SheetMetal.Design.ValidateUnfold");
            var unfoldResult = new List<TeCADPartState>();
            if (validateUnfold)
            {
                // When enabled, exactly one state is added: NoStateInfo for a valid unfold,
                // NotValid otherwise.
                unfoldResult.Add(cadPart.HasValidUnfold() ? TeCADPartState.NoStateInfo : TeCADPartState.NotValid);
            }
            return unfoldResult;
        }
    }
}
