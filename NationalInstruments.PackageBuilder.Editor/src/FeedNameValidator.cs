using NationalInstruments.PackageBuilder.Editor.ViewModels;

namespace NationalInstruments.PackageBuilder.Editor
{
    /// <summary>
    /// Validates the name for a FeedViewModel.
    /// </summary>
    public class FeedNameValidator : NameValidator, IFeedNameValidator
    {
        private readonly IFeedViewModel _feedViewModel;
        private readonly IFeedsTreeViewModel _feedsTreeViewModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="FeedNameValidator"/> class.
        /// </summary>
        /// <param name="feedViewModel">The view model being validated for its name.</param>
        /// <param name="feedsTreeViewModel">The tree view model that holds the feeds.</param>
        public FeedNameValidator(
            IFeedViewModel feedViewModel,
            IFeedsTreeViewModel feedsTreeViewModel)
        {
            _feedViewModel = feedViewModel;
            _feedsTreeViewModel = feedsTreeViewModel;
        }

        /// <summary>
        /// Factory delegate that takes only the feed. The container supplies the feeds tree.
        /// </summary>
        public delegate IFeedNameValidator Factory(IFeedViewModel feedViewModel);

        /// <inheritdoc cref="INameValidator.ValidateName"/>
        public override string ValidateName(string name)
        {
            var filename = name?.Trim();

            var baseValidationResult = base.ValidateName(filename);

            // Here the tree's uniqueness check returns a bool, so the message is built locally. It
            // is consulted only when the base check passes.
            return
                baseValidationResult ??
                (_feedsTreeViewModel.ValidateUniqueName(_feedViewModel, filename) 
                    ? null 
                    : "This name is already in use.");
        }
    }
}
