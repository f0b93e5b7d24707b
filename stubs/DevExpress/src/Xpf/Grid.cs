// Stand-in for DevExpress.Xpf.Grid: grid and tree list controls, their views, columns and nodes, as
// plain WPF controls. A tree list view shows its nodes in a WPF TreeView.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using DevExpress.Data.TreeList;
using DevExpress.Utils;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Grid.TreeList;

namespace DevExpress.Xpf.Grid
{
    public interface IChildNodesSelector
    {
        IEnumerable SelectChildren(object item);
    }

    public class ColumnBase : FrameworkContentElement
    {
        public string FieldName { get; set; }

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

    public enum ColumnSortMode
    {
        Default,
        Custom
    }

    public enum ColumnSortOrder
    {
        None,
        Ascending
    }

    public class ColumnCollection<TColumn> : ObservableCollection<TColumn> where TColumn : ColumnBase
    {
        public TColumn this[string fieldName] => this.FirstOrDefault(c => c.FieldName == fieldName);
    }

    /// <summary>Shows its view.</summary>
    public abstract class DataControlBase : ContentControl
    {
        public static readonly DependencyProperty ViewProperty = DependencyProperty.Register(
            "View", typeof(DataViewBase), typeof(DataControlBase), new PropertyMetadata(null, (d, e) => ((DataControlBase)d).Content = e.NewValue));

        public void BeginDataUpdate() => View?.BeginDataUpdate();

        public void EndDataUpdate() => View?.EndDataUpdate();

        public void UnselectAll() => View?.UnselectAll();

        protected DataViewBase View => (DataViewBase)GetValue(ViewProperty);
    }

    /// <summary>
    /// Holds the columns and the current column; Ctrl+C and Ctrl+V raise CopyingToClipboard and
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
            Columns.CollectionChanged += (s, e) => e.NewItems?.OfType<TreeListColumn>().ToList().ForEach(c => AddLogicalChild(c));
            View = new TreeListView();
        }

        public new TreeListView View
        {
            get => (TreeListView)GetValue(ViewProperty);
            set => SetValue(ViewProperty, value);
        }

        public ColumnCollection<TreeListColumn> Columns { get; } = new ColumnCollection<TreeListColumn>();

        public TreeListColumn CurrentColumn { get; set; }

        public IList SelectedItems => View?.SelectedNodes.Select(n => n.Content).ToList();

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

        internal void OnSelectionChanged()
        {
            SelectedItemChanged?.Invoke(this, new SelectedItemChangedEventArgs());
            SelectionChanged?.Invoke(this, new TreeListSelectionChangedEventArgs());
        }
    }

    public class GridControl : DataControlBase
    {
        public new DataViewBase View
        {
            get => (DataViewBase)GetValue(ViewProperty);
            set => SetValue(ViewProperty, value);
        }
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

        public virtual void UnselectAll()
        {
        }

        public virtual void ScrollIntoView(object item)
        {
        }

        protected virtual void OnDataUpdated()
        {
        }
    }

    /// <summary>Shows its nodes in a WPF TreeView; the node content goes through ContentPresenter.</summary>
    public class TreeListView : DataViewBase
    {
        public static readonly RoutedEvent NodeChangedEvent = EventManager.RegisterRoutedEvent(
            "NodeChanged", RoutingStrategy.Direct, typeof(TreeListNodeChangedEventHandler), typeof(TreeListView));

        private readonly TreeView _treeView = new TreeView();

        public TreeListView()
        {
            Nodes = new TreeListNodeCollection(this, null);
            var template = new HierarchicalDataTemplate { ItemsSource = new Binding(nameof(TreeListNode.Nodes)) };
            var presenter = new FrameworkElementFactory(typeof(ContentPresenter));
            presenter.SetBinding(ContentPresenter.ContentProperty, new Binding(nameof(TreeListNode.Content)));
            template.VisualTree = presenter;
            var containerStyle = new Style(typeof(TreeViewItem));
            containerStyle.Setters.Add(new Setter(TreeViewItem.IsExpandedProperty, new Binding(nameof(TreeListNode.IsExpanded)) { Mode = BindingMode.TwoWay }));
            _treeView.ItemTemplate = template;
            _treeView.ItemContainerStyle = containerStyle;
            _treeView.ItemsSource = Nodes;
            _treeView.SelectedItemChanged += (s, e) =>
            {
                FocusedNode = e.NewValue as TreeListNode;
                (Parent as TreeListControl)?.OnSelectionChanged();
            };
            _treeView.MouseDoubleClick += (s, e) => ShowEditor(false);
            Content = _treeView;
        }

        public TreeListNodeCollection Nodes { get; }

        public TreeListNode FocusedNode { get; set; }

        internal IEnumerable<TreeListNode> SelectedNodes => FocusedNode == null ? Enumerable.Empty<TreeListNode>() : new[] { FocusedNode };

        public event TreeListShowingEditorEventHandler ShowingEditor;
        public event TreeListEditorEventHandler ShownEditor;
        public event TreeListEditorEventHandler HiddenEditor;
        public event TreeListCustomColumnSortEventHandler CustomColumnSort;
        public event TreeListNodeAllowEventHandler NodeExpanding;

        public event TreeListNodeChangedEventHandler NodeChanged
        {
            add => AddHandler(NodeChangedEvent, value);
            remove => RemoveHandler(NodeChangedEvent, value);
        }

        public void ExpandAllNodes() => SetExpanded(true);

        public void CollapseAllNodes() => SetExpanded(false);

        /// <summary>Asks ShowingEditor first; the editing itself is the cell template's.</summary>
        public void ShowEditor(bool selectAll)
        {
            if (FocusedNode == null || IsEditing)
            {
                return;
            }
            var column = (Parent as TreeListControl)?.CurrentColumn;
            var args = new TreeListShowingEditorEventArgs { Cancel = column?.AllowEditing == DefaultBoolean.False };
            ShowingEditor?.Invoke(this, args);
            if (!args.Cancel)
            {
                IsEditing = true;
                ShownEditor?.Invoke(this, new TreeListEditorEventArgs());
            }
        }

        public override void CloseEditor()
        {
            if (IsEditing)
            {
                base.CloseEditor();
                HiddenEditor?.Invoke(this, new TreeListEditorEventArgs());
            }
        }

        public override void UnselectAll()
        {
            if (_treeView.ItemContainerGenerator.ContainerFromItem(FocusedNode) is TreeViewItem item)
            {
                item.IsSelected = false;
            }
            FocusedNode = null;
        }

        public void RefreshNodeImage(TreeListNode node) => node.Refresh();

        public override void ScrollIntoView(object item)
        {
            var node = new TreeListNodeIterator(Nodes, false).AsEnumerable().FirstOrDefault(n => n.Content == item);
            (_treeView.ItemContainerGenerator.ContainerFromItem(node) as FrameworkElement)?.BringIntoView();
        }

        /// <summary>Sorts each level by the custom comparison when a column asks for one.</summary>
        protected override void OnDataUpdated()
        {
            var column = (Parent as TreeListControl)?.Columns.FirstOrDefault(c => c.SortMode == ColumnSortMode.Custom && c.SortOrder != ColumnSortOrder.None);
            if (column != null && CustomColumnSort != null)
            {
                Sort(Nodes, column);
            }
        }

        internal void OnNodeChanged(TreeListNode node, NodeChangeType changeType)
        {
            RaiseEvent(new TreeListNodeChangedEventArgs(NodeChangedEvent, node, changeType));
            if (!IsUpdateLocked && changeType == NodeChangeType.Add)
            {
                OnDataUpdated();
            }
        }

        internal void OnNodeExpanding(TreeListNode node) => NodeExpanding?.Invoke(this, new TreeListNodeAllowEventArgs(node));

        private void Sort(TreeListNodeCollection nodes, TreeListColumn column)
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
            foreach (var node in new TreeListNodeIterator(Nodes, false).AsEnumerable())
            {
                node.IsExpanded = expanded;
            }
        }
    }

    public class TreeListNode : INotifyPropertyChanged
    {
        private bool _isExpanded;

        public TreeListNode()
        {
            Nodes = new TreeListNodeCollection(null, this);
        }

        public object Content { get; set; }

        public TreeListNodeCollection Nodes { get; }

        public TreeListNode ParentNode { get; internal set; }

        public bool HasChildren => Nodes.Count > 0;

        public int Level => ParentNode == null ? 0 : ParentNode.Level + 1;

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
