// Replacement for the maker's platform (Valdano.DradaRio.AppFW.BaseFramework.CommandFilter): a small working replacement holding only the members the add-in calls.
using System;
using System.Collections.Generic;

namespace Valdano.DradaRio.AppFW.BaseFramework.CommandFilter
{
    /// <summary>Which commands a filter applies to, and the objects they act on.</summary>
    public class TcCommandFilter
    {
        public TcCommandFilter(TeCommadType commadType)
        {
            CommadType = commadType;
        }

        public TeCommadType CommadType { get; }

        public Func<IEnumerable<object>> ObjectFilter { get; set; }
    }

    public class TcCommandFilterEventArgs : EventArgs
    {
        public TcCommandFilterEventArgs(TcCommandFilter commandFilter)
        {
            CommandFilter = commandFilter;
        }

        public TcCommandFilter CommandFilter { get; }
    }
}
