// Stand-in for WPF at run time under Mono, which has no WPF: only the types (no behaviour beyond what type loading needs) that the add-in's and the stand-ins' types derive from or implement, so those types load, and the keyboard's modifier keys the add-in reads; never referenced at build time.

namespace System.Windows
{
    public class UIElement : System.Windows.Media.Visual { }

    public class RoutedEventArgs : EventArgs { }
}

namespace System.Windows.Input
{
    public class InputEventArgs : RoutedEventArgs { }

    public class KeyboardEventArgs : InputEventArgs { }

    public class KeyEventArgs : KeyboardEventArgs { }

    public class MouseEventArgs : InputEventArgs { }

    // The modifier keys held down, as Windows Forms reads them from the keyboard.
    public static class Keyboard
    {
        public static ModifierKeys Modifiers
        {
            get
            {
                var keys = System.Windows.Forms.Control.ModifierKeys;
                return ((keys & System.Windows.Forms.Keys.Control) != 0 ? ModifierKeys.Control : ModifierKeys.None)
                    | ((keys & System.Windows.Forms.Keys.Shift) != 0 ? ModifierKeys.Shift : ModifierKeys.None)
                    | ((keys & System.Windows.Forms.Keys.Alt) != 0 ? ModifierKeys.Alt : ModifierKeys.None);
            }
        }
    }
}

namespace System.Windows.Media
{
    public abstract class Visual : DependencyObject { }

    public class ContainerVisual : Visual { }

    public class DrawingVisual : ContainerVisual { }

    public abstract class DrawingContext : System.Windows.Threading.DispatcherObject { }

    public abstract class Brush : System.Windows.Media.Animation.Animatable { }

    public sealed class SolidColorBrush : Brush { }

    public sealed class Pen : System.Windows.Media.Animation.Animatable { }

    public abstract class Drawing : System.Windows.Media.Animation.Animatable { }

    public sealed class GeometryDrawing : Drawing { }

    public abstract class ImageSource : System.Windows.Media.Animation.Animatable { }
}

namespace System.Windows.Media.Imaging
{
    public abstract class BitmapSource : ImageSource { }

    public sealed class RenderTargetBitmap : BitmapSource { }
}

namespace System.Windows.Media.Animation
{
    public abstract class Animatable : Freezable
    {
        // Freezable.CreateInstanceCore is abstract: a new instance of the same type.
        protected override Freezable CreateInstanceCore() => (Freezable)Activator.CreateInstance(GetType(), true);
    }
}
