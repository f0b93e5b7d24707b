using DevExpress.Mvvm.UI;
using DevExpress.Xpf.Core;

namespace NationalInstruments.PackageBuilder.Editor.Views
{
    /// <summary>
    /// Hands a drop to the view model with the target and items that the pane's drag-over converter
    /// finds for the same place, so a drop takes exactly what the drag over it was judged on.
    /// </summary>
    public class DropEventArgsConverter<TTarget, TDropped, TDragOverConverter> : EventArgsConverterBase<DropRecordEventArgs>
        where TTarget : class
        where TDropped : class
        where TDragOverConverter : IEventArgsConverter, new()
    {
        protected override object Convert(object sender, DropRecordEventArgs args)
        {
            var dragOverInfo = (IDragOverInfo<TTarget, TDropped>)new TDragOverConverter().Convert(sender, args);
            return new DropItemsInfo<TTarget, TDropped>(dragOverInfo.Target, dragOverInfo.DraggedItems, dragOverInfo.DragInitiatedOutsidePane);
        }
    }
}
