// Replacement for the maker's platform (Valdano.DradaRio.CoreComponents.TaskFramework): a small working replacement holding only the members the add-in calls.
using System;
using System.Collections.Generic;
using System.Linq;
using Valdano.DradaRio.CoreComponents.Interface.TaskFramework;
using Valdano.DradaRio.TaskFramework;

namespace Valdano.DradaRio.CoreComponents.TaskFramework
{
    // A problem is its type identification with the parameters it was raised for; two problems are equal when both match.
    public class TcProblem : TiProblem
    {
        private bool mIsIgnored;

        public TcProblem(TcTaskTypeIdentification problemId)
            : this(problemId, (IEnumerable<string>)null, null)
        {
        }

        public TcProblem(TcTaskTypeIdentification problemId, TcTaskParam additionalParams)
            : this(problemId, (IEnumerable<string>)null, additionalParams)
        {
        }

        public TcProblem(TcTaskTypeIdentification problemId, IEnumerable<string> displayNameParams, TcTaskParam additionalParams)
        {
            ProblemId = problemId;
            DisplayNameParams = displayNameParams?.ToList() ?? new List<string>();
            AdditionalParams = additionalParams;
        }

        public TcProblem(TcTaskTypeIdentification problemId, TcProblemViewCustomizer viewCustomizer, TcTaskParam additionalParams)
            : this(problemId, viewCustomizer?.DisplayNameParams, additionalParams)
        {
            ViewCustomizer = viewCustomizer;
        }

        public TcProblemViewCustomizer ViewCustomizer { get; }

        public TcTaskTypeIdentification ProblemId { get; }

        public TcTaskParam AdditionalParams { get; }

        public IList<string> DisplayNameParams { get; }

        public bool IsIgnored
        {
            get => mIsIgnored;
            set
            {
                if (mIsIgnored == value)
                {
                    return;
                }
                mIsIgnored = value;
                (value ? ProblemIgnored : ProblemUnIgnored)?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler ProblemIgnored;

        public event EventHandler ProblemUnIgnored;

        public override bool Equals(object obj) =>
            obj is TiProblem other && other.ProblemId == ProblemId && Equals(other.AdditionalParams, AdditionalParams);

        public override int GetHashCode() => ProblemId?.GetHashCode() ?? 0;

        public override string ToString() => ProblemId?.TaskTypeID;
    }
}
