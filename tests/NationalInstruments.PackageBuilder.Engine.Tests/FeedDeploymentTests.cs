/*
 * Tests deploying and cleaning repositories, installers and online feeds built from the packages
 * of a solution. Each test gets a fresh container, a new solution and the builder, working in a
 * unique temporary folder. AddPackage, AddRelationship and AddFeed build up the solution, with
 * every package writing to one shared packages folder and each feed writing to a folder named
 * after it. The builder then deploys, cleans or builds, and GetIndexedPackages reads back the
 * package names from a feed's Packages index.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Autofac;
using Autofac.Features.Indexed;
using AutoMapper;
using FeedServer;
using NationalInstruments.PackageBuilder.Engine.Models;
using NationalInstruments.PackageManagement.Deployment;
using Xunit;

namespace NationalInstruments.PackageBuilder.Engine.Tests
{
    public class FeedDeploymentTests : IDisposable
    {
        private readonly string _directory = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        private readonly IContainer _container;
        private readonly ISolution _solution;
        private readonly IBuilder _builder;

        public FeedDeploymentTests()
        {
            Directory.CreateDirectory(_directory);
            _container = EngineContainer.Build();
            var solutionProvider = _container.Resolve<ISolutionProvider>();
            solutionProvider.NewSolution(false);
            _solution = solutionProvider.Solution;
            _builder = _container.Resolve<IBuilder>();
        }

        public void Dispose()
        {
            _container.Dispose();
            Directory.Delete(_directory, true);
        }

        [Fact]
        public async Task ARepositoryGetsThePackageFilesOfItsProductsAndTheirIndex()
        {
            // No build runs first, yet the repository is expected to hold both package files, so
            // deploying has to produce them.
            var repository = AddFeed(typeof(ILocalFeed), "repository", AddPackage("pump"), AddPackage("valve"));

            await _builder.DeployFeedsAsync(new[] { repository }, CancellationToken.None);

            Assert.Equal(new[] { "pump", "valve" }, GetIndexedPackages(repository));
            // Index entries name the built file, and the file itself is copied next to the index.
            Assert.Contains("Filename: valve_1.0.0_X64.nipkg", File.ReadAllText(Path.Combine(repository.OutputDirectory, "Packages")));
            Assert.True(File.Exists(Path.Combine(repository.OutputDirectory, "pump_1.0.0_X64.nipkg")));
        }

        [Fact]
        public async Task AProductTakesItsDependenciesAndWithNonRequiredRelationsAlsoWhatItSuggests()
        {
            var pump = AddPackage("pump");
            // Depends marks a required relation and Suggests a non-required one. Both
            // relationships use Always with no version.
            AddRelationship(pump, AddPackage("valve"), Relation.Depends);
            AddRelationship(pump, AddPackage("gauge"), Relation.Suggests);
            var required = AddFeed(typeof(ILocalFeed), "required", pump);
            // Both feeds list the same pump product but make different choices about non-required
            // relations.
            var all = AddFeed(typeof(ILocalFeed), "all", pump);
            ((IPackageProduct)all.Products.Single()).IncludeNonRequiredRelations = true;

            await _builder.DeployFeedsAsync(new[] { required, all }, CancellationToken.None);

            Assert.Equal(new[] { "pump", "valve" }, GetIndexedPackages(required));
            // Only the feed that includes non-required relations takes the suggested gauge, after
            // the required valve.
            Assert.Equal(new[] { "pump", "valve", "gauge" }, GetIndexedPackages(all));
        }

        [Fact]
        public async Task AnInstallersSuiteFileReadsBackAndAnotherInstallerTakesItsProductFromItsRepository()
        {
            var pump = AddPackage("pump");
            pump.Synopsis = "Pumps water.";
            pump.Section = "Drivers";
            var installer = (IPackageInstaller)AddFeed(typeof(IPackageInstaller), "installer", pump);
            installer.Description = "All pumps.";
            installer.IncludeCertificates = true;
            var product = (IPackageInstallerProduct)installer.Products.Single();
            product.Preselect = true;
            product.CheckBoxDisabled = true;

            await _builder.DeployFeedsAsync(new[] { installer }, CancellationToken.None);
            var suitePath = Path.Combine(installer.OutputDirectory, PackageManagerConstants.SuiteFileRelativePath);
            // The suite file written by the deploy is read back through the package manager
            // wrapper.
            var suite = await _container.Resolve<IPackageManagerWrapper<IPackage, IFeed>>().GetSuiteDefinitionAsync(suitePath);
            // As the editor's feed view model adds a product of an installer on disk.
            var onDiskProduct = _container.Resolve<Func<string, IOnDiskInstallerProduct>>()(Path.Combine(installer.OutputDirectory, "Install.exe"));
            // The suite's single product is copied onto the on-disk product. MemberList.None turns
            // off AutoMapper's check that every member is mapped.
            _container.Resolve<IMapper>().Map(suite.SuiteContents.Single(), onDiskProduct, opt => { opt.ConfigureMap(MemberList.None); });
            var bundle = AddFeed(typeof(IPackageInstaller), "bundle");
            bundle.AddProduct(onDiskProduct);
            // The bundle has no packages of its own. Its product is taken from the first
            // installer's output, Install.exe.
            await _builder.DeployFeedsAsync(new[] { bundle }, CancellationToken.None);

            Assert.Equal("installer", suite.Name);
            Assert.Equal("All pumps.", suite.ShortDescription);
            var suiteProduct = suite.SuiteContents.Single();
            // The major version "1" is the first number of the package's 1.0.0 version.
            Assert.Equal(new[] { "pump", "Pumps water.", "1", "pump", "1.0.0", "X64", "Drivers" },
                new[] { suiteProduct.Name, suiteProduct.ShortDescription, suiteProduct.MajorVersion, suiteProduct.PackageName, suiteProduct.PackageVersion, suiteProduct.Architecture, suiteProduct.Section });
            var suiteText = File.ReadAllText(suitePath);
            Assert.Contains("IncludeCertificates=\"true\"", suiteText);
            Assert.Contains("Preselect=\"true\" CheckBoxDisabled=\"true\"", suiteText);
            // The bundle ends up with pump in its index and its package file.
            Assert.Equal(new[] { "pump" }, GetIndexedPackages(bundle));
            Assert.True(File.Exists(Path.Combine(bundle.OutputDirectory, "pump_1.0.0_X64.nipkg")));
        }

        [Fact]
        public async Task AFeedOnTheFeedServerIsPublishedToItsAddressAndCleanedFromIt()
        {
            var serverFolder = Path.Combine(_directory, "server");
            // Port 0 lets the system pick a free port, which the server then listens on.
            var address = $"http://localhost:{GetFreePort()}/";
            var feed = AddFeed(typeof(ISystemLinkFeed), "online", AddPackage("pump"));
            // An online feed's output is a URL on the server, not a local folder.
            feed.OutputDirectory = address + "feeds/pumps";
            using (var server = new FeedServerEndpoint(serverFolder, address))
            {
                server.Start();

                await _builder.DeployFeedsAsync(new[] { feed }, CancellationToken.None);
                // Files are read from the server's folder on disk under the URL's path.
                var published = Directory.GetFiles(Path.Combine(serverFolder, "feeds", "pumps")).Select(Path.GetFileName).OrderBy(name => name);
                await _builder.CleanFeedsAsync(new[] { feed }, CancellationToken.None);

                Assert.Equal(new[] { "Packages", "pump_1.0.0_X64.nipkg" }, published);
                // Cleaning removes the published folder from the server, not just its files.
                Assert.False(Directory.Exists(Path.Combine(serverFolder, "feeds", "pumps")));
            }
        }

        [Fact]
        public async Task CleaningRemovesWhatDeployingMadeAndLeavesOtherFiles()
        {
            var pump = AddPackage("pump");
            var repository = AddFeed(typeof(ILocalFeed), "repository", pump);
            var installer = AddFeed(typeof(IPackageInstaller), "installer", pump);
            await _builder.DeployFeedsAsync(_solution.Feeds, CancellationToken.None);
            // This file is added after the deploy, so the cleaning step did not create it.
            File.WriteAllText(Path.Combine(installer.OutputDirectory, "notes.txt"), "keep");

            await _builder.CleanFeedsAsync(_solution.Feeds, CancellationToken.None);

            // The repository holds only deployed files, so its whole folder goes.
            Assert.False(Directory.Exists(repository.OutputDirectory));
            // The installer's folder stays because notes.txt is still in it, and only that file is
            // left.
            Assert.Equal(new[] { "notes.txt" }, Directory.GetFiles(installer.OutputDirectory).Select(Path.GetFileName));
        }

        [Fact]
        public async Task BuildingTheSolutionBuildsTheDistributionsThenTheFeeds()
        {
            var pump = AddPackage("pump");
            pump.AutoIncrementVersion = AutoIncrementVersionNumber.Build;
            var repository = AddFeed(typeof(ILocalFeed), "repository", pump);
            var installer = AddFeed(typeof(IPackageInstaller), "installer", pump);

            await _builder.BuildSolutionAsync(_solution.DistributionGroups, _solution.Feeds, CancellationToken.None);
            var suite = await _container.Resolve<IPackageManagerWrapper<IPackage, IFeed>>().GetSuiteDefinitionAsync(Path.Combine(installer.OutputDirectory, PackageManagerConstants.SuiteFileRelativePath));

            // The build leaves the package at its next version; the repository takes the file
            // built, and the installer's suite names that file's version.
            Assert.Equal("1.0.0.1", pump.Version);
            // A single file at the built version shows that deploying the feeds did not build the
            // package again at its new version.
            Assert.Equal(new[] { "pump_1.0.0_X64.nipkg" }, Directory.GetFiles(pump.OutputDirectory).Select(Path.GetFileName));
            var index = File.ReadAllText(Path.Combine(repository.OutputDirectory, "Packages"));
            Assert.Contains("Version: 1.0.0\n", index);
            Assert.Contains("Filename: pump_1.0.0_X64.nipkg", index);
            Assert.Equal("1.0.0", suite.SuiteContents.Single().PackageVersion);
        }

        [Fact]
        public async Task AFeedThatFailsIsLoggedAndTheOthersAreStillBuilt()
        {
            var broken = AddFeed(typeof(IPackageInstaller), "broken");
            // The installer's only product points at an Install.exe that was never written.
            broken.AddProduct(_container.Resolve<Func<string, IOnDiskInstallerProduct>>()(Path.Combine(_directory, "missing", "Install.exe")));
            var pump = AddPackage("pump");
            // An online feed without an address cannot be built.
            AddFeed(typeof(ISystemLinkFeed), "unaddressed", pump).OutputDirectory = null;
            var repository = AddFeed(typeof(ILocalFeed), "repository", pump);

            await _builder.DeployFeedsAsync(_solution.Feeds, CancellationToken.None);

            var errors = _container.Resolve<ILogger>().Errors.Select(entry => entry.Text).ToArray();
            // One error comes from the broken installer and one from the feed with no address.
            // Deploying continues past both.
            Assert.Contains(MessageMetadata.PackageFileNotFound.Message, errors);
            Assert.Contains("The installer or repository 'unaddressed' cannot be built.", errors);
            // The repository is still deployed fully despite the two failing feeds.
            Assert.Equal(new[] { "pump" }, GetIndexedPackages(repository));
        }

        private IPackage AddPackage(string packageName)
        {
            // Every package writes to the shared packages folder, so each file name has to differ.
            var package = (IPackage)_container.Resolve<IIndex<Type, Func<string, ISolution, IDistribution>>>()[typeof(IPackage)](packageName, _solution);
            package.PackageName = packageName;
            package.OutputDirectory = Path.Combine(_directory, "packages");
            _solution.AddDistribution(package);
            return package;
        }

        private void AddRelationship(IPackage package, IPackage other, Relation relation)
        {
            var relationship = _container.Resolve<PackageRelationship.Factory>()(other.PackageName, Constraint.Always, null);
            relationship.Package = other;
            relationship.Relation = relation;
            package.AddPackageRelationship(relationship);
        }

        private IFeed AddFeed(Type feedType, string name, params IPackage[] packages)
        {
            var feed = _container.Resolve<IIndex<Type, Func<string, ISolution, IFeed>>>()[feedType](name, _solution);
            feed.OutputDirectory = Path.Combine(_directory, name);
            foreach (var package in packages)
            {
                // Product factories are keyed by the feed's concrete type, so each kind of feed
                // gets its own kind of product for the package.
                feed.AddProduct(_container.Resolve<IIndex<Type, Func<IPackage, IProduct>>>()[feed.GetType()](package));
            }
            _solution.Feeds.Add(feed);
            return feed;
        }

        private static string[] GetIndexedPackages(IFeed feed)
        {
            // Only lines starting with "Package: " are kept, in index order, with the prefix
            // stripped.
            return File.ReadAllLines(Path.Combine(feed.OutputDirectory, "Packages"))
                       .Where(line => line.StartsWith("Package: ")).Select(line => line.Substring("Package: ".Length)).ToArray();
        }

        private static int GetFreePort()
        {
            // Binding to port 0 makes the system choose a free port. Stopping the listener
            // releases it for the server.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
