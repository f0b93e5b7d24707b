namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    /// <summary>
    /// View model of a local feed.
    /// </summary>
    public interface ILocalFeedViewModel : IFeedViewModel
    {
    }
}
