/*
 * Lets the user pick installer executables on disk and turns each one into a suite of products for
 * the product selection dialog. Both the file-dialog command and CreateOnDiskProductSuiteAsync go
 * through CreateSuiteViewModelAsync. That method reads the suite definition found relative to the
 * installer, builds the suite model, then resets each product's check and lock state against the
 * installed products and the solution. Suites are keyed by installer path, and a path that is
 * already listed is skipped. SelectedProducts reads the checked products across all suites each
 * time it is enumerated.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Engine.Models;
using NationalInstruments.PackageManagement.Deployment;
using ISolutionProvider = NationalInstruments.PackageBuilder.Engine.ISolutionProvider;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    /// <summary>
    /// ViewModel for the On Disk Source for the Select a Product Dialog View
    /// </summary>
    [POCOViewModel]
    public class OnDiskSourceViewModel : IOnDiskSourceViewModel
    {
        // Constructor defined for public use. DevExpress automatically creates POCO Viewmodels behind the scenes        
        public OnDiskSourceViewModel(IEnumerable<IProduct> existingProducts, IPackageManagerWrapper<IPackage, IFeed> packageManagerWrapper, ISolutionProvider solutionProvider, ILogger logger, IMessageBoxService messageBoxService, IOpenFileDialogServiceWrapper openFileService, Func<string, MediaSuiteDefinition, IMediaSuiteViewModel> mediaSuiteViewModelFactory)
        {
            _existingProducts = existingProducts;
            _packageManagerWrapper = packageManagerWrapper;
            _solutionProvider = solutionProvider;
            _logger = logger;
            _messageBoxService = messageBoxService;
            _mediaSuiteViewModelFactory = mediaSuiteViewModelFactory;
            OpenFileService = openFileService;
            OpenFileService.RestorePreviouslySelectedDirectory = true;
        }

        public string Label { get; set; } = "Installer Products";
        public object ParentViewModel { get; set; }
        public virtual ObservableCollection<IMediaSuiteViewModel> Suites { get; } = new ObservableCollection<IMediaSuiteViewModel>();
        protected IOpenFileDialogServiceWrapper OpenFileService { get; }
        public bool IsSelected { get; set; }
        /// <summary>
        /// Lazy query, so each enumeration reflects the current check boxes and any suites added
        /// since.
        /// </summary>
        public IEnumerable<IMediaProductViewModel> SelectedProducts => Suites.SelectMany(s => s.SuiteContents.Where(p => p.Selected));

        public async Task LoadInstallerAsync()
        {
            // Standard file-dialog filter syntax: the text before the bar is the label, and the
            // pattern after it admits only files named Install.exe.
            OpenFileService.Filter = "Installer|Install.exe";
            if (OpenFileService.ShowDialog(null))
            {
                var fullName = OpenFileService.File.GetFullName();
                // An installer that is already loaded is ignored silently, so opening the same
                // file twice does not add a second suite.
                if (!Suites.Select(s => s.Path).Contains(fullName))
                {
                    try
                    {
                        var suiteViewModel = await CreateSuiteViewModelAsync(fullName);
                        Suites.Add(suiteViewModel);
                    }
                    catch (DetailedException detailedException)
                    {
                        // Only DetailedException becomes an error box here; any other exception
                        // raised while reading the suite propagates to the caller of the command.
                        _messageBoxService.Show("An error occurred loading a product in the package installer.\n\n{0}"
                                                    .FormatUserText(detailedException.Message), "Error Loading Product",
                                                MessageBoxButton.OK, MessageBoxImage.Error);
                    }                    
                }
            }
        }

        /// <summary>
        /// By the DevExpress POCO convention this is paired with LoadInstallerAsync as its
        /// command's can-execute check, so the load command is always enabled.
        /// </summary>
        public bool CanLoadInstallerAsync()
        {
            return true;
        }

        private readonly IEnumerable<IProduct> _existingProducts;
        private readonly IPackageManagerWrapper<IPackage, IFeed> _packageManagerWrapper;
        private readonly ISolutionProvider _solutionProvider;
        private readonly ILogger _logger;
        private readonly IMessageBoxService _messageBoxService;
        private readonly Func<string, MediaSuiteDefinition, IMediaSuiteViewModel> _mediaSuiteViewModelFactory;

        public async Task CreateOnDiskProductSuiteAsync(IOnDiskInstallerProduct product)
        {
            //Suites should not have any duplicate installLocations added, this could cause a crash when the select a product dialog view is displayed
            if (Suites.Select(s => s.Path).Contains(product.Path))
                return;
            
            var suiteViewModel = await CreateSuiteViewModelAsync(product.Path);
            Suites.Add(suiteViewModel);
        }
        
        private async Task<IMediaSuiteViewModel> CreateSuiteViewModelAsync(string installerLocation)
        {
            // The suite file is looked up relative to the directory that holds the installer, not
            // relative to the installer file itself.
            var nationalInstrumentsDirectory = NiLongPath.GetDirectoryName(installerLocation);
            var suiteXmlPath = NiLongPath.Combine(nationalInstrumentsDirectory, PackageManagerConstants.SuiteFileRelativePath);
            var mediaSuiteDefinition = await _packageManagerWrapper.GetSuiteDefinitionAsync(suiteXmlPath);
            
            var suiteViewModel = _mediaSuiteViewModelFactory(installerLocation, mediaSuiteDefinition);
            
            foreach (var suiteProduct in suiteViewModel.SuiteContents)
            {
                var productInstalled = _existingProducts.Any(p => p.PackageName == suiteProduct.PackageName);
                var productInSolution = _solutionProvider.Solution.Distributions.OfType<IPackage>().Any(p => p.PackageName == suiteProduct.PackageName);

                // These assignments replace the values set by the suite model's constructor.
                // Installed products come out checked and locked, products found only in the
                // solution come out unchecked and locked, and all others come out unchecked but
                // selectable.
                suiteProduct.Selected = productInstalled;
                suiteProduct.IsSelectable = !productInstalled && !productInSolution;
            }
            
            // Example: three products with one installed gives one selected, so the suite becomes
            // null (mixed). None selected gives false, which includes an empty suite, and all
            // three selected gives true.
            var amountSelected = suiteViewModel.SuiteContents.Count(p => p.Selected);
            if(amountSelected == 0)
                suiteViewModel.Selected = false;
            else if (amountSelected == suiteViewModel.SuiteContents.Count)
                suiteViewModel.Selected = true;
            else
                suiteViewModel.Selected = null;
            
            return suiteViewModel;
        }
    }
}
