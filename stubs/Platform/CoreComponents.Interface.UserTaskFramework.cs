// Replacement for the maker's platform (Valdano.DradaRio.CoreComponents.Interface.UserTaskFramework): a small working replacement holding only the members the add-in calls.
using System;
using System.Collections.Generic;
using Valdano.DradaRio.CoreComponents.Constants;
using Valdano.DradaRio.CoreComponents.Interface.TaskFramework;
using Valdano.DradaRio.ProcessDataModel;
using Valdano.DradaRio.TaskFramework;

namespace Valdano.DradaRio.CoreComponents.Interface.UserTaskFramework
{
    public interface TiUserTask
    {
        TiTaskInfo TaskInfo { get; }

        TcTaskParam TaskParam { get; }

        TcTaskParam AdditionalParam { get; }
    }

    public class TcUserTaskCreatedEventArgs : EventArgs
    {
        public TcUserTaskCreatedEventArgs(TiUserTask userTask)
        {
            UserTask = userTask;
        }

        public TiUserTask UserTask { get; }
    }

    public interface TiUserTaskGenerator
    {
        event EventHandler<TcUserTaskCreatedEventArgs> UserTaskCreated;
    }

    public interface TiObjectProvider
    {
        void CollectAssociatedObjects(IEnumerable<TcPDMObject> associatedObjects);

        IEnumerable<TcPDMObject> GetAssociatedObjects();

        IEnumerable<TcPDMObject> GetSelectableObjects();

        TcProblemViewCustomizer AdditionalDisplayParameters { get; set; }

        TeViewProjection Orientation { get; }

        object CustomParam { get; set; }
    }

    public interface TiObjectInfoProviderFactory
    {
        TiObjectProvider GetObjectProvider(TcTaskTypeIdentification problemId);
    }

    public interface TiUserTaskInfoProvider
    {
        event EventHandler<EventArgs> DataSourceChanged;

        TcTaskTypeIdentification TaskTypeId { get; }

        TeTaskUserInputType UserInputType { get; }

        IEnumerable<string> GetSolutionDataSource(TcTaskParam problemContext);

        string GetSelectedUserInput(TcTaskParam problemContext);

        TcTaskParam PrepareSolutionParam(TcTaskParam problemTaskParam, string selectedValue);
    }
}
