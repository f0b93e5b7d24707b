using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    /// <summary>
    /// View model of a package in a feed.
    /// </summary>
    public interface IFeedPackageViewModel : ITreeNodeViewModel
    {
        /// <summary>
        /// Model of the package.
        /// </summary>
        IPackage Model { get; }

        /// <summary>
        /// Version of the package.
        /// </summary>
        string Version { get; }
    }
}
