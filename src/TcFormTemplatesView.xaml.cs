/*
 * Code-behind of a dialog that lists form templates. The constructor binds the dialog to a new
 * TcFormTemplatesViewModel and focuses the search box, and Show opens it under a native parent
 * window. A selection event stores the chosen template's name in SelectedForm and closes the
 * dialog.
 */
using System.Windows;
using System.Windows.Controls;
using Valdano.DradaRio.BoostDesign.PunchTools;
using Valdano.DradaRio.BoostDesign.Resources;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.CutLibrary;
using Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders;

namespace Valdano.DradaRio.BoostDesign
{
    /// <summary>
    /// Dialog to show available templates for forming tools.
    /// A templates can be chosen to create a form tool.
    /// </summary>
    public partial class TcFormTemplatesView : TcToolListControl
    {
        public string SelectedForm { get; set; }

        public TcFormTemplatesView()
        {
            DataContext = new TcFormTemplatesViewModel();
            InitializeComponent();
            this.searchTextBox.Focus();
        }

        public void Show(System.IntPtr parent)
        {
            DisplayDialog(BoostDesignCommands.FormPunchToolsCommand_Image, CadViewResources.FormTool_Title, parent);
        }
        
        /// <summary>
        /// The dialog closes even when the selected item is not a template view model, and in that
        /// case SelectedForm keeps its previous value.
        /// </summary>
        private void FormTemplates_OnSelected(object sender, RoutedEventArgs e)
        {
            DataGrid partTable = (DataGrid)sender;
            TcFormTemplateViewModel selectedPunch3DForm = partTable.SelectedItem as TcFormTemplateViewModel;
            if (selectedPunch3DForm != null)
            {
                SelectedForm = selectedPunch3DForm.Name;
            }
            TcWindowsUtility.CloseParentWindow(Parent, this);
        }
    }
}
