using System;
using System.Linq;
using Autofac;
using Autofac.Features.Indexed;
using NationalInstruments.PackageBuilder.Editor.ViewModels;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Engine.Models;
using Xunit;

namespace NationalInstruments.PackageBuilder.Editor.Tests
{
    /// <summary>
    /// The package sources of the add-packages and add-dependencies dialogs, made by the editor's
    /// factory from the engine's solution and package manager.
    /// </summary>
    public class PackageSourceTests : IDisposable
    {
        private readonly IContainer _container = EditorContainer.Build();
        private readonly ISolution _solution;

        public PackageSourceTests()
        {
            var provider = _container.Resolve<ISolutionProvider>();
            provider.NewSolution(false);
            _solution = provider.Solution;
        }

        public void Dispose() => _container.Dispose();

        [Fact]
        public void TheSolutionSourceOffersTheSolutionsPackagesButTheFilteredOne()
        {
            var distributionFactory = _container.Resolve<IIndex<Type, Func<string, ISolution, IDistribution>>>();
            var pump = AddPackage(distributionFactory, "pump");
            var valve = AddPackage(distributionFactory, "valve");
            _solution.AddDistribution(distributionFactory[typeof(ISourceDistribution)]("Sources", _solution));

            var source = _container.Resolve<IPackageSourceViewModelsFactory>().CreateSolutionPackageSourceViewModel(
                new[] { valve }, new[] { valve }, p => p.Equals(pump), new PackageNameAndArchitectureComparer(), Enumerable.Empty<Column>());

            var offered = Assert.Single(source.Packages);
            Assert.Same(valve, offered.Package);
            Assert.True(offered.Selected);
            Assert.False(offered.IsSelectable);
            Assert.Equal("Solution Packages", source.Label);
        }

        private IPackage AddPackage(IIndex<Type, Func<string, ISolution, IDistribution>> distributionFactory, string packageName)
        {
            var package = (IPackage)distributionFactory[typeof(IPackage)](packageName, _solution);
            package.PackageName = packageName;
            _solution.AddDistribution(package);
            return package;
        }
    }
}
