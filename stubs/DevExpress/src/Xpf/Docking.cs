// Stand-in for DevExpress.Xpf.Docking: the dock layout manager and its layout items and groups, as
// plain WPF content controls. A group stacks its items; a tabbed or document group shows them as tabs.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using DevExpress.Xpf.Docking.Base;

namespace DevExpress.Xpf.Docking
{
    public class BaseLayoutItem : ContentControl
    {
        public static readonly DependencyProperty CaptionProperty =
            DependencyProperty.Register(nameof(Caption), typeof(object), typeof(BaseLayoutItem));

        public object Caption
        {
            get => GetValue(CaptionProperty);
            set => SetValue(CaptionProperty, value);
        }
    }

    public class LayoutPanel : BaseLayoutItem
    {
    }

    public class DocumentPanel : LayoutPanel
    {
    }

    [ContentProperty(nameof(Items))]
    public class LayoutGroup : BaseLayoutItem
    {
        public LayoutGroup()
        {
            Items.CollectionChanged += (s, e) => Content = CreateHost();
            Content = CreateHost();
        }

        public ObservableCollection<BaseLayoutItem> Items { get; } = new ObservableCollection<BaseLayoutItem>();

        public Orientation Orientation { get; set; }

        public bool HasSingleItem => Items.Count == 1;

        /// <summary>The view of a module injected into this group without a view type of its own.</summary>
        public DataTemplate ItemContentTemplate { get; set; }

        public int SelectedTabIndex
        {
            get => (Content as TabControl)?.SelectedIndex ?? -1;
            set
            {
                if (Content is TabControl tabs)
                {
                    tabs.SelectedIndex = value;
                }
            }
        }

        protected virtual bool ShowsTabs => false;

        private FrameworkElement CreateHost()
        {
            (Content as Panel)?.Children.Clear();
            foreach (var tab in (Content as TabControl)?.Items.OfType<TabItem>() ?? Enumerable.Empty<TabItem>())
            {
                tab.Content = null;
            }
            if (ShowsTabs)
            {
                var tabs = new TabControl();
                foreach (var item in Items)
                {
                    var tab = new TabItem { Content = item };
                    tab.SetBinding(HeaderedContentControl.HeaderProperty, new Binding(nameof(Caption)) { Source = item });
                    tabs.Items.Add(tab);
                }
                return tabs;
            }
            var grid = new System.Windows.Controls.Grid();
            for (var i = 0; i < Items.Count; i++)
            {
                if (Orientation == Orientation.Horizontal)
                {
                    grid.ColumnDefinitions.Add(new ColumnDefinition());
                    System.Windows.Controls.Grid.SetColumn(Items[i], i);
                }
                else
                {
                    grid.RowDefinitions.Add(new RowDefinition());
                    System.Windows.Controls.Grid.SetRow(Items[i], i);
                }
                grid.Children.Add(Items[i]);
            }
            return grid;
        }
    }

    public class TabbedGroup : LayoutGroup
    {
        protected override bool ShowsTabs => true;
    }

    public class DocumentGroup : LayoutGroup
    {
        protected override bool ShowsTabs => true;
    }

    /// <summary>
    /// Shows its root group. Setting the active item selects its tab and focuses it. Items are not
    /// dragged between groups here, so ShowingDockHints is never raised.
    /// </summary>
    [ContentProperty(nameof(LayoutRoot))]
    public class DockLayoutManager : ContentControl
    {
        private BaseLayoutItem _activeDockItem;

        public LayoutGroup LayoutRoot
        {
            get => Content as LayoutGroup;
            set => Content = value;
        }

        public BaseLayoutItem ActiveDockItem
        {
            get => _activeDockItem;
            set
            {
                _activeDockItem = value;
                if (value?.Parent is TabItem tab && tab.Parent is TabControl tabs)
                {
                    tabs.SelectedItem = tab;
                }
                value?.Focus();
            }
        }

        public event ShowingDockHintsEventHandler ShowingDockHints;

        public BaseLayoutItem[] GetItems()
        {
            var items = new List<BaseLayoutItem>();
            void Collect(LayoutGroup group)
            {
                foreach (var item in group.Items)
                {
                    items.Add(item);
                    if (item is LayoutGroup child)
                    {
                        Collect(child);
                    }
                }
            }
            if (LayoutRoot != null)
            {
                items.Add(LayoutRoot);
                Collect(LayoutRoot);
            }
            return items.ToArray();
        }
    }
}
