/*
 * Adds one rule to the distribution item checks: once the inherited name, path length and sibling
 * uniqueness checks pass, a shortcut's trimmed name must have a .lnk extension.
 */
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Editor.ViewModels;

namespace NationalInstruments.PackageBuilder.Editor
{
    /// <summary>
    /// Validates the name for a DistributionShortcutFileViewModel.
    /// </summary>
    public class DistributionShortcutItemNameValidator : DistributionItemNameValidator, IDistributionShortcutItemNameValidator
    {
        /// <inheritdoc cref="DistributionItemNameValidator(IDistributionItemViewModel,IDistributionDirectoryItemViewModel)"/>
        public DistributionShortcutItemNameValidator(IDistributionItemViewModel distributionItemViewModel, IDistributionDirectoryItemViewModel parent) : base(distributionItemViewModel, parent) { }

        /// <inheritdoc cref="INameValidator.ValidateName"/>
        public override string ValidateName(string name)
        {
            var filename = name?.Trim();

            var baseValidate =  base.ValidateName(filename);

            if (baseValidate != null)
            {
                return baseValidate;
            }

            // For example, "Launch.lnk" passes and returns null, while "Launch.exe" gets the
            // message below; any earlier error is returned first and this check is skipped.
            if (filename.HasExtensionMatching(".lnk"))
            {
                return null;
            }

            return "The filename must end in '.lnk'";
        }
    }
}
