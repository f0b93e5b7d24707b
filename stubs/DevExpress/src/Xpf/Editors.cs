// Stand-in for DevExpress.Xpf.Editors and .Editors.Settings: the button editor and the column edit
// settings' content alignment.
using System.Windows.Controls;

namespace DevExpress.Xpf.Editors
{
    public class ButtonEdit : TextBox
    {
    }
}

namespace DevExpress.Xpf.Editors.Settings
{
    public enum EditSettingsHorizontalAlignment
    {
        Left,
        Right,
        Center,
        Stretch
    }

    public class BaseEditSettings : System.Windows.DependencyObject
    {
        public EditSettingsHorizontalAlignment HorizontalContentAlignment { get; set; }
    }
}
