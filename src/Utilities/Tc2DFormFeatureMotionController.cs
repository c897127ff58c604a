/*
 * Drives interactive moving of a 2D form feature for the move tool framework. Each transform
 * received during the drag is applied to the feature. The property page is refreshed after every
 * step and again when the move ends or is canceled, so the displayed values follow the object.
 */
using Valdano.DradaRio.AppFW.MoveToolFramework;
using Valdano.DradaRio.AppFW.UIFramework;
using Valdano.DradaRio.ProcessDataModel;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.TaskFramework;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;

namespace Valdano.DradaRio.BoostDesign.Utilities
{
    public class Tc2DFormFeatureMotionController : TcMotionControllerBase
    {
        private TcPDMObject mFeature;
        private TiTaskFactory mTaskFactory;

        public Tc2DFormFeatureMotionController(TiTaskFactory taskFactory)
        {
            this.mTaskFactory = taskFactory;
        }
        /// <summary>
        /// pdmObject must be a Tc2DFormFeature, because otherwise the as cast yields null and the
        /// call throws. isFinalTransformation is passed straight through so the feature knows
        /// whether the drag is complete.
        /// </summary>
        public override void MoveObject(TcPDMObject pdmObject, TcTransform transform, bool isFinalTransformation)
        {
            TcTransform _transform = transform;
            (pdmObject as Tc2DFormFeature).Transform(_transform, isFinalTransformation);
                                                          
            TcComponentRegistry.Instance.GetRegisteredComponent<TiPropertyPageManager>().RefreshPropertyPage(); 
        }

        public override void MoveObjectAtStart(TcPDMObject pdmObject)
        {
            mFeature = pdmObject;
        }

        public override void MoveObjectAtEnd()
        {            
            TcComponentRegistry.Instance.GetRegisteredComponent<TiPropertyPageManager>().RefreshPropertyPage();
        }        

        protected override void OperationCanceled()
        {
            MoveObjectAtEnd();
        }     
    }
}
