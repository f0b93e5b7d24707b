/*
 * Physical-tree variant of the source sub view. It adds the physical tree view model and a
 * copy-source-path command with its can-execute check.
 */
namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    public interface ISourcePhysicalViewModel :
        ISourceSubViewModel,
        ISupportDragAndDrop<ISourceItemViewModel, object>
    {
        ISourcePhysicalTreeViewModel SourcePhysicalTreeViewModel { get; }

        // Menu commands
        void CopySourcePath();
        bool CanCopySourcePath();
    }
}
