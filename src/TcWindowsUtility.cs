/*
 * Closes whichever window hosts a WPF view. A WPF Window parent is closed directly; otherwise the
 * view's Win32 source leads to the WinForms ElementHost, whose top-level form is closed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace Valdano.DradaRio.BoostDesign
{
    /// <summary>Window helper methods.</summary>
    public static class TcWindowsUtility
    {
        /// <summary> Close Parent window.</summary>
        /// <param name="parent">The parent object of the view.</param>
        /// <param name="view">The view whose hosting window is closed.</param>
        public static void CloseParentWindow(DependencyObject parent, UserControl view)
        {
            // An InvalidOperationException raised by any step is swallowed, so the method returns
            // without closing anything and without signalling failure.
            try
            {
                if (parent is Window currentWindow)
                {
                    currentWindow.Close();
                }
                else
                {
                    // A view that is not currently shown has no presentation source, so the result
                    // is null and nothing is closed.
                    var source = (HwndSource)PresentationSource.FromVisual(view);
                    if (source != null)
                    {
                        IntPtr handleHwnd = source.Handle;
                        if (handleHwnd != IntPtr.Zero)
                        {
                            // The host is found from the child window handle; if no ElementHost is
                            // found, the null-conditional calls skip closing.
                            var host = (System.Windows.Forms.Integration.ElementHost)System.Windows.Forms.Control.FromChildHandle(handleHwnd);
                            var form = (System.Windows.Forms.Form)host?.TopLevelControl;
                            form?.Close();
                        }
                    }
                }
            }
            catch (InvalidOperationException)
            {
            }
        }
    }
}
