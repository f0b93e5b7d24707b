/*
 * Checks the package sources that the editor's factory builds from a new engine solution and from
 * the package manager. Each test creates packages through the distribution factory index, adds
 * them to the solution, and resolves a source view model from the container. It then checks which
 * packages or suite products are offered, whether each is selected and whether it can be selected.
 * The constructor and Dispose set up and remove a unique temporary folder, which the
 * installed-packages test also uses as the package manager's installed folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Autofac;
using Autofac.Features.Indexed;
using NationalInstruments.PackageBuilder.Editor.ViewModels;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Engine.Models;
using NationalInstruments.PackageManagement.Deployment;
using PackageManager;
using Xunit;

namespace NationalInstruments.PackageBuilder.Editor.Tests
{
    /// <summary>
    /// The package sources of the add-packages and add-dependencies dialogs, made by the editor's
    /// factory from the engine's solution and package manager.
    /// </summary>
    public class PackageSourceTests : IDisposable
    {
        /// <summary>
        /// A unique folder under the temp path for each test instance, deleted along with
        /// everything in it in Dispose.
        /// </summary>
        private readonly string _directory = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        private readonly IContainer _container = EditorContainer.Build();
        private readonly ISolution _solution;
        private readonly IIndex<Type, Func<string, ISolution, IDistribution>> _distributionFactory;

        /// <summary>
        /// Every test starts from a new solution that is read back from the provider.
        /// </summary>
        public PackageSourceTests()
        {
            Directory.CreateDirectory(_directory);
            var provider = _container.Resolve<ISolutionProvider>();
            provider.NewSolution(false);
            _solution = provider.Solution;
            // Factories keyed by distribution type, each taking a name and the solution.
            _distributionFactory = _container.Resolve<IIndex<Type, Func<string, ISolution, IDistribution>>>();
        }

        public void Dispose()
        {
            // Clears the installed-folder setting so the package manager client does not go on
            // reading a folder that is about to be deleted.
            Environment.SetEnvironmentVariable(PackageManagerClient.InstalledFolderSetting, null);
            _container.Dispose();
            Directory.Delete(_directory, true);
        }

        [Fact]
        public void TheSolutionSourceOffersTheSolutionsPackagesButTheFilteredOne()
        {
            var pump = AddPackage("pump");
            var valve = AddPackage("valve");
            // A source distribution is added alongside the two packages, and only the packages are
            // expected to be offered.
            _solution.AddDistribution(_distributionFactory[typeof(ISourceDistribution)]("Sources", _solution));

            // Valve is passed in both of the first two lists, and pump matches the predicate. The
            // test expects pump to be left out and valve to be offered selected but not
            // selectable.
            var source = _container.Resolve<IPackageSourceViewModelsFactory>().CreateSolutionPackageSourceViewModel(
                new[] { valve }, new[] { valve }, p => p.Equals(pump), new PackageNameAndArchitectureComparer(), Enumerable.Empty<Column>());

            var offered = Assert.Single(source.Packages);
            Assert.Same(valve, offered.Package);
            Assert.True(offered.Selected);
            Assert.False(offered.IsSelectable);
            Assert.Equal("Solution Packages", source.Label);
        }

        [Fact]
        public async Task TheInstalledSourceOffersThePackageManagersPackagesButItsOwnAndLegacyOnes()
        {
            var solutionPump = AddPackage("pump");
            // Each control file describes one package; the installed-folder setting below makes
            // the package manager read them.
            File.WriteAllText(Path.Combine(_directory, "1.control"), "Package: pump\nVersion: 1.0\nArchitecture: X64\n");
            File.WriteAllText(Path.Combine(_directory, "2.control"), "Package: valve\nVersion: 2.0\nArchitecture: X64\n");
            // The package manager's own package is expected to be left out.
            File.WriteAllText(Path.Combine(_directory, "3.control"), "Package: ni-package-manager\nVersion: 20.0\n");
            // A package marked LegacyProduct is expected to be left out.
            File.WriteAllText(Path.Combine(_directory, "4.control"), "Package: old-driver\nVersion: 1.0\nLegacyProduct: yes\n");
            Environment.SetEnvironmentVariable(PackageManagerClient.InstalledFolderSetting, _directory);
            var comparer = new PackageNameAndArchitectureComparer();

            var source = await _container.Resolve<IPackageSourceViewModelsFactory>().CreatePackageManagerPackageSourceViewModelAsync(
                new[] { solutionPump }, Enumerable.Empty<IPackage>(), comparer, Enumerable.Empty<Column>());

            // Only pump and valve remain; pump, which the solution already holds, is offered but
            // cannot be selected.
            Assert.Equal(new[] { "pump", "valve" }, source.Packages.Select(p => p.PackageName));
            Assert.Equal(new[] { false, true }, source.Packages.Select(p => p.IsSelectable));
            Assert.Equal("Installed Packages", source.Label);
        }

        [Fact]
        public async Task AnInstallerOnDiskOffersTheProductsOfItsSuiteThatNeitherTheInstallerNorTheSolutionHas()
        {
            AddPackage("valve");
            // This pump package is made but not added to the solution; it only becomes the product
            // that the existing installer holds.
            var pump = (IPackage)_distributionFactory[typeof(IPackage)]("pump", _solution);
            pump.PackageName = "pump";
            var pumpInInstaller = _container.Resolve<IIndex<Type, Func<IPackage, IProduct>>>()[typeof(PackageInstaller)](pump);
            // The suite file lists three products; pump is in the installer, valve is in the
            // solution, and gauge is in neither.
            File.WriteAllText(Path.Combine(_directory, PackageManagerConstants.SuiteFileRelativePath),
                "<Suite Name=\"Pumps\"><Product Name=\"Pump\" PackageName=\"pump\" /><Product Name=\"Valve\" PackageName=\"valve\" /><Product Name=\"Gauge\" PackageName=\"gauge\" /></Suite>");
            var installerOnDisk = _container.Resolve<Func<string, IOnDiskInstallerProduct>>()(Path.Combine(_directory, "Install.exe"));

            var source = _container.Resolve<Func<IEnumerable<IProduct>, IOnDiskSourceViewModel>>()(new[] { pumpInInstaller });
            await source.CreateOnDiskProductSuiteAsync(installerOnDisk);

            var suite = Assert.Single(source.Suites);
            Assert.Equal("Pumps", suite.Name);
            // Pump is selected because the installer holds it, valve is unselected, and only gauge
            // can be selected.
            Assert.Equal(new[] { true, false, false }, suite.SuiteContents.Select(p => p.Selected));
            Assert.Equal(new[] { false, false, true }, suite.SuiteContents.Select(p => p.IsSelectable));
            // With one of three products selected, the suite's Selected is expected to be null.
            Assert.Null(suite.Selected);
        }

        /// <summary>
        /// Makes a package through the factory keyed by IPackage, names it, and adds it to the
        /// solution.
        /// </summary>
        private IPackage AddPackage(string packageName)
        {
            var package = (IPackage)_distributionFactory[typeof(IPackage)](packageName, _solution);
            package.PackageName = packageName;
            _solution.AddDistribution(package);
            return package;
        }
    }
}
