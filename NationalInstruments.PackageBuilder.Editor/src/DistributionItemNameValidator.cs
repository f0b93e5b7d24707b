using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Editor.ViewModels;

namespace NationalInstruments.PackageBuilder.Editor
{
    /// <summary>
    /// Validates the name for a DistributionFileViewModel.
    /// </summary>
    public class DistributionItemNameValidator : NameValidator, IDistributionItemNameValidator
    {
        private readonly IDistributionItemViewModel _distributionItemViewModel;
        private readonly IDistributionDirectoryItemViewModel _parent;

        /// <summary>
        /// Initializes a new instance of the <see cref="DistributionItemNameValidator"/> class.
        /// </summary>
        /// <param name="distributionItemViewModel">The distribution file view model being validated for its name.</param>
        /// <param name="parent">The distribution item's parent.</param>
        public DistributionItemNameValidator(IDistributionItemViewModel distributionItemViewModel, IDistributionDirectoryItemViewModel parent)
        {
            _distributionItemViewModel = distributionItemViewModel;
            _parent = parent;
        }

        /// <summary>
        /// Factory delegate that supplies the item and its parent when the validator is created.
        /// </summary>
        public delegate IDistributionItemNameValidator Factory(IDistributionItemViewModel distributionItemViewModel, ITreeNodeViewModel parent);

        /// <inheritdoc cref="INameValidator.ValidateName"/>
        public override string ValidateName(string name)
        {
            // Trimmed once, so every check below sees the same name.
            var filename = name?.Trim();

            // The checks run in order and the first non-null message wins: filename rules, then
            // path length under the destination directory, then uniqueness among the parent's
            // items. A null directory is treated as "".
            return base.ValidateName(filename) ??
                   Validators.ValidatePathLength(NiLongPath.GetDirectoryName(_distributionItemViewModel.DestinationPath) ?? "", filename) ??
                   _parent.ValidateUniqueName(_distributionItemViewModel, filename);
        }
    }
}
