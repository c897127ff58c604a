/*
 * Before the task runs, selects in the current data session each bend feature listed in the parent
 * task's tool-type parameter, together with the features coupled to that bend in the current CAD
 * part. Features that are not bends are skipped. Nothing is selected when the parameter is of
 * another type or its feature list is empty.
 */
using System.Collections.Generic;
using System.Linq;
using Valdano.DradaRio.AppFW.MVVM.ViewModel;
using Valdano.DradaRio.AppFW.UserTaskFramework;
using Valdano.DradaRio.BoostDesign.Tasks;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;

namespace Valdano.DradaRio.BoostDesign
{
    /// <summary>
    /// Select cad feature on pre execution class
    /// </summary>
    public class TcSelectCadFeatureOnPreExecution : TcProblemPreExecution
    {
        /// <summary>
        /// Pre execute method
        /// </summary>
        public override void PreExecute()
        {
            TiDataSessionManager sessionManager = TcComponentRegistry.Instance.GetRegisteredComponent<TiDataSessionManager>();
            // The part is read from the session's data scope and may be null, in which case only
            // the listed bends themselves are selected.
            TcCADPart cadPart = sessionManager.CurrentDataSession.DataScope.GetPDMObject<TcCADPart>();

            if ((this.ParentTask.AdditionalParam is TcCADToolTypesTaskParam parameter) && parameter.CADFeatureList.Any())
            {
                List<TcCADBendFeature> bendCADFeatureList = new List<TcCADBendFeature>();

                foreach (TcCADFeature cadFeature in parameter.CADFeatureList)
                {
                    if (cadFeature is TcCADBendFeature bendFeature)
                    {
                        bendCADFeatureList.Add(bendFeature);

                        if (cadPart != null)
                        {
                            // Coupled features are appended right after their bend, so the
                            // selection list mixes listed bends with features that were not in the
                            // parameter list.
                            bendCADFeatureList.AddRange(cadPart.GetAllCoupledFeatures(bendFeature));
                        }
                    }
                }

                // A single Select call receives the whole collected list.
                sessionManager.CurrentDataSession.InteractionResourceManager.Select(bendCADFeatureList);
            }
        }
    }
}
