using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DevExpress.Mvvm.UI;
using DevExpress.Xpf.Core;
using NationalInstruments.PackageBuilder.Editor.ViewModels;

namespace NationalInstruments.PackageBuilder.Editor.Views
{
    // ReSharper disable once UnusedMember.Global
    public class DragOverSourcePaneEventArgsConverter : EventArgsConverterBase<DragRecordOverEventArgs>
    {
        protected override object Convert(object sender, DragRecordOverEventArgs args)
        {
            var draggedItems = GetDraggedItems(args);
            return new DragOverInfo<ISourceItemViewModel, object>(
                args.TargetRecord as ISourceItemViewModel,
                draggedItems,
                dragDropType => args.Effects = DragDropHelpers.ConvertToDragDropEffects(dragDropType),
                args.IsFromOutside);
        }

        // Extract a list of draggable items from drag args.
        private static IEnumerable<object> GetDraggedItems(DragRecordOverEventArgs args)
        {
            var data = args.Data;
            var dataFormats = data.GetFormats();

            var draggedItems = Enumerable.Empty<object>();

            // If the drag event is from SourceView
            // TargetRecord would be the record selected in the source pane.
            if (dataFormats.Contains(DataFormats.FileDrop))
            {
                // File drops give position Before. If the payload is not an IEnumerable<object>,
                // the result is null rather than empty.
                draggedItems = data.GetData(DataFormats.FileDrop) as IEnumerable<object>;
                args.DropPosition = DropPosition.Before;
                return draggedItems;
            }

            // If the drag event is from DistributionEditor
            // TargetRecord is the destination item.
            // Need to distinguish on the level from source item in the tree.
            if (dataFormats.Contains(typeof(RecordDragDropData).FullName))
            {
                // Distribution items dragged from the editor drop inside the target. OfType
                // discards any other records.
                draggedItems = (data.GetData(typeof(RecordDragDropData).FullName) as RecordDragDropData).Records.OfType<IDistributionItemViewModel>();
                args.DropPosition = DropPosition.Inside;
            }

            // A drag carrying neither format returns an empty sequence and leaves DropPosition
            // unchanged.
            return draggedItems;
        }
    }
}
