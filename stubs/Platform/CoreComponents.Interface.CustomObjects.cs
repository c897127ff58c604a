// Replacement for the maker's platform (Valdano.DradaRio.CoreComponents.Interface.CustomObjects): a small working replacement holding only the members the add-in calls.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Valdano.DradaRio.CoreComponents.Interface.DataScope;
using Valdano.DradaRio.CoreComponents.Interface.Geometry;
using Valdano.DradaRio.ProcessDataModel;

namespace Valdano.DradaRio.CoreComponents.Interface.CustomObjects
{
    public enum TeSelectionFilterType
    {
        Solid
    }

    public interface TiCustomObject
    {
        TcPDMObject GetPDMObject();

        void InitGeometry();

        void RenderSelection();

        void ShowComponent(bool show);

        void Highlight(Color color);
    }

    public interface TiCustomObjectFactory
    {
        IEnumerable<TiCustomObject> Create(TiModelerPart modelerPart, TcPDMObject pdmObject);

        IEnumerable<TcPDMObject> GetCustomizableObjects(TcPDMObject pdmObject);
    }

    public interface TiCustomObjectRepository
    {
        void Register(TiDataScope dataScope, TiCustomObject customObject);

        void Remove(TiCustomObject customObject);

        IEnumerable<TiCustomObject> Resolve(TiDataScope dataScope);
    }

    // Keeps the custom objects shown for each data scope.
    public class TcCustomObjectRepository : TiCustomObjectRepository
    {
        private readonly List<Tuple<Uri, TiCustomObject>> mObjects = new List<Tuple<Uri, TiCustomObject>>();

        public void Register(TiDataScope dataScope, TiCustomObject customObject) => mObjects.Add(Tuple.Create(dataScope?.RootPartUri, customObject));

        public void Remove(TiCustomObject customObject) => mObjects.RemoveAll(entry => ReferenceEquals(entry.Item2, customObject));

        public IEnumerable<TiCustomObject> Resolve(TiDataScope dataScope) =>
            mObjects.Where(entry => entry.Item1 == dataScope?.RootPartUri).Select(entry => entry.Item2).ToList();
    }
}
