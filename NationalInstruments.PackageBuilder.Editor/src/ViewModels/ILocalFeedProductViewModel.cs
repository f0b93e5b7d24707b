namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    /// <summary>
    /// View model of a package product in a local feed.
    /// </summary>
    public interface ILocalFeedProductViewModel : IPackageProductViewModel
    {
    }
}
