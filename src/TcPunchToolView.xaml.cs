/*
 * Provides a list dialog for picking a punch tool and returns the chosen tool to the caller. Show
 * builds a title from the view model's selected tool type and opens the dialog through the base
 * class's DisplayDialog. Selecting a grid row stores that row's view model in mSelectedTool and
 * closes the parent window. After that, Show returns the row's CutTool, ShowModal reports whether
 * anything was picked, and DialogValue exposes the row's ToolId. Hovering over a row renders the
 * tool's preview file into an image inside the row's tooltip.
 */
#region Using Directives

using Valdano.DradaRio.AppFW.UIFramework;
using Valdano.DradaRio.BoostDesign.PunchTools;
using Valdano.DradaRio.BoostDesign.Resources;
using Valdano.DradaRio.Common.InfrastructureInterface.ProductEnvironment;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.CutLibrary;
using Valdano.DradaRio.ImportExport.Api;
using Valdano.DradaRio.SystemFW;

using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using Image = System.Windows.Controls.Image;
using ListView = System.Windows.Controls.ListView;
#endregion

namespace Valdano.DradaRio.BoostDesign
{
    #region Class TcPunchToolView

    /// <summary>
    /// Interactions for TcPunchToolView.xaml.
    /// </summary>
    public partial class TcPunchToolView : TcToolListControl, TiPropertyDialog
    {
        #region Member Variables

        /// <summary>
        /// Shared state between the selection handler and Show, ShowModal and DialogValue. It stays
        /// null until a row holding a TcSinglePunchToolViewModel is selected.
        /// </summary>
        private TcSinglePunchToolViewModel mSelectedTool;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="viewModel">Instance of view model to be displayed.</param>
        public TcPunchToolView(TcPunchToolViewModel viewModel)
        {
            // The data context is assigned before InitializeComponent, so the bindings created
            // from the XAML find the view model straight away.
            DataContext = viewModel;
            InitializeComponent();
            this.searchTextBox.Focus();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public TcPunchToolView()
        {
            // The parameterless constructor builds its own view model. It points at the product
            // folder's drawing path and shows all cut tools.
            var productFolder = TcComponentRegistry.Instance.GetRegisteredComponent<TiProductFolder>();
#pragma warning disable CS0618 // Type or member is obsolete
            DataContext = new TcPunchToolViewModel(new TcPunchToolDrawingPath(productFolder))
            {
                SelectedToolTypeImage = BoostDesignCommands.AllPunchToolsCommand_Image,
                SelectedToolType = TeCutToolType.CutTool
            };
#pragma warning restore CS0618 // Type or member is obsolete

            InitializeComponent();
            this.searchTextBox.Focus();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Shows the dialog window. 
        /// </summary>
        /// <param name="parent"> The parent window. </param>
        /// <returns> The punch tool selected by the user </returns>
        public TiCutTool Show(IntPtr parent)
        {
            // This code assumes DataContext is a TcPunchToolViewModel. Any other data context
            // makes the next line throw.
            var viewModel = this.DataContext as TcPunchToolViewModel;
            object selectedPunchToolType = viewModel.SelectedToolType;
            // The enum value's name is used as a resource key. When no resource matches, the title
            // falls back to the ALL text.
            var resourceKey = CadViewResources.ResourceManager.GetString(selectedPunchToolType.ToString());
            string title = string.Format(CadViewResources.PunchTool_Title, resourceKey ?? CadViewResources.ALL);

            DisplayDialog(viewModel.SelectedToolTypeImage, title, parent);
            return mSelectedTool?.CutTool;
        }

        #endregion

        #region Event Handlers

        private void OnMouseEnter(object sender, MouseEventArgs e)
        {
            // Only rows bound to a single punch tool get a preview. Other senders or data contexts
            // are ignored.
            var row = sender as DataGridRow;
            var punchToolViewModel = row?.DataContext as TcSinglePunchToolViewModel;
            if (punchToolViewModel == null)
            {
                return;
            }

            // The preview is rebuilt on every mouse enter, but only when the preview file exists
            // on disk.
            if (File.Exists(punchToolViewModel.PreviewImagePath))
            {
                var toolTip = row.ToolTip as ToolTip;
                if (toolTip != null)
                {
                    var previewControl = new TcPunchPreviewUserControl();
                    // The preview file is imported with default application settings into a
                    // preview control. The control's canvas is then rendered to a bitmap.
                    var importInput = new TcImportInput(punchToolViewModel.PreviewImagePath);
                    var importOptions = TcImport.CreateImportOptions(new TcImportApplicationSettings(), importInput);
                    previewControl.InitPreviewControl(importOptions, importInput);
                    RenderTargetBitmap visual = RenderVisual(previewControl.Canvas);

                    // The tooltip must hold a StackPanel whose first child is an Image. Any other
                    // layout leaves the tooltip unchanged.
                    if (toolTip.Content is StackPanel panel)
                    {
                        var image = panel.Children[0] as Image;
                        if (image != null)
                        {
                            image.Source = visual;
                        }
                    }
                }
            }
        }

        private void PunchToolList_SelectionChanged(object sender, RoutedEventArgs e)
        {
            var grid = (DataGrid)sender;
            object selectedRow = grid.SelectedItem;

            // Clearing the selection does not close the dialog. Any non-null selection closes it,
            // even one that is not a single-tool view model.
            if (selectedRow != null)
            {
                var viewModel = selectedRow as TcSinglePunchToolViewModel;
                if (viewModel != null)
                {
                    mSelectedTool = viewModel;
                }
                TcWindowsUtility.CloseParentWindow(this.Parent, this);
            }
        }

        #endregion

        #region Member Functions

        /// <summary>
        /// Snapshots the canvas at 96 DPI. Width and Height are truncated to integers, so a 200.7 x
        /// 100 canvas gives a 200 x 100 bitmap. A canvas without an explicit size has NaN
        /// dimensions, which cannot be used here.
        /// </summary>
        private RenderTargetBitmap RenderVisual(Canvas c)
        {
            var rtb = new RenderTargetBitmap((int)c.Width, (int)c.Height, 96d, 96d, PixelFormats.Pbgra32); //render 96 DPI

            // Set custom scaling mode if the image is rendered with a different resolution
            RenderOptions.SetBitmapScalingMode(rtb, BitmapScalingMode.NearestNeighbor);
            RenderOptions.SetEdgeMode(rtb, EdgeMode.Aliased);

            rtb.SetValue(UIElement.SnapsToDevicePixelsProperty, true);
            // The canvas is painted through a visual brush with uniform stretch, which keeps its
            // aspect ratio inside the target rectangle.
            var vb = new VisualBrush(c)
            {
                Stretch = Stretch.Uniform
            };

            var dv = new DrawingVisual();
            using (var dc = dv.RenderOpen())
            {
                // The rectangle starts at the origin and uses the same truncated size as the
                // bitmap, so the brush fills the whole image.
                dc.DrawRectangle(vb, null, new Rect(new Point(), new Point((int)c.Width, (int)c.Height)));
                dc.Close();
            }

            rtb.Render(dv);
            return rtb;
        }

        /// <summary>
        /// Returns true only when a tool row was picked. The picked tool itself is read from
        /// DialogValue.
        /// </summary>
        public bool ShowModal(IntPtr parent)
        {
            Show(parent);
            return mSelectedTool != null;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the DialogValue of <see cref="TiPropertyDialog"/>.
        /// </summary>
        public object DialogValue => mSelectedTool?.ToolId;

        #endregion
    }

    #endregion
}
