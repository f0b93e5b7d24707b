// Stand-in for DevExpress.Xpf.Docking: the dock layout manager and its layout items and groups, as
// plain WPF content controls. A group stacks its items; a tabbed or document group shows them as tabs.
// Clicking or focusing into a panel or document makes it the manager's active item.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using DevExpress.Xpf.Docking.Base;

namespace DevExpress.Xpf.Docking
{
    public class BaseLayoutItem : ContentControl
    {
        public static readonly DependencyProperty CaptionProperty =
            DependencyProperty.Register(nameof(Caption), typeof(object), typeof(BaseLayoutItem));
        public static readonly DependencyProperty IsActiveProperty = DependencyProperty.Register(
            nameof(IsActive), typeof(bool), typeof(BaseLayoutItem),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((BaseLayoutItem)d).OnIsActiveChanged()));

        public object Caption
        {
            get => GetValue(CaptionProperty);
            set => SetValue(CaptionProperty, value);
        }

        /// <summary>Whether it is its manager's active item; setting it activates it, in place of the one before.</summary>
        public bool IsActive
        {
            get => (bool)GetValue(IsActiveProperty);
            set => SetValue(IsActiveProperty, value);
        }

        private void OnIsActiveChanged()
        {
            var manager = DockLayoutManager.GetManager(this);
            if (IsActive)
            {
                manager?.Activate(this);
            }
            else if (manager?.ActiveDockItem == this)
            {
                manager.Activate(null);
            }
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
                Activate(value);
                value?.Focus();
            }
        }

        public event ShowingDockHintsEventHandler ShowingDockHints;

        /// <summary>The manager whose layout holds the element (the nearest one around it).</summary>
        internal static DockLayoutManager GetManager(DependencyObject element)
        {
            for (var parent = GetParent(element); parent != null; parent = GetParent(parent))
            {
                if (parent is DockLayoutManager manager)
                {
                    return manager;
                }
            }
            return null;
        }

        /// <summary>Makes the item active (its tab selected) and the one active before inactive.</summary>
        internal void Activate(BaseLayoutItem item)
        {
            var previous = _activeDockItem;
            _activeDockItem = item;
            if (previous != null && previous != item)
            {
                previous.IsActive = false;
            }
            if (item != null)
            {
                item.IsActive = true;
                if (item.Parent is TabItem tab && tab.Parent is TabControl tabs)
                {
                    tabs.SelectedItem = tab;
                }
            }
        }

        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDown(e);
            ActivateItemAt(e.OriginalSource as DependencyObject);
        }

        protected override void OnPreviewGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnPreviewGotKeyboardFocus(e);
            ActivateItemAt(e.NewFocus as DependencyObject);
        }

        private static DependencyObject GetParent(DependencyObject element) =>
            (element is Visual ? VisualTreeHelper.GetParent(element) : null) ?? LogicalTreeHelper.GetParent(element);

        /// <summary>Activates this manager's panel or document around the element (or whose tab it is).</summary>
        private void ActivateItemAt(DependencyObject element)
        {
            for (var current = element; current != null && current != this; current = GetParent(current))
            {
                var item = current as BaseLayoutItem ?? (current as TabItem)?.Content as BaseLayoutItem;
                if (item != null && !(item is LayoutGroup) && GetManager(item) == this)
                {
                    Activate(item);
                    return;
                }
            }
        }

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
