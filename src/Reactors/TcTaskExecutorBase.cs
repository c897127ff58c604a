/*
 * Generic base for task executors that keeps a reactor core, a model and a PDM accessor, all set
 * once by the constructor and read-only to subclasses afterward. Its helpers forward to the
 * accessor: committing passes along the reactor core's task token, and the problem methods add or
 * remove one problem or a sequence of problems for a given object.
 */
using Valdano.DradaRio.CoreComponents.Interface.MVVM;
using Valdano.DradaRio.CoreComponents.Interface.TaskFramework;
using Valdano.DradaRio.CoreComponents.ReactorFramework.Reactors;
using Valdano.DradaRio.ProcessDataModel;
using System.Collections.Generic;

namespace Valdano.DradaRio.BoostDesign.Reactors
{
    internal class TcTaskExecutorBase<TObject, TModel> where TObject : TcPDMObject where TModel : TiModel
    {
        protected TcReactorCore ReactorCore
        {
            get;
            private set;
        }

        protected TcPDMAccessor PDMAccessor
        {
            get;
            private set;
        }

        protected TModel Model
        {
            get;
            private set;
        }


        protected TcTaskExecutorBase(TcReactorCore reactorCore, TModel model, TcPDMAccessor pdmAccessor)
        {
            this.ReactorCore = reactorCore;
            this.Model = model;
            this.PDMAccessor = pdmAccessor;
        }


        /// <summary>
        /// Reads ReactorCore.TaskToken at each call rather than storing it, so the token sent with
        /// the commit is whatever the core holds at that moment.
        /// </summary>
        protected void Commit(TObject pdmObject, System.Uri uri)
        {
            PDMAccessor.CommitData(pdmObject, uri, ReactorCore.TaskToken);
        }

        protected void AddProblem(TObject pdmObject, TiProblem problem)
        {
            this.PDMAccessor.AddProblemFor(pdmObject, problem);
        }

        /// <summary>
        /// The sequence overload hands all problems to the accessor in a single call instead of
        /// looping over them here.
        /// </summary>
        protected void AddProblem(TObject pdmObject, IEnumerable<TiProblem> problems)
        {
            PDMAccessor.AddProblemFor(pdmObject, problems);
        }

        protected void RemoveProblem(TObject pdmObject, TiProblem problem)
        {
            this.PDMAccessor.RemoveProblemFor(pdmObject, problem);
        }

        protected void RemoveProblem(TObject pdmObject, IEnumerable<TiProblem> problems)
        {
            this.PDMAccessor.RemoveProblemFor(pdmObject, problems);
        }
    }
}
