// Stand-in for WPF at run time under Mono, which has no WPF: only the types (no behaviour beyond what type loading needs) that the add-in's and the stand-ins' types derive from or implement, so those types load; never referenced at build time.

using System.Globalization;

namespace System.Windows
{
    public class FrameworkElement : UIElement { }

    public class Window : System.Windows.Controls.ContentControl { }
}

namespace System.Windows.Controls
{
    public class Control : FrameworkElement { }

    public class ContentControl : Control { }

    public class UserControl : ContentControl { }

    public class ItemsControl : Control { }

    public class ComboBox : System.Windows.Controls.Primitives.Selector { }

    public class CheckBox : System.Windows.Controls.Primitives.ToggleButton { }

    public class TextBox : System.Windows.Controls.Primitives.TextBoxBase { }

    public abstract class Panel : FrameworkElement { }

    public class Canvas : Panel { }

    public class StackPanel : Panel { }
}

namespace System.Windows.Controls.Primitives
{
    public abstract class Selector : ItemsControl { }

    public abstract class ButtonBase : ContentControl { }

    public class ToggleButton : ButtonBase { }

    public abstract class TextBoxBase : Control { }
}

namespace System.Windows.Data
{
    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);

        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }
}

namespace System.Windows.Markup
{
    public interface IStyleConnector
    {
        void Connect(int connectionId, object target);
    }
}
