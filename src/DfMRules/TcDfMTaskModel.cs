/*
 * Abstract base for design-for-manufacturing rule tasks. The constructor copies the reactor model,
 * PDM accessor and reactor info out of the reactor data. A subclass's Execute calls
 * InitializeDfMNode first so RulesObjNode exists, records pass or fail through HandleProblem or
 * HandleTemplateRuleproblem, and ends with CommitNode, which writes the node to the reactor's
 * first output URI under its task token. Helpers cover readout values in user units,
 * tolerance-aware length comparison and grouping coupled bends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valdano.Geometry.Agm.Tolerance;
using Valdano.DradaRio.AppFW.BaseFramework.Units;
using Valdano.DradaRio.AppFW.DocumentManagement;
using Valdano.DradaRio.BendProcessDataModel.Interfaces;
using Valdano.DradaRio.BoostDesign.Reactors;
using Valdano.DradaRio.Common.Infrastructure.Logging;
using Valdano.DradaRio.Common.TtngSerializerInterface;
using Valdano.DradaRio.CoreComponents.Interface.TaskFramework;
using Valdano.DradaRio.CoreComponents.MVVMLib;
using Valdano.DradaRio.CoreComponents.ReactorFramework.Reactors;
using Valdano.DradaRio.CoreComponents.TaskFramework;
using Valdano.DradaRio.ProcessDataModel;
using Valdano.DradaRio.ReactorFramework;
using Valdano.DradaRio.SpaceClaimInfra.DFMInfrastructure;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.TaskFramework;
using Valdano.DradaRio.TechnologyUtility;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;
using Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders;

namespace Valdano.DradaRio.BoostDesign.DfMRules
{
    public abstract class TcDfMTaskModel
    {
        public abstract IEnumerable<TcTaskTypeIdentification> ProblemIds { get; }
        public abstract TcTaskTypeIdentification SolutionId { get; }

        public abstract void Execute(TiTask task);

        internal abstract string GetFailureMessage(string message);

        /// <summary>
        /// Being internal, this constructor allows only types in the same assembly to derive; all
        /// three private properties are fixed here and never reassigned.
        /// </summary>
        internal TcDfMTaskModel(TsDfMReactorData dfmReactorData)
        {
            ReactorModel = dfmReactorData.ReactorModel;
            PdmAccessor = dfmReactorData.PdmAccessor;
            ReactorInfo = dfmReactorData.ReactorInfo;
        }

        /// <summary>
        /// To set the actual value of readouts
        /// </summary>
        internal virtual string ActualValue { get; set; }

        /// <summary>
        /// To set the allowed limit of readouts
        /// </summary>
        internal virtual string AllowedLimit { get; set; }

        /// <summary>
        /// Get the active document
        /// </summary>
        protected internal TiDocument ActiveDocument => TcComponentRegistry.Instance.GetRegisteredComponent<TiDocumentManager>().GetDocument(ReactorModel.DataScope.RootPartUri);

        /// <summary>
        /// To set the actual values as per user unit
        /// </summary>
        internal virtual void SetValuesInUserUnits(double actualValue, double allowedLimit)
        {
            // Both lengths are wrapped as TcLength and converted to strings in the user's unit,
            // overwriting the previous readout values.
            ActualValue = new TcLength(actualValue).ConvertToUserUnit();
            AllowedLimit = new TcLength(allowedLimit).ConvertToUserUnit();
        }

        /// <summary>
        /// To add the readouts on dfm panel
        /// </summary>
        internal virtual Dictionary<string, TsReadOutValueData> AddDisplayReadOuts(string displayLabel, string value, TeReadOutValueConverter valueConverter)
        {
            // Each call returns a fresh dictionary with exactly one entry keyed by the display
            // label.
            return new Dictionary<string, TsReadOutValueData>
            {
                [displayLabel] = new TsReadOutValueData { ValueConverterType = valueConverter, Value = value }
            };
        }

        /// <summary>
        /// To compare two length values
        /// </summary>
        /// <returns>1 if val1 is higher than val2
        /// 0 if val1 is equal to val2
        /// -1 if val1 is smaller than val2 </returns>
        internal int CompareLengths(double val1, double val2)
        {
            // Strict greater is tested before equality, so a value the length tolerance calls
            // greater returns 1 even if it would also pass the looser check below.
            if (Tolerance.IsNumericalGreaterLength(val1, val2))
            {
                return 1;
            }
            else if (Tolerance.IsNumericalEqualLength(val1, val2))
            {
                return 0;
            }
            else if (Tolerance.IsNumericalAlmostEqual(val1, val2, 1e-5))
            {
                return 0;
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// To commit the data on PDM
        /// </summary>
        internal void CommitNode()
        {
            // Nothing is written until InitializeDfMNode has set the node; OutputUriList must hold
            // at least one entry.
            if (RulesObjNode != null)
            {
                PdmAccessor.CommitData(RulesObjNode, ReactorInfo.OutputUriList[0], ReactorModel.TaskToken);
            }
        }

        /// <summary>
        /// To release the DFM node from PDM
        /// </summary>
        internal void ReleaseDfMNode()
        {
            PdmAccessor.ReleaseNode<TcDFMRulesObject>();
        }

        /// <summary>
        ///  To handle the problems while executing the tasks.
        /// </summary>
        internal void HandleProblem(TsDfMProblemData problemData, bool isRuleFailed = true)
        {
            // The problem is built before the branch so the same problem value can be either added
            // or removed.
            var problem = TcDfMProblemHandler.DfMProblem(problemData, isRuleFailed);
            // Only a failed rule with an existing node adds the problem and logs its message at
            // debug level.
            if (isRuleFailed && RulesObjNode != null)
            {
                PdmAccessor.AddProblemFor(RulesObjNode, problem);
                if (!string.IsNullOrEmpty(problemData.FailureMessage))
                {
                    TcLogger.LogMessage(problemData.FailureMessage, TeLoggingLevel.InformationalDebug);
                }
            }
            else
            {
                PdmAccessor.RemoveProblemFor(RulesObjNode, problem);
            }
        }

        /// <summary>
        ///  To remove all dfm related problems
        /// </summary>
        internal void ClearAllProblemsOnDfMNode()
        {
            if (RulesObjNode != null)
            {
                PdmAccessor.ClearAllProblemsFor(RulesObjNode);
            }
        }

        /// <summary>
        ///  To handle the problems of template rule
        /// </summary>
        internal void HandleTemplateRuleproblem(TcTemplateDfMRulesParam taskParam, TcProblemViewCustomizer problemViewCustomizer)
        {
            var problem = TcDfMProblemHandler.DfMTemplateRuleproblem(taskParam, problemViewCustomizer);
            // Same add-or-remove choice as HandleProblem, driven by the template parameter's
            // IsRuleFailed flag, without logging.
            if (taskParam.IsRuleFailed && RulesObjNode != null)
            {
                PdmAccessor.AddProblemFor(RulesObjNode, problem);
            }
            else
            {
                PdmAccessor.RemoveProblemFor(RulesObjNode, problem);
            }
        }

        /// <summary>
        /// To group coupled bend forms around a bend group
        /// </summary>
        internal IEnumerable<IEnumerable<TcSheetMetalBend>> GroupByCoupledBends(IEnumerable<TcSheetMetalBend> allBends)
        {
            List<List<TcSheetMetalBend>> bendGroups = new List<List<TcSheetMetalBend>>();

            // Each bend not already in a group seeds a new group of its coupled bends plus itself;
            // bends in an earlier group are skipped. Example: A coupled to B, C uncoupled gives
            // {B, A} and {C}, with B never seeding its own group.
            foreach (var bend in allBends)
            {
                if (!bendGroups.Any(b => b.Contains(bend)))
                {
                    List<TcSheetMetalBend> coupledBendGroup = bend.GetCoupledBends().ToList();

                    // Add the current bend itself to the set of coupled bends
                    if (!coupledBendGroup.Contains(bend))
                    {
                        coupledBendGroup.Add(bend);
                    }

                    bendGroups.Add(coupledBendGroup);
                }
            }

            return bendGroups;
        }

        /// <summary>
        /// To group coupled bend forms around a bend group
        /// </summary>
        internal IEnumerable<IEnumerable<TcCADBendFeature>> GroupByCoupledBends(IEnumerable<TcCADBendFeature> cadBendFeatures)
        {
            // Converts features to sheet-metal bends, groups them, then maps each bend back by
            // scanning all of CadPart.Bends for features whose SheetMetalBend equals it, so a
            // group holds part features, not only the input ones. The result is lazy and re-reads
            // CadPart per bend when enumerated.
            var allBends = cadBendFeatures.Select(cbf => cbf.SheetMetalBend);

            return GroupByCoupledBends(allBends)
                .Select(
                set =>
                    set.SelectMany(
                        sheetMetalBend => CadPart.Bends,
                        (sheetMetalBend, cadBendFeature) => new { sheetMetalBend, cadBendFeature })
                    .Where(a => a.cadBendFeature.SheetMetalBend.Equals(a.sheetMetalBend))
                    .Select(a => a.cadBendFeature));
        }

        protected void InitializeDfMNode()
        {
            // Reuses the node the accessor already holds (called with true), creating a new rules
            // object only when none is returned; this must run before CommitNode or the problem
            // handlers do anything.
            RulesObjNode = PdmAccessor.GetPDMObject<TcDFMRulesObject>(true) ?? new TcDFMRulesObject();
        }

        /// <summary>
        /// Queried from the accessor on every access, so repeated use does not cache the part.
        /// </summary>
        internal TcCADPart CadPart => PdmAccessor.GetPDMObject<TcCADPart>(false);

        internal TiBendTechnologyProvider BendTechnologyProvider => TcBendTechnologyProviderFactory.GetBendToolProvider(PdmAccessor);


        /// <summary>
        /// Set only by InitializeDfMNode; null until then.
        /// </summary>
        internal TcDFMRulesObject RulesObjNode { get; private set; }

        private TcPDMAccessor PdmAccessor { get; set; }
        private TcDFMReactor ReactorModel { get; set; }
        private TiReactorInfo ReactorInfo { get; set; }
    }
}
