// Replacement for the maker's platform (Valdano.DradaRio.AppFW.MoveToolFramework): a small working replacement holding only the members the add-in calls.
using Valdano.DradaRio.ProcessDataModel;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;

namespace Valdano.DradaRio.AppFW.MoveToolFramework
{
    /// <summary>Moves PDM objects with the move tool: Start, then transforms, then End or Cancel.</summary>
    public abstract class TcMotionControllerBase
    {
        public bool IsMoving { get; private set; }

        public abstract void MoveObject(TcPDMObject pdmObject, TcTransform transform, bool isFinalTransformation);

        public abstract void MoveObjectAtStart(TcPDMObject pdmObject);

        public abstract void MoveObjectAtEnd();

        protected abstract void OperationCanceled();

        public void Start(TcPDMObject pdmObject)
        {
            IsMoving = true;
            MoveObjectAtStart(pdmObject);
        }

        public void End()
        {
            IsMoving = false;
            MoveObjectAtEnd();
        }

        public void Cancel()
        {
            IsMoving = false;
            OperationCanceled();
        }
    }
}
