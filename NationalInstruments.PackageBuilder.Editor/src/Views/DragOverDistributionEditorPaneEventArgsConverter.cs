/*
 * Turns a DevExpress drag-over event in the distribution editor pane into a DragOverInfo. The
 * DragOverInfo holds the distribution item target, the usable dragged items, a callback that
 * writes the chosen DragDropType back to the event's Effects, and whether the drag came from
 * outside.
 */
using System.Collections.Generic;
using System.Linq;
using DevExpress.Mvvm.UI;
using DevExpress.Xpf.Core;
using NationalInstruments.PackageBuilder.Editor.ViewModels;

namespace NationalInstruments.PackageBuilder.Editor.Views
{
    // ReSharper disable once UnusedMember.Global
    public class DragOverDistributionEditorPaneEventArgsConverter : EventArgsConverterBase<DragRecordOverEventArgs>
    {
        protected override object Convert(object sender, DragRecordOverEventArgs args)
        {
            // Drops are always placed inside the target record, never before or after it.
            args.DropPosition = DropPosition.Inside;
            // Null when the record under the pointer is not a distribution item.
            var target = args.TargetRecord as IDistributionItemViewModel;
            var draggedItems = GetDraggedItems(args);
            return new DragOverInfo<IDistributionItemViewModel, ITreeNodeViewModel>(
                target,
                draggedItems,
                dragDropType => args.Effects = DragDropHelpers.ConvertToDragDropEffects(dragDropType),
                args.IsFromOutside);
        }

        private static IEnumerable<ITreeNodeViewModel> GetDraggedItems(DragEventArgsBase args)
        {
            // Drags that carry no RecordDragDropData yield no items, not null.
            if (!(args.Data.GetData(typeof(RecordDragDropData)) is RecordDragDropData dragDropData))
            {
                return Enumerable.Empty<ITreeNodeViewModel>();
            }
            var records = dragDropData.Records;
            if (records.All(r => r is ISourceItemViewModel))
            {
                // Source items missing on disk are left out of the drag.
                return records.OfType<ISourceItemViewModel>().Where(item => !item.IsMissing);
            }
            // Distribution items are accepted only if none is a root directory item; a mixed
            // selection yields no items.
            if (records.All(r => r is IDistributionItemViewModel && !(r is IDistributionRootDirectoryItemViewModel)))
            {
                return records.OfType<IDistributionItemViewModel>();
            } 
            return Enumerable.Empty<ITreeNodeViewModel>();
        }
    }
}
