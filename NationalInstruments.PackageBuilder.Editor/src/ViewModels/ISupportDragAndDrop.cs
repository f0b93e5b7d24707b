/*
 * Drag-and-drop hooks for a view model. Because the type parameters are contravariant, a handler
 * written for base target or dropped types also serves derived ones.
 */
namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    public interface ISupportDragAndDrop<in TTarget, in TDropped>
        where TTarget : class where TDropped : class
    {
        void StartDrag(IStartDragInfo dragInfo);
        void DragOver(IDragOverInfo<TTarget, TDropped> dragInfo);
        void Drop(IDropItemsInfo<TTarget, TDropped> dropInfo);
        void CompleteDrag();
    }
}
