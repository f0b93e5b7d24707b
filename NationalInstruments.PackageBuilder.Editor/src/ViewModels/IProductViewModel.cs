/*
 * Read-only tree node view model for a product. It wraps the product model and exposes its package
 * name, versions and architecture as strings.
 */
namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    using DevExpress.Mvvm;
    using Engine.Models;

    public interface IProductViewModel : 
        ISelectableObject,
        ITreeNodeViewModel
    {
        IProduct Model { get; }

        string PackageName { get; }

        string PackageVersion { get; }

        string Architecture { get; }

        string Version { get; }
    }
}
