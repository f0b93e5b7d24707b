using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    /// <summary>
    /// Tree of the solution's input items and their dependents for the logical view.
    /// </summary>
    public interface ISourceLogicalTreeViewModel : IMirrorTreeViewModel<ISourceItemViewModel, ISourceItem>
    {
    }
}
