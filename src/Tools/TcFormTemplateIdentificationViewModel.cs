using System.Collections.Generic;
using System.Linq;
using SpaceClaim.Api.V16;
using Valdano.DradaRio.BoostDesign.CADPartBuilder;
using Valdano.DradaRio.CoreComponents.MVVMLib;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;
using Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders;

namespace Valdano.DradaRio.BoostDesign.Tools
{
    /// <summary>
    /// Identifies forms as form tools of the library: a form gets the tool whose parameters match
    /// (or, with automatic identification, whose profile descriptors match), recorded in its
    /// FORM_TOOL_ID / AlternativeText attributes by the form feature builder.
    /// </summary>
    public class TcFormTemplateIdentificationViewModel : TcBaseViewModel
    {
        private readonly List<SheetMetalForm> mSelectedObjects = new List<SheetMetalForm>();
        private TcCutTechnologyProvider mToolProvider;

        /// <summary>The selected forms not identified yet.</summary>
        public IEnumerable<SheetMetalForm> SelectedObjects => mSelectedObjects;

        /// <summary>Opens the form tool library the forms are identified against.</summary>
        public void InitializeDescriptorData()
        {
            mToolProvider = new TcCutTechnologyProvider();
        }

        public void UpdateFormTemplate(IEnumerable<SheetMetalForm> forms)
        {
            mSelectedObjects.Clear();
            mSelectedObjects.AddRange(forms);
        }

        public void ClearFormSelection()
        {
            mSelectedObjects.Clear();
        }

        /// <summary>
        /// Identifies each form against the library, with the thickness of its sheet metal part.
        /// </summary>
        public void IdentifyForms(IEnumerable<SheetMetalForm> forms)
        {
            var toIdentify = forms.Where(f => !f.IsDeleted).ToList();
            if (mToolProvider == null)
            {
                InitializeDescriptorData();
            }

            TcKernel.Execute("IdentifyForms", new TdCommandTask(() =>
            {
                foreach (var form in toIdentify)
                {
                    var formGeometry = new TcSheetMetalForm(form, form.Faces);
                    var thickness = form.Parent?.SheetMetal?.Thickness ?? 0.0;
                    TcFormFeatureBuilderHelper.GetFormToolDescription(mToolProvider, new TcCADFormFeature(formGeometry, formGeometry.FormingType), thickness);
                }
            }));
            mSelectedObjects.Clear();
        }
    }
}
