// Stand-in for DevExpress.Xpf.Bars: bar manager, bar items, item links, toolbars and popup menus,
// as plain WPF elements. A link finds its item by name in the XAML name scope and shows it as a button.
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;

namespace DevExpress.Xpf.Bars
{
    public interface IBarItem
    {
    }

    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    public class ItemClickEventArgs : RoutedEventArgs
    {
    }

    public class BarItem : FrameworkContentElement, IBarItem
    {
        public static readonly DependencyProperty ContentProperty =
            DependencyProperty.Register(nameof(Content), typeof(object), typeof(BarItem));

        public object Content
        {
            get => GetValue(ContentProperty);
            set => SetValue(ContentProperty, value);
        }

        public event ItemClickEventHandler ItemClick;

        internal virtual void PerformClick(BarItemLink link)
        {
            ItemClick?.Invoke(this, new ItemClickEventArgs());
        }

        internal void Adopt(DependencyObject child) => AddLogicalChild(child);
    }

    public class BarButtonItem : BarItem
    {
    }

    public class BarCheckItem : BarItem
    {
    }

    /// <summary>Items and links placed inside a sub item open as a menu when it is clicked.</summary>
    [ContentProperty(nameof(ItemLinks))]
    public class BarSubItem : BarItem
    {
        public BarSubItem()
        {
            ItemLinks.CollectionChanged += (s, e) => e.NewItems?.OfType<DependencyObject>().ToList().ForEach(Adopt);
        }

        public ObservableCollection<IBarItem> ItemLinks { get; } = new ObservableCollection<IBarItem>();

        internal override void PerformClick(BarItemLink link)
        {
            base.PerformClick(link);
            var menu = new ContextMenu { PlacementTarget = link?.LinkControl, Placement = PlacementMode.Bottom };
            foreach (var entry in ItemLinks)
            {
                menu.Items.Add(BarItemLink.For(entry, this).CreateMenuItem());
            }
            menu.IsOpen = true;
        }
    }

    /// <summary>A container of links; here it opens them as a menu like a sub item.</summary>
    public class BarLinkContainerItem : BarSubItem
    {
    }

    public class BarItemLink : FrameworkContentElement, IBarItem
    {
        private BarItem _item;
        private BarItemLinkControl _linkControl;

        public string BarItemName { get; set; }

        public BarItem Item => _item ?? (_item = FindItem());

        public object ActualContent => Item?.Content;

        public Control LinkControl => _linkControl ?? (_linkControl = new BarItemLinkControl(this));

        /// <summary>Where the item name is looked up: the element showing the link, then the link's own parents.</summary>
        internal DependencyObject Scope { get; set; }

        /// <summary>The entry itself when it is a link, else a new link to the entry (an item).</summary>
        internal static BarItemLink For(IBarItem entry, DependencyObject scope)
        {
            var link = entry as BarItemLink ?? new BarItemLink { _item = (BarItem)entry };
            link.Scope = link.Scope ?? scope;
            return link;
        }

        internal MenuItem CreateMenuItem()
        {
            var menuItem = new MenuItem { Header = ActualContent };
            menuItem.Click += (s, e) => Item?.PerformClick(this);
            return menuItem;
        }

        private BarItem FindItem() => FindByName(Scope, BarItemName) ?? FindByName(this, BarItemName);

        private static BarItem FindByName(DependencyObject start, string name)
        {
            if (name == null)
            {
                return null;
            }
            for (var current = start; current != null; current = LogicalTreeHelper.GetParent(current))
            {
                var found = (current as FrameworkElement)?.FindName(name) ?? (current as FrameworkContentElement)?.FindName(name);
                if (found is BarItem item)
                {
                    return item;
                }
            }
            return null;
        }
    }

    public class BarButtonItemLink : BarItemLink
    {
    }

    public class BarCheckItemLink : BarItemLink
    {
    }

    public class BarSubItemLink : BarItemLink
    {
    }

    public interface IBarItemLinkControl
    {
        event RoutedEventHandler Click;
    }

    /// <summary>Shows a link's item content and raises Click when pressed with the left button.</summary>
    public class BarItemLinkControl : ContentControl, IBarItemLinkControl
    {
        public static readonly RoutedEvent ClickEvent = EventManager.RegisterRoutedEvent(
            "Click", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(BarItemLinkControl));

        private readonly BarItemLink _link;

        public BarItemLinkControl(BarItemLink link)
        {
            _link = link;
            Focusable = true;
            Loaded += (s, e) => Content = _link.ActualContent;
        }

        public event RoutedEventHandler Click
        {
            add => AddHandler(ClickEvent, value);
            remove => RemoveHandler(ClickEvent, value);
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            RaiseEvent(new RoutedEventArgs(ClickEvent, this));
            _link.Item?.PerformClick(_link);
        }
    }

    /// <summary>Shows its items and links as buttons on a WPF tool bar.</summary>
    [ContentProperty(nameof(Items))]
    public class ToolBarControl : ContentControl
    {
        private readonly ToolBar _toolBar = new ToolBar();

        public ToolBarControl()
        {
            Content = _toolBar;
            Items.CollectionChanged += OnItemsChanged;
        }

        public string Caption { get; set; }

        public ObservableCollection<IBarItem> Items { get; } = new ObservableCollection<IBarItem>();

        private void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            _toolBar.Items.Clear();
            foreach (var entry in Items)
            {
                if (entry is BarItem item && item.Parent == null)
                {
                    AddLogicalChild(item);
                }
                _toolBar.Items.Add(BarItemLink.For(entry, this).LinkControl);
            }
        }
    }

    /// <summary>A bar's items and links, shown by the bar manager as a tool bar above its content.</summary>
    [ContentProperty(nameof(ItemLinks))]
    public class Bar : FrameworkContentElement
    {
        public ObservableCollection<IBarItem> ItemLinks { get; } = new ObservableCollection<IBarItem>();
    }

    /// <summary>A context menu built from its links each time it opens.</summary>
    [ContentProperty(nameof(ItemLinks))]
    public class PopupMenu : ContextMenu
    {
        public ObservableCollection<IBarItem> ItemLinks { get; } = new ObservableCollection<IBarItem>();

        protected override void OnOpened(RoutedEventArgs e)
        {
            Items.Clear();
            foreach (var entry in ItemLinks)
            {
                Items.Add(BarItemLink.For(entry, PlacementTarget as FrameworkElement).CreateMenuItem());
            }
            base.OnOpened(e);
        }
    }

    /// <summary>Holds the bar items (its logical children) and shows its bars above its content.</summary>
    public class BarManager : ContentControl
    {
        public static readonly DependencyProperty DXContextMenuProperty = DependencyProperty.RegisterAttached(
            "DXContextMenu", typeof(PopupMenu), typeof(BarManager),
            new PropertyMetadata(null, (d, e) => ((FrameworkElement)d).ContextMenu = (PopupMenu)e.NewValue));

        public BarManager()
        {
            Items.CollectionChanged += (s, e) => e.NewItems?.OfType<BarItem>().ToList().ForEach(AddLogicalChild);
            Bars.CollectionChanged += (s, e) => e.NewItems?.OfType<Bar>().ToList().ForEach(AddLogicalChild);
            Loaded += (s, e) => ShowBars();
        }

        public ObservableCollection<BarItem> Items { get; } = new ObservableCollection<BarItem>();

        public ObservableCollection<Bar> Bars { get; } = new ObservableCollection<Bar>();

        public bool CreateStandardLayout { get; set; } = true;

        public static PopupMenu GetDXContextMenu(DependencyObject element) => (PopupMenu)element.GetValue(DXContextMenuProperty);

        public static void SetDXContextMenu(DependencyObject element, PopupMenu value) => element.SetValue(DXContextMenuProperty, value);

        private void ShowBars()
        {
            if (Bars.Count == 0 || Content is DockPanel panel && panel.Tag == this)
            {
                return;
            }
            var content = Content;
            var dock = new DockPanel { Tag = this };
            Content = dock;
            foreach (var bar in Bars)
            {
                var toolBar = new ToolBarControl();
                DockPanel.SetDock(toolBar, Dock.Top);
                dock.Children.Add(toolBar);
                foreach (var entry in bar.ItemLinks)
                {
                    toolBar.Items.Add(entry is BarItem item ? BarItemLink.For(item, this) : entry);
                }
            }
            dock.Children.Add(content as UIElement ?? new ContentPresenter { Content = content });
        }
    }
}
