using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    /// <summary>
    /// View model for a shortcut
    /// </summary>
    public interface IDistributionShortcutItemViewModel : IDistributionItemViewModel
    {
        /// <summary>
        /// Model for the distribution shortcut item
        /// </summary>
        IDistributionShortcutItem Model { get; }

        /// <summary>
        /// Path of the item the shortcut links to
        /// </summary>
        string TargetPath { get; }
    }
}
