/*
 * Builds the property definitions shared by every distribution: a validated Name field and an
 * OutputDirectory directory-picker field. The constructor stores the solution view model, creates
 * a name validator bound to the given distribution view model, and then adds both definitions in
 * that order. The directory picker gets its starting folder from the solution's save location.
 * Before browsing, it runs a save prompt whose result decides whether browsing goes ahead.
 */
using NationalInstruments.PackageBuilder.Engine;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    public class DistributionPropertyDefinitionCollection : AbstractPropertyDefinitionCollection, IDistributionPropertyDefinitionCollection
    {
        /// <summary>
        /// The factory takes only the distribution view model. The solution view model and the
        /// validator factory in the constructor are supplied by whatever resolves this delegate.
        /// </summary>
        public delegate IDistributionPropertyDefinitionCollection Factory(IDistributionViewModel distributionViewModel);

        private readonly ISolutionViewModel _solutionViewModel;
        private readonly IDistributionNameValidator _nameValidator;

        public DistributionPropertyDefinitionCollection(ISolutionViewModel solutionViewModel,
                                                        IDistributionViewModel distributionViewModel,
                                                        DistributionNameValidator.Factory nameValidatorFactory)
        {
            _solutionViewModel = solutionViewModel;
            // The validator is created once per collection, bound to this distribution view model.
            // The Name check below reuses it for every edit.
            _nameValidator = nameValidatorFactory(distributionViewModel);
            InitializeDistributionPropertyDefinitions();
        }

        private void InitializeDistributionPropertyDefinitions()
        {
            AddNameProperty();
            AddOutputDirectoryProperty();
        }

        private void AddNameProperty()
        {
            // The edited value is cast straight to string, so a non-string value makes the
            // validation lambda throw InvalidCastException.
            Definitions.Add(PropertyDefinition.Create("Name", false, true, value => _nameValidator.ValidateName((string)value)));
        }

        private void AddOutputDirectoryProperty()
        {
            // The starting folder is computed lazily each time the lambda runs. It passes the
            // solution's current SaveLocation to CalroTix.GetDirectoryName, so a later save to a
            // new place moves the starting folder.
            Definitions.Add(DirectoryPathPropertyDefinition.Create(nameof(DistributionViewModel.OutputDirectory), false, false, null, PromptSave, "Select Output Location", () => CalroTix.GetDirectoryName(_solutionViewModel.Solution.SaveLocation), null));
        }

        private bool PromptSave()
        {
            // Returns whatever CheckAndPromptForSaveSolution reports. The directory definition
            // receives this method as its pre-browse callback.
            return _solutionViewModel.CheckAndPromptForSaveSolution("The Package Builder solution must be saved before browsing for a build output directory. Would you like to save now?", "Save Solution");
        }
    }
}
