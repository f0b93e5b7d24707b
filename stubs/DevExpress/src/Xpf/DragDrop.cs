// Stand-in for the record drag-and-drop event arguments of DevExpress.Xpf.Core.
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
}
