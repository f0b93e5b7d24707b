namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    /// <summary>
    /// Drag and drop of products and packages onto the feeds of the feeds pane.
    /// </summary>
    public interface IFeedPaneDragDropHelper : IDragDropHelper, ISupportDragAndDrop<IFeedViewModel, ISelectableObject>
    {
    }
}
