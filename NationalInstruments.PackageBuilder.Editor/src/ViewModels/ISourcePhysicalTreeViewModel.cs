using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    /// <summary>
    /// Tree of the solution's source items by their paths on disk for the physical view.
    /// </summary>
    public interface ISourcePhysicalTreeViewModel : IMirrorTreeViewModel<ISourceItemViewModel, ISourceItem>
    {
    }
}
