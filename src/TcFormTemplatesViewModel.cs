/*
 * Holds the form templates offered by the dialog and filters them by text. The constructor loads
 * the active 3D punch form tools that have parameters, a template or a 2D representation, and
 * wraps each one in a TcFormTemplateViewModel. A change to FilterText notifies bindings so that
 * FilteredTemplates is read again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valdano.DradaRio.AppFW.ViewManagement;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.CutLibrary;
using Valdano.DradaRio.MVVM;
using Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders;

namespace Valdano.DradaRio.BoostDesign
{
    public class TcFormTemplatesViewModel : TcBaseObservableEntity
    {
        private readonly List<TcFormTemplateViewModel> mAllTemplates;
        private string mFilterText;

        public TcFormTemplatesViewModel()
        {
            mAllTemplates = new List<TcFormTemplateViewModel>();
            var tiPunch3DForms = new TcCutTechnologyProvider().GetPunch3DFormTools().Where(punch3DForm => punch3DForm.IsActive && 
                (!string.IsNullOrEmpty(punch3DForm.Parameters) || !string.IsNullOrEmpty(punch3DForm.Template) || !string.IsNullOrEmpty(punch3DForm.Representation2D)));
            var converter = new TcPunchToolFormTypeDisplayConverter();
            foreach (TiPunch3DForm punch3DForm in tiPunch3DForms)
            {
                mAllTemplates.Add(new TcFormTemplateViewModel(punch3DForm, converter));
            }
        }

        public string FilterText
        {
            get { return mFilterText; }
            set
            {
                string oldFilterText = mFilterText;
                mFilterText = value;
                OnPropertyChanged("FilterText");
                // FilteredTemplates is renotified only when the text really changed, compared
                // ignoring case with the invariant culture: "ab" to "AB" raises nothing, while
                // null to "" or "ab" to null does.
                if (mFilterText == null ? oldFilterText != null : !mFilterText.Equals(oldFilterText, StringComparison.InvariantCultureIgnoreCase))
                {
                    OnPropertyChanged("FilteredTemplates");
                }               
            }
        }

        public List<TcFormTemplateViewModel> FilteredTemplates
        {
            get
            {
                // With an empty or null filter the full list instance itself is returned, while
                // otherwise FindAll builds a new list.
                var templates = mAllTemplates;
                if (!string.IsNullOrEmpty(mFilterText))
                {
                    templates = mAllTemplates.FindAll(TemplateMatchesFilterText);
                }
                return templates;
            }
        }

        /// <summary>
        /// A template matches when the filter text occurs anywhere in its Name or, failing that, in
        /// its Type, ignoring case under the current culture.
        /// </summary>
        private bool TemplateMatchesFilterText(TcFormTemplateViewModel punch3DForm)
        {
            var textMatch = punch3DForm.Name.IndexOf(mFilterText, 0, StringComparison.CurrentCultureIgnoreCase) >= 0;
            if (!textMatch)
            {
                textMatch = punch3DForm.Type.IndexOf(mFilterText, 0, StringComparison.CurrentCultureIgnoreCase) >= 0;
            }
            return textMatch;
        }
    }
}
