// Stand-in for DevExpress.Xpf.Bars: bar manager, bar items, item links, toolbars and popup menus,
// as plain WPF elements. A link finds its item by name in the XAML name scope and shows it as a button;
// clicking it runs the item's command, and the item is enabled as the command's CanExecute says.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;

namespace DevExpress.Xpf.Bars
{
    public interface IBarItem
    {
    }

    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    /// <summary>
    /// These arguments carry no Item or Link in this stub, unlike the DevExpress
    /// ItemClickEventArgs, which has both. Handlers have to use the sender to find the item.
    /// </summary>
    public class ItemClickEventArgs : RoutedEventArgs
    {
    }

    public class BarItem : FrameworkContentElement, IBarItem
    {
        public static readonly DependencyProperty ContentProperty =
            DependencyProperty.Register(nameof(Content), typeof(object), typeof(BarItem));

        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register(nameof(Command), typeof(ICommand), typeof(BarItem), new PropertyMetadata(null, OnCommandChanged));

        public static readonly DependencyProperty CommandParameterProperty =
            DependencyProperty.Register(nameof(CommandParameter), typeof(object), typeof(BarItem), new PropertyMetadata(null, (d, e) => d.CoerceValue(IsEnabledProperty)));

        /// <summary>Held here because CommandManager.RequerySuggested holds its handlers weakly.</summary>
        private readonly EventHandler _canExecuteChanged;

        public BarItem()
        {
            _canExecuteChanged = (s, e) => CoerceValue(IsEnabledProperty);
        }

        public object Content
        {
            get => GetValue(ContentProperty);
            set => SetValue(ContentProperty, value);
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }

        public event ItemClickEventHandler ItemClick;

        protected override bool IsEnabledCore => base.IsEnabledCore && (Command?.CanExecute(CommandParameter) ?? true);

        internal virtual void PerformClick(BarItemLink link)
        {
            ItemClick?.Invoke(this, new ItemClickEventArgs());
            if (Command?.CanExecute(CommandParameter) == true)
            {
                Command.Execute(CommandParameter);
            }
        }

        private static void OnCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var item = (BarItem)d;
            if (e.OldValue is ICommand oldCommand)
            {
                oldCommand.CanExecuteChanged -= item._canExecuteChanged;
            }
            if (e.NewValue is ICommand newCommand)
            {
                newCommand.CanExecuteChanged += item._canExecuteChanged;
            }
            item.CoerceValue(IsEnabledProperty);
        }

        internal void Adopt(DependencyObject child) => AddLogicalChild(child);
    }

    public class BarButtonItem : BarItem
    {
    }

    public class BarCheckItem : BarItem
    {
        public static readonly DependencyProperty IsCheckedProperty =
            DependencyProperty.Register(nameof(IsChecked), typeof(bool?), typeof(BarCheckItem), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public bool? IsChecked
        {
            get => (bool?)GetValue(IsCheckedProperty);
            set => SetValue(IsCheckedProperty, value);
        }

        internal override void PerformClick(BarItemLink link)
        {
            SetCurrentValue(IsCheckedProperty, IsChecked != true);
            base.PerformClick(link);
        }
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

        protected override IEnumerator LogicalChildren => AdoptedChildren.Of(this, base.LogicalChildren, ItemLinks);

        internal override void PerformClick(BarItemLink link)
        {
            base.PerformClick(link);
            var menu = new ContextMenu { PlacementTarget = link?.LinkControl, Placement = PlacementMode.Bottom };
            AddMenuItems(menu.Items);
            menu.IsOpen = true;
        }

        internal void AddMenuItems(ItemCollection menuItems)
        {
            foreach (var entry in GetEntries())
            {
                menuItems.Add(BarItemLink.For(entry, this).CreateMenuItem());
            }
        }

        internal virtual IEnumerable<IBarItem> GetEntries() => ItemLinks;
    }

    /// <summary>
    /// A container of links; here it opens them as a menu like a sub item. After its own links it
    /// shows one item for each entry of ItemLinksSource, made anew each time from ItemTemplate (a
    /// ContentControl holding the item) with the entry as the item's DataContext.
    /// </summary>
    public class BarLinkContainerItem : BarSubItem
    {
        public static readonly DependencyProperty ItemLinksSourceProperty =
            DependencyProperty.Register(nameof(ItemLinksSource), typeof(IEnumerable), typeof(BarLinkContainerItem));

        private readonly List<BarItem> _sourceItems = new List<BarItem>();

        public IEnumerable ItemLinksSource
        {
            get => (IEnumerable)GetValue(ItemLinksSourceProperty);
            set => SetValue(ItemLinksSourceProperty, value);
        }

        public DataTemplate ItemTemplate { get; set; }

        protected override IEnumerator LogicalChildren => AdoptedChildren.Of(this, base.LogicalChildren, _sourceItems);

        internal override IEnumerable<IBarItem> GetEntries()
        {
            _sourceItems.ForEach(RemoveLogicalChild);
            _sourceItems.Clear();
            foreach (var entry in ItemLinksSource?.Cast<object>() ?? Enumerable.Empty<object>())
            {
                var holder = (ContentControl)ItemTemplate.LoadContent();
                var item = (BarItem)holder.Content;
                holder.Content = null;
                item.DataContext = entry;
                Adopt(item);
                _sourceItems.Add(item);
            }
            return ItemLinks.Concat(_sourceItems);
        }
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

        /// <summary>A menu item for the item; a sub item's links become its sub menu.</summary>
        internal MenuItem CreateMenuItem()
        {
            var menuItem = new MenuItem { Header = ActualContent, IsEnabled = Item?.IsEnabled ?? true };
            if (Item is BarSubItem subItem)
            {
                subItem.AddMenuItems(menuItem.Items);
            }
            else
            {
                menuItem.Click += (s, e) => Item?.PerformClick(this);
            }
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
            Loaded += (s, e) =>
            {
                Content = _link.ActualContent;
                if (_link.Item != null)
                {
                    SetBinding(IsEnabledProperty, new Binding(nameof(IsEnabled)) { Source = _link.Item });
                }
            };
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

        protected override IEnumerator LogicalChildren => AdoptedChildren.Of(this, base.LogicalChildren, Items);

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

    /// <summary>A bar's items and links (its logical children), shown by the bar manager as a tool bar above its content.</summary>
    [ContentProperty(nameof(ItemLinks))]
    public class Bar : FrameworkContentElement
    {
        public Bar()
        {
            ItemLinks.CollectionChanged += (s, e) => e.NewItems?.OfType<DependencyObject>().ToList().ForEach(AddLogicalChild);
        }

        public string Caption { get; set; }

        public ObservableCollection<IBarItem> ItemLinks { get; } = new ObservableCollection<IBarItem>();

        protected override IEnumerator LogicalChildren => AdoptedChildren.Of(this, base.LogicalChildren, ItemLinks);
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

        /// <summary>
        /// This stub never reads CreateStandardLayout and always docks the bars at the top. In
        /// DevExpress, setting it to false leaves out the standard bar containers.
        /// </summary>
        public bool CreateStandardLayout { get; set; } = true;

        protected override IEnumerator LogicalChildren => AdoptedChildren.Of(this, base.LogicalChildren, Items.Cast<object>().Concat(Bars));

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
                var toolBar = new ToolBarControl { Caption = bar.Caption };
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

    /// <summary>
    /// A bar element's logical children: what its base class enumerates, then the entries it has adopted
    /// (AddLogicalChild) and not released, so that inherited values such as DataContext reach them.
    /// </summary>
    internal static class AdoptedChildren
    {
        internal static IEnumerator Of(DependencyObject parent, IEnumerator baseChildren, IEnumerable entries)
        {
            while (baseChildren?.MoveNext() == true)
            {
                yield return baseChildren.Current;
            }
            foreach (var child in entries.OfType<DependencyObject>().Where(c => LogicalTreeHelper.GetParent(c) == parent))
            {
                yield return child;
            }
        }
    }
}
