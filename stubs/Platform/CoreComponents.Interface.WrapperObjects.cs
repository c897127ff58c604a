// Replacement for the maker's platform (Valdano.DradaRio.CoreComponents.Interface.WrapperObjects): a small working replacement holding only the members the add-in calls.
using System;
using System.Collections.Generic;
using System.Linq;
using Valdano.DradaRio.CoreComponents.Interface.DataScope;
using Valdano.DradaRio.ProcessDataModel;

namespace Valdano.DradaRio.CoreComponents.Interface.WrapperObjects
{
    public interface TiWrapperObjectFactory
    {
        void Create(TcPDMObject pdmObject, TiDataScope dataScope);
    }

    public interface TiWrapperObjectRepository<T>
    {
        void Add(TiDataScope dataScope, T wrapperObject);

        void Remove(T wrapperObject);

        T Find(TiDataScope dataScope, TcPDMObject pdmObject);

        IEnumerable<T> GetWrapperObjects(TiDataScope dataScope = null);
    }

    // Keeps the wrapper objects of each data scope; a wrapper is found by the process data object it wraps.
    public class TcWrapperObjectRepository<T> : TiWrapperObjectRepository<T>
    {
        private readonly List<Tuple<Uri, T>> mWrappers = new List<Tuple<Uri, T>>();
        private readonly Func<T, TcPDMObject> mPdmObjectOf;

        public TcWrapperObjectRepository(Func<T, TcPDMObject> pdmObjectOf)
        {
            mPdmObjectOf = pdmObjectOf;
        }

        public void Add(TiDataScope dataScope, T wrapperObject) => mWrappers.Add(Tuple.Create(dataScope?.RootPartUri, wrapperObject));

        public void Remove(T wrapperObject) => mWrappers.RemoveAll(entry => Equals(entry.Item2, wrapperObject));

        public T Find(TiDataScope dataScope, TcPDMObject pdmObject) =>
            GetWrapperObjects(dataScope).FirstOrDefault(wrapper => ReferenceEquals(mPdmObjectOf(wrapper), pdmObject));

        public IEnumerable<T> GetWrapperObjects(TiDataScope dataScope = null) =>
            mWrappers.Where(entry => dataScope == null || entry.Item1 == dataScope.RootPartUri).Select(entry => entry.Item2).ToList();
    }
}
