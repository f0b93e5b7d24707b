// Stand-in for DevExpress.Xpf.PropertyGrid: the property grid control showing the selected object's
// rows, each row's data and its property definition.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace DevExpress.Xpf.PropertyGrid
{
    public class PropertyDefinitionBase : FrameworkContentElement
    {
    }

    public class RowData
    {
        public RowData(PropertyDefinitionBase definition)
        {
            Definition = definition;
        }

        public PropertyDefinitionBase Definition { get; }
    }

    /// <summary>Lists the selected object's properties; InvalidateProperty re-reads one of them.</summary>
    public class PropertyGridControl : ItemsControl
    {
        public static readonly DependencyProperty SelectedObjectProperty = DependencyProperty.Register(
            nameof(SelectedObject), typeof(object), typeof(PropertyGridControl), new PropertyMetadata(null, (d, e) => ((PropertyGridControl)d).Refresh()));

        public object SelectedObject
        {
            get => GetValue(SelectedObjectProperty);
            set => SetValue(SelectedObjectProperty, value);
        }

        public void InvalidateProperty(string propertyName)
        {
            foreach (var item in Items)
            {
                if (item is FrameworkElement row && row.Tag as string == propertyName)
                {
                    BindingOperations.GetBindingExpression(row, ContentControl.ContentProperty)?.UpdateTarget();
                }
            }
        }

        private void Refresh()
        {
            Items.Clear();
            if (SelectedObject == null)
            {
                return;
            }
            foreach (System.ComponentModel.PropertyDescriptor property in System.ComponentModel.TypeDescriptor.GetProperties(SelectedObject))
            {
                var row = new HeaderedContentControl { Header = property.DisplayName, Tag = property.Name, DataContext = SelectedObject };
                row.SetBinding(ContentControl.ContentProperty, new Binding(property.Name) { Mode = BindingMode.OneWay });
                Items.Add(row);
            }
        }
    }
}
