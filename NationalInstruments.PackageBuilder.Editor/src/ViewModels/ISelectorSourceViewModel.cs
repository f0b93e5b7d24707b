/*
 * Common contract for a package selector source: whether it is selected, its label and its parent
 * view model.
 */
namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    public interface ISelectorSourceViewModel
    {
        bool IsSelected { get; set; }
        string Label { get; set; }
        object ParentViewModel { get; set; }
    }
}
