using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Editor.ViewModels;

namespace NationalInstruments.PackageBuilder.Editor
{
    /// <summary>
    /// Validates the name for a Distribution.
    /// </summary>
    public class DistributionNameValidator : NameValidator, IDistributionNameValidator
    {
        private readonly IDistributionViewModel _distributionViewModel;
        private readonly IDistributionsManagerTreeViewModel _distributionsManagerTreeViewModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="DistributionNameValidator"/> class.
        /// </summary>
        /// <param name="distributionViewModel">The view model being validated for its name.</param>
        /// <param name="distributionsManagerTreeViewModel">The tree view model that holds the distributions.</param>
        public DistributionNameValidator(
            IDistributionViewModel distributionViewModel,
            IDistributionsManagerTreeViewModel distributionsManagerTreeViewModel)
        {
            _distributionViewModel = distributionViewModel;
            _distributionsManagerTreeViewModel = distributionsManagerTreeViewModel;
        }

        /// <summary>
        /// Factory delegate: only the distribution is passed per call, and the container supplies
        /// the tree view model.
        /// </summary>
        public delegate IDistributionNameValidator Factory(IDistributionViewModel distributionViewModel);

        /// <inheritdoc cref="INameValidator.ValidateName"/>
        public override string ValidateName(string name)
        {
            var filename = name?.Trim();

            // The filename rules run first. Uniqueness across the distributions tree is checked
            // only for names that pass them, and the first non-null message is returned.
            return base.ValidateName(filename) ?? _distributionsManagerTreeViewModel.ValidateUniqueName(_distributionViewModel, filename);
        }
    }
}
