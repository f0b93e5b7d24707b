/*
 * Represents a shortcut with no source item, so it always counts as Connected. It points at
 * another item, and TargetPath follows that item's destination path.
 */
namespace NationalInstruments.PackageBuilder.Engine.Models
{
    /// <summary>
    /// A shortcut of a distribution, pointing at another of its items.
    /// </summary>
    public class DistributionShortcutItem : DistributionItem, IDistributionShortcutItem
    {
        private IDistributionItem _target;

        public DistributionShortcutItem(string name, string destinationRelativePath)
            : base(name, destinationRelativePath, null)
        {
        }

        public IDistributionItem Target
        {
            get => _target;
            set
            {
                // Notifies TargetPath only when Target itself changes; a later change to the
                // target's own destination path is not relayed.
                if (Set(ref _target, value))
                {
                    RaisePropertyChanged(nameof(TargetPath));
                }
            }
        }

        public string TargetPath => Target?.DestinationRelativePath;
    }
}
