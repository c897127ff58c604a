/*
 * Shows, hides and colours the CAD parts of the session's current data scope through two
 * repositories taken from the component registry. Activate runs ShowComponents and Deactivate runs
 * HideComponents. Each call queries the repositories again with mDataSession.DataScope, so no
 * visibility state is kept here. The colour map is filled in the constructor before any lookup
 * uses it.
 */
namespace Valdano.DradaRio.BoostDesign
{
    using System.Drawing;
    using System.Linq;
    using System.Collections.Generic;

    using Valdano.DradaRio.AppFW.MVVM.ViewModel;
    using Valdano.DradaRio.CoreComponents.Interface.CustomObjects;
    using Valdano.DradaRio.CoreComponents.Interface.MVVM;
    using Valdano.DradaRio.CoreComponents.Interface.WrapperObjects;
    using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.WrapperObjects;
    using Valdano.DradaRio.SystemFW;
    using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;

    /// <summary>
    ///     CAD component view model.
    /// </summary>
    public sealed class TcCADComponentViewModel : TiComponentViewModel, TiViewModel
    {
        /// <summary>
        /// Fully opaque colour that SetDefaultColor passes to SetColor.
        /// </summary>
        private readonly Color mSpaceClaimDefaultColor = Color.FromArgb(255, 143, 175, 143);

        /// <summary>
        ///     Gets custom object repository.
        /// </summary>
        private readonly TiCustomObjectRepository mCustomObjectRepository;

        /// <summary>
        ///     Gets data session.
        /// </summary>
        private readonly TiDataSession mDataSession;

        /// <summary>
        ///     Gets wrapper object repository.
        /// </summary>
        private readonly TiWrapperObjectRepository<TcPdmDocObjectWrapper> mWrapperObjectRepository;

        /// <summary>
        ///     Gets component color map.
        /// </summary>
        private readonly IDictionary<System.Type, Color> mTechnologyComponentClolor = new Dictionary<System.Type, Color>();

        /// <summary>
        ///     Initializes a new instance of the <see cref="TcCADComponentViewModel" /> class.
        ///     Constructor of class <see cref="TcCADComponentViewModel" />.
        /// </summary>
        /// <param name="dataSession">The <see cref="TiDataSession" /> object.</param>
        public TcCADComponentViewModel(TiDataSession dataSession)
        {
            mDataSession = dataSession;
            // The colour map is filled once here, before ShowComponents can call
            // GetComponentColor.
            InitializeColorMap();
            // Both repositories are fetched from the registry singleton at construction, so they
            // must be registered before this view model is created.
            mCustomObjectRepository = TcComponentRegistry.Instance.GetRegisteredComponent<TiCustomObjectRepository>();
            mWrapperObjectRepository = TcComponentRegistry.Instance.GetRegisteredComponent<TiWrapperObjectRepository<TcPdmDocObjectWrapper>>();
        }

        public void ShowComponents()
        {
            // Only custom objects whose PDM object is a TcCADPart are shown.
            foreach (var item in mCustomObjectRepository.Resolve(mDataSession.DataScope).Where(item => item.GetPDMObject() is TcCADPart))
            {
                item.ShowComponent(true);
            }

            // Every wrapper that HideComponents made invisible is shown again.
            foreach (TcPdmDocObjectWrapper pdmObject in mWrapperObjectRepository.GetWrapperObjects(mDataSession.DataScope))
            {
                pdmObject.SetVisibility(true);
            }

            // This second pass over the wrappers recolours only TcCADPart wrappers, using the
            // colour from the map; for example, TcCADPart gets (148, 165, 182).
            foreach (TcPdmDocObjectWrapper pdmObject in
                mWrapperObjectRepository.GetWrapperObjects(mDataSession.DataScope).Where(item => item.PDMObject is TcCADPart))
            {
                pdmObject.SetColor(GetComponentColor(pdmObject.PDMObject.GetType()));
            }
        }

        /// <summary>
        /// Does the custom-object pass of ShowComponents only, so wrapper visibility and colour
        /// stay unchanged.
        /// </summary>
        public void Render()
        {
            foreach (var item in mCustomObjectRepository.Resolve(mDataSession.DataScope).Where(item => item.GetPDMObject() is TcCADPart))
            {
                item.ShowComponent(true);
            }
        }

        public void HideComponents()
        {
            // Unlike the show path, this has no TcCADPart filter, so every custom object in the
            // scope is hidden.
            foreach (var item in mCustomObjectRepository.Resolve(mDataSession.DataScope))
            {
                item.ShowComponent(false);
            }

            foreach (TcPdmDocObjectWrapper pdmObject in mWrapperObjectRepository.GetWrapperObjects(mDataSession.DataScope))
            {
                pdmObject.SetVisibility(false);
            }
        }

        public void SetColor(Color color)
        {
            // Only the first TcCADPart object found is highlighted. Find returns null when there
            // is none, and the null-conditional call then does nothing.
            var component = mCustomObjectRepository.Resolve(mDataSession.DataScope).ToList().Find(item => item.GetPDMObject() is TcCADPart);
            component?.Highlight(color);
        }

        public void SetDefaultColor()
        {
            // Goes through SetColor, so again only the first matching part is affected.
            this.SetColor(mSpaceClaimDefaultColor);
        }

        #region TiViewModel members

        public void Activate()
        {
            this.ShowComponents();
        }

        public void Deactivate()
        {
            this.HideComponents();
        }

        /// <summary>
        /// No resources are held by this view model, so nothing is released.
        /// </summary>
        public void Cleanup()
        {
        }

        #endregion

        /// <summary>
        ///     Initializes the static color map for SC element and TF components.
        /// </summary>
        private void InitializeColorMap()
        {
            // Add throws on a duplicate key, so this method is only safe to call once, as the
            // constructor does.
            mTechnologyComponentClolor.Add(typeof(TcCADPart), Color.FromArgb(148, 165, 182));
        }

        private Color GetComponentColor(System.Type typeOfPdmObject)
        {
            Color color;
            // Looks up by exact runtime type. When the type is absent, the out value stays
            // default(Color).
            mTechnologyComponentClolor.TryGetValue(typeOfPdmObject, out color);
            return color;
        }
    }
}
