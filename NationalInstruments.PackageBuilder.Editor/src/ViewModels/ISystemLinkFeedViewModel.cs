namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    /// <summary>
    /// View model of a feed on a remote feed server.
    /// </summary>
    public interface ISystemLinkFeedViewModel : IFeedViewModel
    {
    }
}
