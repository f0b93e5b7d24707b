// Stand-in for DevExpress.Xpf.Grid: grid and tree list controls, their views, columns and nodes, as
// plain WPF controls. A tree list view shows its nodes in a WPF TreeView, a row a node with a cell a
// column; it takes its nodes from the control's ItemsSource (children from its ChildNodesSelector) or
// from code, keeps its selection in step with the control's SelectedItems and CurrentItem, edits a
// cell in a text box, and raises the record drag-and-drop events.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Threading;
using DevExpress.Data.TreeList;
using DevExpress.Utils;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Core.Native;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Grid.TreeList;

namespace DevExpress.Xpf.Grid
{
    /// <summary>
    /// Imitates the DevExpress grid and tree list with plain WPF controls. A TreeListControl gets a
    /// TreeListView that shows TreeListNode objects in a WPF TreeView, one horizontal row of text
    /// cells per node, each bound to a column's field. The nodes come from the control's
    /// ItemsSource and their children from ChildNodesSelector, and observable sources are watched
    /// so nodes are added and removed as items change. The view copies its selection into the
    /// control's SelectedItems and CurrentItem, edits a cell in a text box, and raises the record
    /// drag-and-drop events from WPF drag and drop.
    /// </summary>
    public interface IChildNodesSelector
    {
        IEnumerable SelectChildren(object item);
    }

    public class ColumnBase : FrameworkContentElement
    {
        public static readonly DependencyProperty FieldNameProperty =
            DependencyProperty.Register(nameof(FieldName), typeof(string), typeof(ColumnBase));

        public string FieldName
        {
            get => (string)GetValue(FieldNameProperty);
            set => SetValue(FieldNameProperty, value);
        }

        public DefaultBoolean AllowEditing { get; set; } = DefaultBoolean.Default;

        public ColumnSortMode SortMode { get; set; }

        public ColumnSortOrder SortOrder { get; set; }

        public BaseEditSettings ActualEditSettings { get; } = new BaseEditSettings();
    }

    public class GridColumnBase : ColumnBase
    {
    }

    public class TreeListColumn : GridColumnBase
    {
    }

    public class GridColumn : GridColumnBase
    {
    }

    /// <summary>
    /// Only Default and Custom exist in this stub; DevExpress's ColumnSortMode also has Value and
    /// DisplayText.
    /// </summary>
    public enum ColumnSortMode
    {
        Default,
        Custom
    }

    /// <summary>
    /// Only None and Ascending exist in this stub; DevExpress's ColumnSortOrder also has
    /// Descending.
    /// </summary>
    public enum ColumnSortOrder
    {
        None,
        Ascending
    }

    public class ColumnCollection<TColumn> : ObservableCollection<TColumn> where TColumn : ColumnBase
    {
        public TColumn this[string fieldName] => this.FirstOrDefault(c => c.FieldName == fieldName);
    }

    /// <summary>
    /// Shows its view; holds the items, the columns (or makes one from the template for each item of
    /// ColumnsSource), the current column, and the selected and current items the view keeps in step.
    /// </summary>
    public abstract class DataControlBase : ContentControl
    {
        public static readonly DependencyProperty ViewProperty = DependencyProperty.Register(
            "View", typeof(DataViewBase), typeof(DataControlBase), new PropertyMetadata(null, (d, e) => ((DataControlBase)d).OnViewChanged(e)));
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(
            nameof(ItemsSource), typeof(object), typeof(DataControlBase), new PropertyMetadata(null, (d, e) => ((DataControlBase)d).TreeView?.OnItemsSourceChanged()));
        public static readonly DependencyProperty SelectedItemsProperty = DependencyProperty.Register(
            nameof(SelectedItems), typeof(IList), typeof(DataControlBase), new PropertyMetadata(null, (d, e) => ((DataControlBase)d).OnSelectedItemsChanged(e)));
        public static readonly DependencyProperty CurrentItemProperty = DependencyProperty.Register(
            nameof(CurrentItem), typeof(object), typeof(DataControlBase),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((DataControlBase)d).TreeView?.FocusItem(e.NewValue)));
        public static readonly DependencyProperty ColumnsSourceProperty = DependencyProperty.Register(
            nameof(ColumnsSource), typeof(IEnumerable), typeof(DataControlBase), new PropertyMetadata(null, (d, e) => ((DataControlBase)d).GenerateColumns()));

        public object ItemsSource
        {
            get => GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public IList SelectedItems
        {
            get => (IList)GetValue(SelectedItemsProperty);
            set => SetValue(SelectedItemsProperty, value);
        }

        public object CurrentItem
        {
            get => GetValue(CurrentItemProperty);
            set => SetValue(CurrentItemProperty, value);
        }

        public IEnumerable ColumnsSource
        {
            get => (IEnumerable)GetValue(ColumnsSourceProperty);
            set => SetValue(ColumnsSourceProperty, value);
        }

        public DataTemplate ColumnGeneratorTemplate { get; set; }

        public ColumnBase CurrentColumn { get; set; }

        public void BeginDataUpdate() => View?.BeginDataUpdate();

        public void EndDataUpdate() => View?.EndDataUpdate();

        public void UnselectAll() => View?.UnselectAll();

        protected DataViewBase View => (DataViewBase)GetValue(ViewProperty);

        internal abstract IList ColumnList { get; }

        private TreeListView TreeView => View as TreeListView;

        /// <summary>A new column becomes a logical child; the first one is current until another is chosen.</summary>
        protected void WatchColumns<TColumn>(ColumnCollection<TColumn> columns) where TColumn : ColumnBase
        {
            columns.CollectionChanged += (s, e) =>
            {
                e.NewItems?.OfType<TColumn>().ToList().ForEach(c => AddLogicalChild(c));
                if (CurrentColumn == null || !columns.Contains(CurrentColumn))
                {
                    CurrentColumn = columns.FirstOrDefault();
                }
                TreeView?.RefreshRows();
            };
        }

        private void OnViewChanged(DependencyPropertyChangedEventArgs e)
        {
            Content = e.NewValue;
            (e.OldValue as TreeListView)?.OnItemsSourceChanged();
            TreeView?.OnItemsSourceChanged();
        }

        private void OnSelectedItemsChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue is INotifyCollectionChanged oldItems)
            {
                oldItems.CollectionChanged -= OnSelectedItemsCollectionChanged;
            }
            if (e.NewValue is INotifyCollectionChanged newItems)
            {
                newItems.CollectionChanged += OnSelectedItemsCollectionChanged;
            }
            TreeView?.SelectItems();
        }

        private void OnSelectedItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => TreeView?.SelectItems();

        private void GenerateColumns()
        {
            ColumnList.Clear();
            foreach (var item in ColumnsSource ?? Enumerable.Empty<object>())
            {
                var column = (ColumnBase)ColumnGeneratorTemplate.LoadContent();
                column.DataContext = item;
                ColumnList.Add(column);
            }
        }
    }

    /// <summary>
    /// Holds the tree list columns; Ctrl+C and Ctrl+V raise CopyingToClipboard and
    /// PastingFromClipboard.
    /// </summary>
    [ContentProperty(nameof(Columns))]
    public class TreeListControl : DataControlBase
    {
        public static readonly RoutedEvent CopyingToClipboardEvent = EventManager.RegisterRoutedEvent(
            "CopyingToClipboard", RoutingStrategy.Bubble, typeof(TreeListCopyingToClipboardEventHandler), typeof(TreeListControl));
        public static readonly RoutedEvent PastingFromClipboardEvent = EventManager.RegisterRoutedEvent(
            "PastingFromClipboard", RoutingStrategy.Bubble, typeof(PastingFromClipboardEventHandler), typeof(TreeListControl));

        public TreeListControl()
        {
            WatchColumns(Columns);
            View = new TreeListView();
        }

        public new TreeListView View
        {
            get => (TreeListView)GetValue(ViewProperty);
            set => SetValue(ViewProperty, value);
        }

        public ColumnCollection<TreeListColumn> Columns { get; } = new ColumnCollection<TreeListColumn>();

        public event TreeListCopyingToClipboardEventHandler CopyingToClipboard
        {
            add => AddHandler(CopyingToClipboardEvent, value);
            remove => RemoveHandler(CopyingToClipboardEvent, value);
        }

        public event PastingFromClipboardEventHandler PastingFromClipboard
        {
            add => AddHandler(PastingFromClipboardEvent, value);
            remove => RemoveHandler(PastingFromClipboardEvent, value);
        }

        public event SelectedItemChangedEventHandler SelectedItemChanged;

        public event TreeListSelectionChangedEventHandler SelectionChanged;

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (!e.Handled && Keyboard.Modifiers == ModifierKeys.Control && (e.Key == Key.C || e.Key == Key.V))
            {
                var args = e.Key == Key.C
                    ? (RoutedEventArgs)new TreeListCopyingToClipboardEventArgs(CopyingToClipboardEvent)
                    : new PastingFromClipboardEventArgs(PastingFromClipboardEvent);
                RaiseEvent(args);
                e.Handled = args.Handled;
            }
        }

        internal override IList ColumnList => Columns;

        internal void OnSelectionChanged()
        {
            SelectedItemChanged?.Invoke(this, new SelectedItemChangedEventArgs());
            SelectionChanged?.Invoke(this, new TreeListSelectionChangedEventArgs());
        }
    }

    [ContentProperty(nameof(Columns))]
    public class GridControl : DataControlBase
    {
        /// <summary>
        /// Only the columns are watched here; no view is created, so View stays null and
        /// BeginDataUpdate, EndDataUpdate and UnselectAll do nothing until one is set. DevExpress
        /// gives a GridControl a TableView by default.
        /// </summary>
        public GridControl()
        {
            WatchColumns(Columns);
        }

        public new DataViewBase View
        {
            get => (DataViewBase)GetValue(ViewProperty);
            set => SetValue(ViewProperty, value);
        }

        public ColumnCollection<GridColumn> Columns { get; } = new ColumnCollection<GridColumn>();

        internal override IList ColumnList => Columns;
    }

    public abstract class DataViewBase : ContentControl
    {
        public static readonly DependencyProperty SearchStringProperty =
            DependencyProperty.Register(nameof(SearchString), typeof(string), typeof(DataViewBase));

        private int _dataUpdateCount;

        public string SearchString
        {
            get => (string)GetValue(SearchStringProperty);
            set => SetValue(SearchStringProperty, value);
        }

        public bool IsEditing { get; protected set; }

        public bool IsSearchPanelVisible { get; set; }

        protected bool IsUpdateLocked => _dataUpdateCount > 0;

        public void BeginDataUpdate() => _dataUpdateCount++;

        public void EndDataUpdate()
        {
            if (_dataUpdateCount > 0 && --_dataUpdateCount == 0)
            {
                OnDataUpdated();
            }
        }

        public void CommitEditing() => CloseEditor();

        public virtual void CloseEditor() => IsEditing = false;

        /// <summary>
        /// Empty in this stub, so a grid view keeps its selection. DevExpress clears it.
        /// </summary>
        public virtual void UnselectAll()
        {
        }

        /// <summary>
        /// Empty in this stub, so a grid view does not scroll. DevExpress brings the row into view.
        /// </summary>
        public virtual void ScrollIntoView(object item)
        {
        }

        protected virtual void OnDataUpdated()
        {
        }
    }

    /// <summary>
    /// Shows its nodes in a WPF TreeView, a row of cells per node: each column's field, or the node
    /// content without columns. The focused node is the TreeView's selected one; Ctrl and Shift
    /// clicks add to the selected nodes.
    /// </summary>
    public class TreeListView : DataViewBase
    {
        public static readonly RoutedEvent NodeChangedEvent = EventManager.RegisterRoutedEvent(
            "NodeChanged", RoutingStrategy.Direct, typeof(TreeListNodeChangedEventHandler), typeof(TreeListView));
        public static readonly DependencyProperty ChildNodesSelectorProperty = DependencyProperty.Register(
            nameof(ChildNodesSelector), typeof(IChildNodesSelector), typeof(TreeListView), new PropertyMetadata(null, (d, e) => ((TreeListView)d).OnItemsSourceChanged()));

        /// <summary>The view a drag started from, while it lasts.</summary>
        private static TreeListView _dragSource;
        private readonly TreeView _treeView = new TreeView();
        private readonly Dictionary<INotifyCollectionChanged, TreeListNodeCollection> _shownCollections = new Dictionary<INotifyCollectionChanged, TreeListNodeCollection>();
        private readonly List<TreeListNode> _selectedNodes = new List<TreeListNode>();
        private TreeListNode _focusedNode;
        private bool _reportingSelection;
        private bool _allowDragDrop;
        private Point? _dragStart;
        private DragDropEffects _dropEffects;
        private TextBox _editor;

        public TreeListView()
        {
            Nodes = new TreeListNodeCollection(this, null);
            var template = new HierarchicalDataTemplate { ItemsSource = new Binding(nameof(TreeListNode.Nodes)) };
            var row = new FrameworkElementFactory(typeof(StackPanel)) { Name = "Row" };
            row.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            row.AddHandler(LoadedEvent, new RoutedEventHandler((s, e) => BuildRow((StackPanel)s)));
            template.VisualTree = row;
            var selected = new DataTrigger { Binding = new Binding(nameof(TreeListNode.IsSelected)), Value = true };
            selected.Setters.Add(new Setter(Panel.BackgroundProperty, new SolidColorBrush(SystemColors.HighlightColor) { Opacity = 0.3 }, "Row"));
            template.Triggers.Add(selected);
            var containerStyle = new Style(typeof(TreeViewItem));
            containerStyle.Setters.Add(new Setter(TreeViewItem.IsExpandedProperty, new Binding(nameof(TreeListNode.IsExpanded)) { Mode = BindingMode.TwoWay }));
            containerStyle.Setters.Add(new Setter(TreeViewItem.IsSelectedProperty, new Binding(nameof(TreeListNode.IsFocused)) { Mode = BindingMode.TwoWay }));
            _treeView.ItemTemplate = template;
            _treeView.ItemContainerStyle = containerStyle;
            _treeView.ItemsSource = Nodes;
            _treeView.SelectedItemChanged += (s, e) => OnNodeClicked(e.NewValue as TreeListNode);
            _treeView.MouseDoubleClick += (s, e) => ShowEditor(false);
            Content = _treeView;
        }

        public TreeListNodeCollection Nodes { get; }

        public IChildNodesSelector ChildNodesSelector
        {
            get => (IChildNodesSelector)GetValue(ChildNodesSelectorProperty);
            set => SetValue(ChildNodesSelectorProperty, value);
        }

        /// <summary>Setting it expands its parents and selects its row.</summary>
        public TreeListNode FocusedNode
        {
            get => _focusedNode;
            set
            {
                if (_focusedNode != null)
                {
                    _focusedNode.IsFocused = false;
                }
                _focusedNode = value;
                if (value != null)
                {
                    for (var parent = value.ParentNode; parent != null; parent = parent.ParentNode)
                    {
                        parent.IsExpanded = true;
                    }
                    value.IsFocused = true;
                    Dispatcher.BeginInvoke((Action)(() => value.Row?.BringIntoView()), DispatcherPriority.Loaded);
                }
            }
        }

        /// <summary>Dragging selected rows, and dropping on rows, raise the record drag-and-drop events.</summary>
        public bool AllowDragDrop
        {
            get => _allowDragDrop;
            set => AllowDrop = _allowDragDrop = value;
        }

        public event TreeListShowingEditorEventHandler ShowingEditor;
        public event TreeListEditorEventHandler ShownEditor;
        public event TreeListEditorEventHandler HiddenEditor;
        public event TreeListCustomColumnSortEventHandler CustomColumnSort;
        public event TreeListNodeAllowEventHandler NodeExpanding;
        public event EventHandler<TreeListCellValidationEventArgs> ValidateCell;
        public event EventHandler<StartRecordDragEventArgs> StartRecordDrag;
        public event EventHandler<DragRecordOverEventArgs> DragRecordOver;
        public event EventHandler<DropRecordEventArgs> DropRecord;
        public event EventHandler<CompleteRecordDragDropEventArgs> CompleteRecordDragDrop;

        public event TreeListNodeChangedEventHandler NodeChanged
        {
            add => AddHandler(NodeChangedEvent, value);
            remove => RemoveHandler(NodeChangedEvent, value);
        }

        private DataControlBase DataControl => Parent as DataControlBase;

        public void ExpandAllNodes() => SetExpanded(true);

        public void CollapseAllNodes() => SetExpanded(false);

        /// <summary>Asks ShowingEditor first, then edits the focused row's current column in a text box.</summary>
        public void ShowEditor(bool selectAll)
        {
            var column = DataControl?.CurrentColumn;
            var cell = FocusedNode?.Row?.Children.OfType<TextBlock>().FirstOrDefault(c => c.Tag == column);
            if (cell == null || IsEditing)
            {
                return;
            }
            var args = new TreeListShowingEditorEventArgs { Cancel = column.AllowEditing == DefaultBoolean.False };
            ShowingEditor?.Invoke(this, args);
            if (args.Cancel)
            {
                return;
            }
            IsEditing = true;
            // Every cell is edited in a plain TextBox here, whatever the column's edit settings.
            // DevExpress shows the editor those settings describe.
            var editor = _editor = new TextBox { Text = cell.Text, Tag = column, MinWidth = 80 };
            editor.KeyDown += (s, e) =>
            {
                if (e.Key == Key.Enter && PostEditor() || e.Key == Key.Escape)
                {
                    HideEditor();
                }
                e.Handled = e.Key == Key.Enter || e.Key == Key.Escape;
            };
            editor.LostKeyboardFocus += (s, e) => CloseEditor();
            editor.Loaded += (s, e) =>
            {
                editor.Focus();
                if (selectAll)
                {
                    editor.SelectAll();
                }
            };
            var index = FocusedNode.Row.Children.IndexOf(cell);
            FocusedNode.Row.Children.RemoveAt(index);
            FocusedNode.Row.Children.Insert(index, editor);
            ShownEditor?.Invoke(this, new TreeListEditorEventArgs());
        }

        /// <summary>Keeps a valid edited value, then closes the editor.</summary>
        public override void CloseEditor()
        {
            if (IsEditing)
            {
                PostEditor();
            }
            HideEditor();
        }

        /// <summary>Closes the editor, dropping the edited value.</summary>
        public void HideEditor()
        {
            if (!IsEditing)
            {
                return;
            }
            base.CloseEditor();
            var row = (StackPanel)_editor.Parent;
            _editor = null;
            if (row != null)
            {
                BuildRow(row);
            }
            HiddenEditor?.Invoke(this, new TreeListEditorEventArgs());
        }

        public override void UnselectAll()
        {
            FocusedNode = null;
            SetSelection(Enumerable.Empty<TreeListNode>());
            ReportSelection();
        }

        public void RefreshNodeImage(TreeListNode node) => node.Refresh();

        public override void ScrollIntoView(object item) => FindNode(item)?.Row?.BringIntoView();

        /// <summary>Sorts each level by the custom comparison when a column asks for one.</summary>
        protected override void OnDataUpdated()
        {
            // Only custom sorting is done here, and only when a CustomColumnSort handler is
            // attached. A column with SortMode Default and a sort order is left unsorted, whereas
            // DevExpress sorts it by the field's value.
            var column = DataControl?.ColumnList.OfType<ColumnBase>().FirstOrDefault(c => c.SortMode == ColumnSortMode.Custom && c.SortOrder != ColumnSortOrder.None);
            if (column != null && CustomColumnSort != null)
            {
                Sort(Nodes, column);
            }
        }

        /// <summary>Notes a press on a cell (its column becomes current) or row (a drag may start).</summary>
        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);
            var element = e.OriginalSource as DependencyObject;
            if (LayoutHelper.FindParentObject<TextBlock>(element)?.Tag is ColumnBase column && DataControl != null)
            {
                DataControl.CurrentColumn = column;
            }
            _dragStart = NodeAt(element) != null && !IsEditing ? e.GetPosition(this) : (Point?)null;
        }

        /// <summary>Past the drag distance, drags the selected rows' records if StartRecordDrag allows it.</summary>
        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            base.OnPreviewMouseMove(e);
            if (!AllowDragDrop || _dragStart == null || e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }
            var moved = e.GetPosition(this) - _dragStart.Value;
            if (Math.Abs(moved.X) < SystemParameters.MinimumHorizontalDragDistance && Math.Abs(moved.Y) < SystemParameters.MinimumVerticalDragDistance)
            {
                return;
            }
            _dragStart = null;
            var records = _selectedNodes.Select(n => n.Content).ToArray();
            if (records.Length == 0)
            {
                return;
            }
            var start = new StartRecordDragEventArgs(records);
            StartRecordDrag?.Invoke(this, start);
            if (start.AllowDrag)
            {
                _dragSource = this;
                DragDrop.DoDragDrop(this, start.Data, DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Link);
                _dragSource = null;
                CompleteRecordDragDrop?.Invoke(this, new CompleteRecordDragDropEventArgs());
            }
        }

        protected override void OnDragEnter(DragEventArgs e)
        {
            base.OnDragEnter(e);
            OnDragRecordOver(e);
        }

        protected override void OnDragOver(DragEventArgs e)
        {
            base.OnDragOver(e);
            OnDragRecordOver(e);
        }

        /// <summary>Raises DropRecord where the last DragRecordOver allowed a drop.</summary>
        protected override void OnDrop(DragEventArgs e)
        {
            base.OnDrop(e);
            if (AllowDragDrop && _dropEffects != DragDropEffects.None)
            {
                var args = DragRecordArgs(e, new DropRecordEventArgs());
                DropRecord?.Invoke(this, args);
                e.Effects = args.Effects;
                e.Handled = true;
            }
        }

        internal void OnNodeChanged(TreeListNode node, NodeChangeType changeType)
        {
            RaiseEvent(new TreeListNodeChangedEventArgs(NodeChangedEvent, node, changeType));
            if (changeType == NodeChangeType.Remove)
            {
                OnNodeRemoved(node);
            }
            else if (!IsUpdateLocked)
            {
                OnDataUpdated();
            }
        }

        internal void OnNodeExpanding(TreeListNode node) => NodeExpanding?.Invoke(this, new TreeListNodeAllowEventArgs(node));

        /// <summary>Shows the control's items (none when it has none or this is no longer its view).</summary>
        internal void OnItemsSourceChanged()
        {
            foreach (var shown in _shownCollections.Keys)
            {
                shown.CollectionChanged -= OnShownCollectionChanged;
            }
            _shownCollections.Clear();
            Nodes.Clear();
            if (DataControl?.ItemsSource is IEnumerable items)
            {
                Show(items, Nodes);
            }
        }

        /// <summary>Selects the nodes of the control's selected items, focusing the current item's.</summary>
        internal void SelectItems()
        {
            var items = DataControl?.SelectedItems;
            if (_reportingSelection || items == null)
            {
                return;
            }
            var nodes = AllNodes().Where(n => items.Contains(n.Content)).ToList();
            SetSelection(nodes);
            FocusedNode = nodes.FirstOrDefault(n => n.Content == DataControl.CurrentItem) ?? nodes.FirstOrDefault();
            (DataControl as TreeListControl)?.OnSelectionChanged();
        }

        internal void FocusItem(object item)
        {
            var node = _reportingSelection ? null : FindNode(item);
            if (node != null && node != FocusedNode)
            {
                FocusedNode = node;
            }
        }

        /// <summary>Rebuilds the shown rows, after the columns change.</summary>
        internal void RefreshRows()
        {
            foreach (var node in AllNodes().Where(n => n.Row != null))
            {
                BuildRow(node.Row);
            }
        }

        private void Show(IEnumerable items, TreeListNodeCollection nodes)
        {
            if (items is INotifyCollectionChanged changing)
            {
                _shownCollections[changing] = nodes;
                changing.CollectionChanged += OnShownCollectionChanged;
            }
            Update(nodes, items);
        }

        private void OnShownCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (_shownCollections.TryGetValue((INotifyCollectionChanged)sender, out var nodes))
            {
                Update(nodes, (IEnumerable)sender);
            }
        }

        /// <summary>Removes the nodes of items gone and adds nodes (with their children) for items new.</summary>
        private void Update(TreeListNodeCollection nodes, IEnumerable items)
        {
            var list = items.Cast<object>().ToList();
            foreach (var gone in nodes.Where(n => !list.Any(item => item == n.Content)).ToList())
            {
                foreach (var shown in _shownCollections.Where(pair => IsWithin(pair.Value.Owner, gone)).ToList())
                {
                    shown.Key.CollectionChanged -= OnShownCollectionChanged;
                    _shownCollections.Remove(shown.Key);
                }
                nodes.Remove(gone);
            }
            for (var i = 0; i < list.Count; i++)
            {
                if (!nodes.Any(n => n.Content == list[i]))
                {
                    var node = new TreeListNode { Content = list[i] };
                    nodes.Insert(Math.Min(i, nodes.Count), node);
                    var children = ChildNodesSelector?.SelectChildren(list[i]);
                    if (children != null)
                    {
                        Show(children, node.Nodes);
                    }
                }
            }
        }

        /// <summary>A cell per column showing the node content's field; the content itself without columns.</summary>
        private void BuildRow(StackPanel row)
        {
            var node = (TreeListNode)row.DataContext;
            node.Row = row;
            row.Children.Clear();
            var columns = DataControl?.ColumnList.OfType<ColumnBase>().ToList() ?? new List<ColumnBase>();
            foreach (var column in columns)
            {
                var cell = new TextBlock { Tag = column, Margin = new Thickness(2, 0, 12, 0) };
                cell.SetBinding(TextBlock.TextProperty, new Binding(nameof(TreeListNode.Content) + "." + column.FieldName));
                row.Children.Add(cell);
            }
            if (columns.Count == 0)
            {
                var presenter = new ContentPresenter();
                presenter.SetBinding(ContentPresenter.ContentProperty, new Binding(nameof(TreeListNode.Content)));
                row.Children.Add(presenter);
            }
        }

        /// <summary>
        /// Validates the edited text, as the field's type, through ValidateCell and sets the field when
        /// valid; else the editor shows the error.
        /// </summary>
        private bool PostEditor()
        {
            var column = (ColumnBase)_editor.Tag;
            var property = FocusedNode.Content?.GetType().GetProperty(column.FieldName);
            object value = _editor.Text;
            string error = null;
            try
            {
                if (property != null && property.PropertyType != typeof(string))
                {
                    value = TypeDescriptor.GetConverter(property.PropertyType).ConvertFromString(_editor.Text);
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            var args = new TreeListCellValidationEventArgs(FocusedNode, column, value) { IsValid = error == null, ErrorContent = error };
            if (args.IsValid)
            {
                ValidateCell?.Invoke(this, args);
            }
            if (!args.IsValid)
            {
                _editor.ToolTip = args.ErrorContent;
                _editor.BorderBrush = Brushes.Red;
                return false;
            }
            if (property?.CanWrite == true)
            {
                property.SetValue(FocusedNode.Content, value);
            }
            return true;
        }

        /// <summary>A click (or key) moved the focus: the selection follows, Ctrl toggling and Shift extending.</summary>
        private void OnNodeClicked(TreeListNode node)
        {
            if (node == null || node == _focusedNode)
            {
                return;
            }
            var anchor = _focusedNode;
            _focusedNode = node;
            var visible = new TreeListNodeIterator(Nodes, true).AsEnumerable().ToList();
            var from = visible.IndexOf(anchor);
            var to = visible.IndexOf(node);
            if (Keyboard.Modifiers.HasFlag(ModifierKeys.Shift) && from >= 0)
            {
                SetSelection(visible.Skip(Math.Min(from, to)).Take(Math.Abs(to - from) + 1));
            }
            else if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
            {
                SetSelection(node.IsSelected ? _selectedNodes.Where(n => n != node) : _selectedNodes.Concat(new[] { node }));
            }
            else
            {
                SetSelection(new[] { node });
            }
            ReportSelection();
        }

        private void SetSelection(IEnumerable<TreeListNode> nodes)
        {
            var selection = nodes.ToList();
            _selectedNodes.ForEach(n => n.IsSelected = false);
            _selectedNodes.Clear();
            _selectedNodes.AddRange(selection);
            _selectedNodes.ForEach(n => n.IsSelected = true);
        }

        /// <summary>Puts the selected nodes' content in the control's selected items and the focused one's in its current item.</summary>
        private void ReportSelection()
        {
            if (DataControl == null)
            {
                return;
            }
            _reportingSelection = true;
            if (DataControl.SelectedItems is IList items)
            {
                items.Clear();
                _selectedNodes.ForEach(n => items.Add(n.Content));
            }
            DataControl.SetCurrentValue(DataControlBase.CurrentItemProperty, _focusedNode?.Content);
            _reportingSelection = false;
            (DataControl as TreeListControl)?.OnSelectionChanged();
        }

        /// <summary>A node gone (with its children) leaves the selection.</summary>
        private void OnNodeRemoved(TreeListNode node)
        {
            var focusLost = _focusedNode != null && IsWithin(_focusedNode, node);
            if (focusLost)
            {
                _focusedNode = null;
            }
            if (_selectedNodes.RemoveAll(n => IsWithin(n, node)) > 0 || focusLost)
            {
                ReportSelection();
            }
        }

        private void OnDragRecordOver(DragEventArgs e)
        {
            if (AllowDragDrop)
            {
                var args = DragRecordArgs(e, new DragRecordOverEventArgs { Effects = e.AllowedEffects & DragDropEffects.Move });
                DragRecordOver?.Invoke(this, args);
                e.Effects = _dropEffects = args.Effects;
                e.Handled = true;
            }
        }

        private T DragRecordArgs<T>(DragEventArgs e, T args) where T : DragRecordOverEventArgs
        {
            args.Data = e.Data;
            args.IsFromOutside = _dragSource != this;
            args.TargetRecord = NodeAt(e.OriginalSource as DependencyObject)?.Content;
            return args;
        }

        private static TreeListNode NodeAt(DependencyObject element) =>
            LayoutHelper.FindParentObject<TreeViewItem>(element)?.DataContext as TreeListNode;

        private static bool IsWithin(TreeListNode node, TreeListNode ancestor)
        {
            for (; node != null; node = node.ParentNode)
            {
                if (node == ancestor)
                {
                    return true;
                }
            }
            return false;
        }

        private IEnumerable<TreeListNode> AllNodes() => new TreeListNodeIterator(Nodes, false).AsEnumerable();

        private TreeListNode FindNode(object item) => item == null ? null : AllNodes().FirstOrDefault(n => n.Content == item);

        private void Sort(TreeListNodeCollection nodes, ColumnBase column)
        {
            var sorted = nodes.ToList();
            sorted.Sort((n1, n2) =>
            {
                var args = new TreeListCustomColumnSortEventArgs(n1, n2, n1.GetValue(column.FieldName), n2.GetValue(column.FieldName));
                CustomColumnSort(this, args);
                return args.Result;
            });
            for (var i = 0; i < sorted.Count; i++)
            {
                var index = nodes.IndexOf(sorted[i]);
                if (index != i)
                {
                    nodes.Move(index, i);
                }
                Sort(sorted[i].Nodes, column);
            }
        }

        private void SetExpanded(bool expanded)
        {
            foreach (var node in AllNodes())
            {
                node.IsExpanded = expanded;
            }
        }
    }

    public class TreeListNode : INotifyPropertyChanged
    {
        private bool _isExpanded;
        private bool _isSelected;
        private bool _isFocused;

        public TreeListNode()
        {
            Nodes = new TreeListNodeCollection(null, this);
        }

        public object Content { get; set; }

        public TreeListNodeCollection Nodes { get; }

        public TreeListNode ParentNode { get; internal set; }

        public bool HasChildren => Nodes.Count > 0;

        public int Level => ParentNode == null ? 0 : ParentNode.Level + 1;

        /// <summary>
        /// Stored only: the TreeView draws its expander from whether a node has child nodes, so
        /// False does not hide the button as it does in DevExpress.
        /// </summary>
        public DefaultBoolean IsExpandButtonVisible { get; set; }

        public bool IsExpanded
        {
            get => _isExpanded;
            set
            {
                if (_isExpanded != value)
                {
                    if (value)
                    {
                        View?.OnNodeExpanding(this);
                    }
                    _isExpanded = value;
                    Raise();
                }
            }
        }

        /// <summary>Among the view's selected nodes.</summary>
        public bool IsSelected
        {
            get => _isSelected;
            internal set
            {
                _isSelected = value;
                Raise();
            }
        }

        /// <summary>The view's focused node: its row is the tree view's selected item.</summary>
        public bool IsFocused
        {
            get => _isFocused;
            set
            {
                if (_isFocused != value)
                {
                    _isFocused = value;
                    Raise();
                }
            }
        }

        /// <summary>The row showing the node, once shown.</summary>
        internal StackPanel Row { get; set; }

        internal TreeListView View => ParentCollection?.OwnerView ?? ParentNode?.View;

        internal TreeListNodeCollection ParentCollection { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        internal object GetValue(string fieldName) =>
            fieldName == null ? Content : Content?.GetType().GetProperty(fieldName)?.GetValue(Content);

        internal void Refresh() => Raise(nameof(Content));

        private void Raise([CallerMemberName] string name = null) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }

    /// <summary>Nodes of a view (top level) or of a node; adding or removing one is reported to the view.</summary>
    public class TreeListNodeCollection : ObservableCollection<TreeListNode>
    {
        private readonly TreeListNode _owner;

        internal TreeListNodeCollection(TreeListView ownerView, TreeListNode owner)
        {
            OwnerView = ownerView;
            _owner = owner;
        }

        internal TreeListView OwnerView { get; }

        internal TreeListNode Owner => _owner;

        public int FindIndex(Predicate<TreeListNode> match) => this.ToList().FindIndex(match);

        protected override void InsertItem(int index, TreeListNode item)
        {
            item.ParentNode = _owner;
            item.ParentCollection = this;
            base.InsertItem(index, item);
            item.View?.OnNodeChanged(item, NodeChangeType.Add);
        }

        protected override void RemoveItem(int index)
        {
            var item = this[index];
            var view = item.View;
            base.RemoveItem(index);
            view?.OnNodeChanged(item, NodeChangeType.Remove);
        }

        protected override void ClearItems()
        {
            var view = _owner?.View ?? OwnerView;
            var removed = this.ToList();
            base.ClearItems();
            removed.ForEach(item => view?.OnNodeChanged(item, NodeChangeType.Remove));
        }
    }

    /// <summary>Walks nodes depth first, optionally only into expanded nodes.</summary>
    public class TreeListNodeIterator : IEnumerator<TreeListNode>
    {
        private readonly IEnumerable<TreeListNode> _nodes;
        private readonly bool _visibleOnly;
        private IEnumerator<TreeListNode> _walk;

        public TreeListNodeIterator(IEnumerable<TreeListNode> nodes, bool visibleOnly)
        {
            _nodes = nodes;
            _visibleOnly = visibleOnly;
            Reset();
        }

        public TreeListNode Current => _walk.Current;

        object IEnumerator.Current => Current;

        public bool MoveNext() => _walk.MoveNext();

        public void Reset() => _walk = Walk(_nodes).GetEnumerator();

        public void Dispose() => _walk.Dispose();

        internal IEnumerable<TreeListNode> AsEnumerable()
        {
            while (MoveNext())
            {
                yield return Current;
            }
        }

        private IEnumerable<TreeListNode> Walk(IEnumerable<TreeListNode> nodes)
        {
            foreach (var node in nodes.ToList())
            {
                yield return node;
                if (!_visibleOnly || node.IsExpanded)
                {
                    foreach (var child in Walk(node.Nodes))
                    {
                        yield return child;
                    }
                }
            }
        }
    }

    public delegate void SelectedItemChangedEventHandler(object sender, SelectedItemChangedEventArgs e);

    /// <summary>
    /// Carries no old or new item in this stub, unlike DevExpress's SelectedItemChangedEventArgs.
    /// </summary>
    public class SelectedItemChangedEventArgs : EventArgs
    {
    }

    public delegate void PastingFromClipboardEventHandler(object sender, PastingFromClipboardEventArgs e);

    public class PastingFromClipboardEventArgs : RoutedEventArgs
    {
        public PastingFromClipboardEventArgs(RoutedEvent routedEvent) : base(routedEvent)
        {
        }
    }

    /// <summary>Commands of a tree list view; showing the search panel sets IsSearchPanelVisible.</summary>
    public class TreeListViewCommands
    {
        public TreeListViewCommands(TreeListView view)
        {
            // The bool parameter, which in DevExpress says whether to focus the search box, is
            // ignored; the command only sets IsSearchPanelVisible.
            ShowSearchPanel = new DevExpress.Mvvm.DelegateCommand<bool>(focus => view.IsSearchPanelVisible = true);
        }

        public ICommand ShowSearchPanel { get; }
    }

    public class GridSearchControl : Control
    {
    }

    public class RowData
    {
        public object Row { get; set; }
    }

    /// <summary>Picks the image shown beside a tree list node.</summary>
    public abstract class TreeListNodeImageSelector
    {
        public abstract System.Windows.Media.ImageSource Select(TreeListRowData rowData);
    }
}
