/*
 * Generic drag-over converter for panes that just need a typed target and typed dragged records.
 * It passes the dragged records only when every one of them is a TDragged. As in the other
 * converters, the drop position is always Inside and the callback copies the chosen effect to the
 * event.
 */
using System.Collections.Generic;
using System.Linq;
using DevExpress.Mvvm.UI;
using DevExpress.Xpf.Core;

namespace NationalInstruments.PackageBuilder.Editor.Views
{
    public class DragOverEventArgsConverter<TTarget, TDragged> : EventArgsConverterBase<DragRecordOverEventArgs> where TTarget : class where TDragged : class
    {
        protected override object Convert(object sender, DragRecordOverEventArgs args)
        {
            var data = (RecordDragDropData)args.Data.GetData(typeof(RecordDragDropData));
            var target = args.TargetRecord as TTarget;
            IEnumerable<TDragged> draggedItems;
            // With no RecordDragDropData, or any record of another type, the dragged items become
            // null rather than empty.
            if (data == null || data.Records.Any(rec => !(rec is TDragged)))
            {
                draggedItems = null;
            }
            else
            {
                draggedItems = data.Records.Cast<TDragged>();
            }
            // Drops are always placed inside the target record.
            args.DropPosition = DropPosition.Inside;
            return new DragOverInfo<TTarget, TDragged>(target, draggedItems, dragDropType => args.Effects = DragDropHelpers.ConvertToDragDropEffects(dragDropType), args.IsFromOutside);
        }
    }
}
