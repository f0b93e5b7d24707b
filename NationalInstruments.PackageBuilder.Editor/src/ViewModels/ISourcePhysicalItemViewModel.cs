namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    /// <summary>
    /// View model of a source item in the physical (on-disk) view.
    /// </summary>
    public interface ISourcePhysicalItemViewModel : ISourceItemViewModel
    {
    }
}
