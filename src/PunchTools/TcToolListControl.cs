/*
 * Base WPF control that shows itself as the content of a modal, resizable window with size limits,
 * owned by a native parent window handle. The System.Drawing icon is converted to a WPF bitmap by
 * writing it as PNG into a memory stream that the BitmapImage decodes.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace Valdano.DradaRio.BoostDesign.PunchTools
{
    public abstract class TcToolListControl : UserControl
    {
        protected virtual void DisplayDialog(System.Drawing.Image icon, string title, System.IntPtr parent)
        {
            // Window class responsible for displaying the UserControl content ...
            TcToolsMainWindow window = new TcToolsMainWindow
            {
                Content = this,
                Title = title,
                Icon = ConvertImageToBitmap(icon),

                ResizeMode = ResizeMode.CanResizeWithGrip,
                SizeToContent = SizeToContent.WidthAndHeight,
                Height = 450,
                Width = 650,
                MaxHeight = 700,
                MaxWidth = 900
            };

            // Owner is given as a native handle, so the window gets its owner before ShowDialog
            // blocks.
            WindowInteropHelper helper = new WindowInteropHelper(window)
            {
                Owner = parent
            };

            window.ShowDialog();
        }

        private static BitmapSource ConvertImageToBitmap(System.Drawing.Image image)
        {
            System.IO.Stream memoryStream = new MemoryStream();
            BitmapImage bmp = new BitmapImage();
            bmp.BeginInit();

            // The image is written between BeginInit and EndInit, and the stream is rewound so
            // that EndInit decodes from the first byte.
            image.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Png);
            memoryStream.Seek(0L, SeekOrigin.Begin);

            bmp.StreamSource = memoryStream;
            bmp.EndInit();
            return bmp;
        }
    }
}
