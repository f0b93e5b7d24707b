// Stand-in for DevExpress.Xpf.Grid.TreeList: the event arguments and handlers of the tree list view.
using System;
using System.Windows;
using DevExpress.Data.TreeList;

namespace DevExpress.Xpf.Grid.TreeList
{
    public delegate void TreeListShowingEditorEventHandler(object sender, TreeListShowingEditorEventArgs e);
    public delegate void TreeListEditorEventHandler(object sender, TreeListEditorEventArgs e);
    public delegate void TreeListCustomColumnSortEventHandler(object sender, TreeListCustomColumnSortEventArgs e);
    public delegate void TreeListNodeAllowEventHandler(object sender, TreeListNodeAllowEventArgs e);
    public delegate void TreeListNodeChangedEventHandler(object sender, TreeListNodeChangedEventArgs e);
    public delegate void TreeListCopyingToClipboardEventHandler(object sender, TreeListCopyingToClipboardEventArgs e);
    public delegate void TreeListSelectionChangedEventHandler(object sender, TreeListSelectionChangedEventArgs e);

    /// <summary>
    /// Empty in this stub, so the editor events give their handlers no node, column or value; the
    /// DevExpress editor event arguments carry the node and the column of the cell being edited.
    /// </summary>
    public class TreeListEditorEventArgs : EventArgs
    {
    }

    public class TreeListShowingEditorEventArgs : TreeListEditorEventArgs
    {
        public bool Cancel { get; set; }
    }

    public class TreeListCustomColumnSortEventArgs : EventArgs
    {
        public TreeListCustomColumnSortEventArgs(TreeListNode node1, TreeListNode node2, object value1, object value2)
        {
            Node1 = node1;
            Node2 = node2;
            Value1 = value1;
            Value2 = value2;
        }

        public TreeListNode Node1 { get; }
        public TreeListNode Node2 { get; }
        public object Value1 { get; }
        public object Value2 { get; }
        public int Result { get; set; }
        public bool Handled { get; set; }
    }

    public class TreeListNodeAllowEventArgs : EventArgs
    {
        public TreeListNodeAllowEventArgs(TreeListNode node)
        {
            Node = node;
        }

        public TreeListNode Node { get; }
    }

    public class TreeListNodeChangedEventArgs : RoutedEventArgs
    {
        public TreeListNodeChangedEventArgs(RoutedEvent routedEvent, TreeListNode node, NodeChangeType changeType) : base(routedEvent)
        {
            Node = node;
            ChangeType = changeType;
        }

        public TreeListNode Node { get; }
        public NodeChangeType ChangeType { get; }
    }

    public class TreeListCopyingToClipboardEventArgs : RoutedEventArgs
    {
        public TreeListCopyingToClipboardEventArgs(RoutedEvent routedEvent) : base(routedEvent)
        {
        }
    }

    public class TreeListSelectionChangedEventArgs : EventArgs
    {
    }

    /// <summary>An edited cell's new value; a handler clears IsValid, with an error, to refuse it.</summary>
    public class TreeListCellValidationEventArgs : EventArgs
    {
        public TreeListCellValidationEventArgs(TreeListNode node, ColumnBase column, object value)
        {
            Node = node;
            Column = column;
            Value = value;
        }

        public TreeListNode Node { get; }
        public object Row => Node.Content;
        public ColumnBase Column { get; }
        public object Value { get; }
        public bool IsValid { get; set; } = true;
        public object ErrorContent { get; set; }
    }

    public class TreeListRowData : RowData
    {
        public TreeListNode Node { get; set; }
    }
}
