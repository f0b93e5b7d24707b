namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    /// <summary>
    /// View model of a source item in the logical (dependency) view.
    /// </summary>
    public interface ISourceLogicalItemViewModel : ISourceItemViewModel
    {
    }
}
