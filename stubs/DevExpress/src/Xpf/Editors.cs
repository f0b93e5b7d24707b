// Stand-in for DevExpress.Xpf.Editors and .Editors.Settings: the editor base with its edit value, the
// button editor, and the column edit settings' content alignment.
using System.Windows.Controls;

namespace DevExpress.Xpf.Editors
{
    public class ButtonEdit : BaseEdit
    {
    }
}

namespace DevExpress.Xpf.Editors.Settings
{
    public enum EditSettingsHorizontalAlignment
    {
        Left
    }

    public class BaseEditSettings : System.Windows.DependencyObject
    {
        public EditSettingsHorizontalAlignment HorizontalContentAlignment { get; set; }
    }
}

namespace DevExpress.Xpf.Editors
{
    using System.Windows;
    using DevExpress.Xpf.Core.Native;

    public interface IBaseEdit
    {
        object EditValue { get; set; }
    }

    /// <summary>An editor holding an edit value; GetOwnerEdit finds the editor around an element.</summary>
    public class BaseEdit : Control, IBaseEdit
    {
        public static readonly DependencyProperty EditValueProperty = DependencyProperty.Register(
            nameof(EditValue), typeof(object), typeof(BaseEdit), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public object EditValue
        {
            get => GetValue(EditValueProperty);
            set => SetValue(EditValueProperty, value);
        }

        public static BaseEdit GetOwnerEdit(DependencyObject element) => LayoutHelper.FindParentObject<BaseEdit>(element);
    }
}
