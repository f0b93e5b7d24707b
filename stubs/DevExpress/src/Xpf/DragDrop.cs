// Stand-in for the record drag-and-drop event arguments of DevExpress.Xpf.Core.
using System;
using System.Windows;

namespace DevExpress.Xpf.Core
{
    public enum DropPosition
    {
        Inside,
        Before
    }

    /// <summary>The dragged records, as put on the drag data object.</summary>
    public class RecordDragDropData
    {
        public RecordDragDropData(object[] records)
        {
            Records = records;
        }

        public object[] Records { get; }
    }

    /// <summary>A drag is starting with the records; clearing AllowDrag stops it.</summary>
    public class StartRecordDragEventArgs : EventArgs
    {
        public StartRecordDragEventArgs(object[] records)
        {
            Records = records;
            Data = new DataObject(new RecordDragDropData(records));
        }

        public object[] Records { get; }

        public IDataObject Data { get; set; }

        public bool AllowDrag { get; set; } = true;
    }

    public class DragEventArgsBase : RoutedEventArgs
    {
        public IDataObject Data { get; set; }

        public DragDropEffects Effects { get; set; }

        public bool IsFromOutside { get; set; }
    }

    public class DragRecordOverEventArgs : DragEventArgsBase
    {
        public object TargetRecord { get; set; }

        public DropPosition DropPosition { get; set; }
    }

    /// <summary>The data is dropped on the target record; the drop itself is the handler's.</summary>
    public class DropRecordEventArgs : DragRecordOverEventArgs
    {
    }

    /// <summary>The drag of the records has ended.</summary>
    public class CompleteRecordDragDropEventArgs : EventArgs
    {
    }
}
