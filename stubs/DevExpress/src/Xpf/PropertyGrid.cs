// Stand-in for DevExpress.Xpf.PropertyGrid: the property grid control showing the selected objects'
// rows, each row's data and its property definition.
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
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

    /// <summary>
    /// Lists the properties of the selected object, or those the selected objects share (with their
    /// value where all agree), following changes to SelectedObjects; InvalidateProperty re-reads one.
    /// </summary>
    public class PropertyGridControl : ItemsControl
    {
        public static readonly DependencyProperty SelectedObjectProperty = DependencyProperty.Register(
            nameof(SelectedObject), typeof(object), typeof(PropertyGridControl), new PropertyMetadata(null, (d, e) => ((PropertyGridControl)d).Refresh()));
        public static readonly DependencyProperty SelectedObjectsProperty = DependencyProperty.Register(
            nameof(SelectedObjects), typeof(IEnumerable), typeof(PropertyGridControl), new PropertyMetadata(null, (d, e) => ((PropertyGridControl)d).OnSelectedObjectsChanged(e)));

        public object SelectedObject
        {
            get => GetValue(SelectedObjectProperty);
            set => SetValue(SelectedObjectProperty, value);
        }

        public IEnumerable SelectedObjects
        {
            get => (IEnumerable)GetValue(SelectedObjectsProperty);
            set => SetValue(SelectedObjectsProperty, value);
        }

        public void InvalidateProperty(string propertyName)
        {
            foreach (var item in Items)
            {
                if (item is FrameworkElement row && row.Tag as string == propertyName)
                {
                    var binding = BindingOperations.GetBindingExpression(row, ContentControl.ContentProperty);
                    if (binding == null)
                    {
                        Refresh();
                        return;
                    }
                    binding.UpdateTarget();
                }
            }
        }

        private void OnSelectedObjectsChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue is INotifyCollectionChanged oldObjects)
            {
                oldObjects.CollectionChanged -= OnSelectedObjectsCollectionChanged;
            }
            if (e.NewValue is INotifyCollectionChanged newObjects)
            {
                newObjects.CollectionChanged += OnSelectedObjectsCollectionChanged;
            }
            Refresh();
        }

        private void OnSelectedObjectsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => Refresh();

        private void Refresh()
        {
            Items.Clear();
            var objects = (SelectedObjects?.Cast<object>() ?? new[] { SelectedObject }).Where(o => o != null).ToList();
            if (objects.Count == 0)
            {
                return;
            }
            foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(objects[0]))
            {
                var shared = objects.Select(o => TypeDescriptor.GetProperties(o).Find(property.Name, false)).ToList();
                if (shared.Contains(null))
                {
                    continue;
                }
                var row = new HeaderedContentControl { Header = property.DisplayName, Tag = property.Name, DataContext = objects[0] };
                if (objects.Count == 1)
                {
                    // Rows only display values in this stub: a single object gets a one-way
                    // binding, and several objects get a fixed value with no binding, so
                    // InvalidateProperty rebuilds every row for them. The DevExpress property grid
                    // lets the user edit the values.
                    row.SetBinding(ContentControl.ContentProperty, new Binding(property.Name) { Mode = BindingMode.OneWay });
                }
                else
                {
                    var values = shared.Select((p, i) => p.GetValue(objects[i])).Distinct().ToList();
                    row.Content = values.Count == 1 ? values[0] : null;
                }
                Items.Add(row);
            }
        }
    }
}
