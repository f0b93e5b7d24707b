/*
 * Drives the engine through its container. Each test resolves services, builds a solution in code,
 * saves it, loads it back and saves it again. Comparing the two saved files for identical text,
 * and checking that cross references come back as the same loaded objects, shows that a round trip
 * loses nothing. Other tests cover files that fail to load, an input that cannot be discovered but
 * is kept while the rest loads, and how the logger separates entries, errors and its internal
 * file. Each test owns a temporary folder and a fresh container, and clears the installed-folder
 * setting on disposal.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Autofac;
using Autofac.Features.Indexed;
using AutoMapper;
using NationalInstruments.PackageBuilder.Engine.Models;
using NationalInstruments.PackageManagement.Deployment;
using PackageManager;
using Xunit;

namespace NationalInstruments.PackageBuilder.Engine.Tests
{
    public class SolutionTests : IDisposable
    {
        private readonly string _directory = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        private readonly IContainer _container;

        public SolutionTests()
        {
            Directory.CreateDirectory(_directory);
            _container = EngineContainer.Build();
        }

        public void Dispose()
        {
            // Cleared because the setting is process-wide and one test points it at this folder.
            Environment.SetEnvironmentVariable(PackageManagerClient.InstalledFolderSetting, null);
            _container.Dispose();
            Directory.Delete(_directory, true);
        }

        /// <summary>
        /// Fails if any service needed at the editor's start-up has no registration.
        /// </summary>
        [Fact]
        public void ResolvesWhatTheEditorsStartResolves()
        {
            Assert.NotNull(_container.Resolve<ILogger>());
            Assert.NotNull(_container.Resolve<IFileSystemAccessor>());
            Assert.NotNull(_container.Resolve<IDirectoryManager>());
            Assert.NotNull(_container.Resolve<IPackageManagerWrapper<IPackage, IFeed>>());
            Assert.NotNull(_container.Resolve<IInternalLogPathProvider>());
            Assert.NotNull(_container.Resolve<IPluginManager>());
            Assert.NotNull(_container.Resolve<ISolutionProvider>());
            Assert.NotNull(_container.Resolve<EnabledFeatures>());
        }

        [Fact]
        public async Task ASavedSolutionLoadsBackTheSame()
        {
            var provider = _container.Resolve<ISolutionProvider>();
            // Starts from a fresh solution held by the provider; later loads replace it.
            provider.NewSolution(false);
            var solution = provider.Solution;
            var sourceFile = Path.Combine(_directory, "pump.dll");
            File.WriteAllText(sourceFile, "pump");
            // Discovering one file is expected to yield exactly one source item, which the file
            // item below wraps.
            var sourceItem = (await solution.AddDiscoverableItemsAsync(new[] { sourceFile }, CancellationToken.None)).Single();

            // Distribution factories are indexed by the distribution interface and take a display
            // name and the owning solution.
            var distributionFactory = _container.Resolve<IIndex<Type, Func<string, ISolution, IDistribution>>>();
            var pump = (IPackage)distributionFactory[typeof(IPackage)]("Pump", solution);
            var valve = (IPackage)distributionFactory[typeof(IPackage)]("Valve", solution);
            solution.AddDistribution(pump);
            solution.AddDistribution(valve);
            solution.AddDistribution(distributionFactory[typeof(ISourceDistribution)]("Sources", solution));
            pump.PackageName = "pump";
            pump.Version = "1.2.3";
            pump.AutoIncrementVersion = AutoIncrementVersionNumber.Build;
            pump.RequiresImmediateReboot = true;
            pump.Description = "Pumps.";
            // The factory takes a package name, a constraint and a version. The Package link is
            // set separately, so saving must record it and loading must reconnect it to the loaded
            // Valve.
            var relationship = _container.Resolve<PackageRelationship.Factory>()("valve", Constraint.Exact, "2.0");
            relationship.Package = valve;
            pump.AddPackageRelationship(relationship);
            // The same default root is used for the custom execute and the item paths. Loading
            // must return this exact instance.
            var root = _container.Resolve<ITargetRootDirectoryMapper>().DefaultRootDirectory;
            pump.CustomExecutes.Add(new CustomExecute { Root = root, ExeName = "setup.exe", Arguments = "/q", Schedule = ScheduleType.Post, Wait = true });
            // Destinations are relative paths under the root's logical name, so the file ends up
            // at <root>/bin/pump.dll through the folder's path.
            var folder = _container.Resolve<Func<string, string, IDistributionDirectoryItem>>()("bin", Path.Combine(root.LogicalName, "bin"));
            folder.MoveToDistribution(pump);
            var file = _container.Resolve<Func<ISourceItem, string, IDistributionFileItem>>()(sourceItem, Path.Combine(folder.DestinationRelativePath, "pump.dll"));
            file.InstallToGac = true;
            file.MoveToDistribution(pump);
            var shortcut = _container.Resolve<Func<string, string, IDistributionShortcutItem>>()("Pump", Path.Combine(root.LogicalName, "Pump.lnk"));
            // The shortcut refers to the file object rather than a path, so loading must restore a
            // reference to the loaded file item.
            shortcut.Target = file;
            shortcut.MoveToDistribution(pump);

            var feedFactory = _container.Resolve<IIndex<Type, Func<string, ISolution, IFeed>>>();
            var productFactory = _container.Resolve<IIndex<Type, Func<IPackage, IProduct>>>();
            var repository = feedFactory[typeof(ILocalFeed)]("Repository", solution);
            repository.OutputDirectory = "feed";
            // Product factories are keyed by the feed's runtime type, so a local feed and an
            // installer each get their own kind of product for the same package.
            repository.AddProduct(productFactory[repository.GetType()](valve));
            var installer = (IPackageInstaller)feedFactory[typeof(IPackageInstaller)]("Installer", solution);
            installer.IncludeCertificates = true;
            var installerProduct = (IPackageInstallerProduct)productFactory[installer.GetType()](pump);
            installerProduct.Preselect = true;
            installer.AddProduct(installerProduct);
            // As the editor's feed view model adds a product of an installer on disk.
            var onDiskProduct = _container.Resolve<Func<string, IOnDiskInstallerProduct>>()(Path.Combine(_directory, "suite"));
            // The on-disk product is created from a folder path and then filled from a media
            // definition. MemberList.None stops AutoMapper from validating unmapped members for
            // this single map.
            _container.Resolve<IMapper>().Map<MediaProductDefinition, IOnDiskInstallerProduct>(
                new MediaProductDefinition { Name = "Runtime", Section = "Drivers", PackageName = "runtime", PackageVersion = "3.0" }, onDiskProduct, opt => { opt.ConfigureMap(MemberList.None); });
            installer.AddProduct(onDiskProduct);
            solution.Feeds.Add(repository);
            solution.Feeds.Add(installer);

            var savedPath = Path.Combine(_directory, "Pumps.pbs");
            // If saving fails, the out error text becomes the assertion message.
            Assert.True(provider.TrySaveSolution(savedPath, out var saveError), saveError);
            // The editor's views read the solution on each notice.
            provider.PropertyChanged += (sender, e) => Assert.NotNull(provider.Solution);
            // The handler added above runs for every change notice raised during this load and
            // fails if Solution is null at that moment.
            var result = await provider.TryLoadSolutionAsync(savedPath, false);
            var loaded = provider.Solution;
            var resavedPath = Path.Combine(_directory, "Again.pbs");
            // Saving the loaded solution to a second file allows a text comparison, so any field
            // that loading drops or changes shows up as a difference.
            Assert.True(provider.TrySaveSolution(resavedPath, out var resaveError), resaveError);

            Assert.True(result.ToBoolean(), result.FailureMessage);
            // A successful load replaces the provider's solution with a new object.
            Assert.NotSame(solution, loaded);
            Assert.Equal(File.ReadAllText(savedPath), File.ReadAllText(resavedPath));
            var loadedPump = (IPackage)loaded.Distributions[0];
            // Distributions keep their saved order (Pump, Valve, Sources), so index 1 is the
            // loaded Valve, and the relationship must point at that instance.
            Assert.Same(loaded.Distributions[1], loadedPump.PackageRelationships.Single().Package);
            Assert.Same(loadedPump.DistributionItems.OfType<IDistributionFileItem>().Single(), loadedPump.DistributionItems.OfType<IDistributionShortcutItem>().Single().Target);
            // After loading, the file's source item must be marked as being in a distribution.
            Assert.True(loadedPump.DistributionItems.OfType<IDistributionFileItem>().Single().SourceItem.IsInDistribution);
            Assert.Same(root, loadedPump.CustomExecutes.Single().Root);
            Assert.Equal("Runtime", loaded.Feeds[1].Products.OfType<IOnDiskInstallerProduct>().Single().Name);
            // Section is not checked on the loaded product, so the saved text is searched to show
            // that it was written.
            Assert.Contains("Drivers", File.ReadAllText(savedPath));
        }

        [Fact]
        public async Task ARelationshipAndAProductTakenFromTheInstalledPackagesReopenAsSaved()
        {
            // Only a control file is written; no package file sits beside it.
            File.WriteAllText(Path.Combine(_directory, "gauge.control"), "Package: gauge\nVersion: 2.1\nArchitecture: X64\nDisplayName: Gauge\n");
            // The wrapper reads installed packages from this folder, so with one control file here
            // exactly one installed package is expected.
            Environment.SetEnvironmentVariable(PackageManagerClient.InstalledFolderSetting, _directory);
            var provider = _container.Resolve<ISolutionProvider>();
            provider.NewSolution(false);
            var solution = provider.Solution;
            // As the package selector's installed-package source offers it.
            var gauge = (await _container.Resolve<IPackageManagerWrapper<IPackage, IFeed>>().GetInstalledPackagesAsync()).Single();
            var pump = (IPackage)_container.Resolve<IIndex<Type, Func<string, ISolution, IDistribution>>>()[typeof(IPackage)]("Pump", solution);
            solution.AddDistribution(pump);
            var relationship = _container.Resolve<PackageRelationship.Factory>()(gauge.PackageName, Constraint.Exact, gauge.Version);
            // The relationship and the installer product share one installed-package object, and
            // after reloading they must still share one instance.
            relationship.Package = gauge;
            pump.AddPackageRelationship(relationship);
            var installer = _container.Resolve<IIndex<Type, Func<string, ISolution, IFeed>>>()[typeof(IPackageInstaller)]("Installer", solution);
            // The output stays inside the temporary folder, so deploying writes nowhere else.
            installer.OutputDirectory = Path.Combine(_directory, "installer");
            installer.AddProduct(_container.Resolve<IIndex<Type, Func<IPackage, IProduct>>>()[installer.GetType()](gauge));
            solution.Feeds.Add(installer);
            var savedPath = Path.Combine(_directory, "Gauges.pbs");
            Assert.True(provider.TrySaveSolution(savedPath, out var saveError), saveError);

            var result = await provider.TryLoadSolutionAsync(savedPath, false);
            var resavedPath = Path.Combine(_directory, "Again.pbs");
            Assert.True(provider.TrySaveSolution(resavedPath, out var resaveError), resaveError);
            // Deploying is awaited with no expected exception, so the missing package file must be
            // logged rather than thrown.
            await _container.Resolve<IBuilder>().DeployFeedsAsync(provider.Solution.Feeds, CancellationToken.None);

            Assert.True(result.ToBoolean(), result.FailureMessage);
            Assert.Equal(File.ReadAllText(savedPath), File.ReadAllText(resavedPath));
            var loadedGauge = ((IPackage)provider.Solution.Distributions.Single()).PackageRelationships.Single().Package;
            Assert.Equal("gauge", loadedGauge.PackageName);
            Assert.Same(loadedGauge, ((IPackageProduct)provider.Solution.Feeds.Single().Products.Single()).Package);
            // The PackageFileNotFound message is expected among the logged errors.
            Assert.Contains(MessageMetadata.PackageFileNotFound.Message, _container.Resolve<ILogger>().Errors.Select(entry => entry.Text));
        }

        [Fact]
        public async Task AFileThatIsMissingMalformedOrNewerFailsWithItsMessage()
        {
            var provider = _container.Resolve<ISolutionProvider>();
            provider.NewSolution(false);
            var open = provider.Solution;
            var malformed = Path.Combine(_directory, "malformed.pbs");
            // The XML is well formed and uses format version 1, but its Package element has no
            // Name attribute.
            File.WriteAllText(malformed, "<PackageBuilderSolution FormatVersion=\"1\"><Distributions><Package /></Distributions></PackageBuilderSolution>");
            var newer = Path.Combine(_directory, "newer.pbs");
            // Uses a FormatVersion above the one the loader accepts.
            File.WriteAllText(newer, "<PackageBuilderSolution FormatVersion=\"2\" />");

            var missingResult = await provider.TryLoadSolutionAsync(Path.Combine(_directory, "missing.pbs"), false);
            var malformedResult = await provider.TryLoadSolutionAsync(malformed, false);
            var newerResult = await provider.TryLoadSolutionAsync(newer, false);

            Assert.False(missingResult.ToBoolean());
            Assert.Contains("does not exist", missingResult.FailureMessage);
            Assert.False(malformedResult.ToBoolean());
            Assert.Contains("not a valid", malformedResult.FailureMessage);
            Assert.Contains("Package has no Name", malformedResult.FailureMessage);
            Assert.False(newerResult.ToBoolean());
            Assert.Contains("newer version", newerResult.FailureMessage);
            // None of the three failed loads may replace the solution that was already open.
            Assert.Same(open, provider.Solution);
        }

        [Fact]
        public async Task AnInputThatCannotBeDiscoveredIsLoggedAndKeptAndTheRestOpens()
        {
            var input = Path.Combine(_directory, "pump.broken");
            File.WriteAllText(input, "pump");
            var path = Path.Combine(_directory, "Broken.pbs");
            // The input is marked discoverable, yet the test expects discovery of the .broken file
            // to fail.
            File.WriteAllText(path, $"<PackageBuilderSolution FormatVersion=\"1\"><Inputs><Input Path=\"{input}\" IsDirectory=\"false\" IsDiscoverable=\"true\" /></Inputs>"
                + "<Distributions><Package Name=\"Pump\" /></Distributions></PackageBuilderSolution>");
            var provider = _container.Resolve<ISolutionProvider>();

            var result = await provider.TryLoadSolutionAsync(path, false);

            Assert.True(result.ToBoolean(), result.FailureMessage);
            // The input that failed discovery stays in the solution's inputs, and the package
            // still loads.
            Assert.Equal(input, provider.Solution.InputSourceItems.Single().AbsolutePath);
            Assert.Equal("Pump", provider.Solution.Distributions.Single().Name);
            // Exactly one Discovery error is expected, and it carries the DiscoveryFailed message
            // text.
            var entry = _container.Resolve<ILogger>().Errors.Single(error => error.Operation == Operation.Discovery);
            Assert.Equal(MessageMetadata.DiscoveryFailed.Message, entry.Text);
        }

        [Fact]
        public void TheLogKeepsEntriesAndErrorsApartAndWritesItsInternalLog()
        {
            var logger = _container.Resolve<ILogger>();
            var logFolder = Path.Combine(_directory, "Logs");
            // Internal logging takes the file system, directory and package-manager services plus
            // the folder it writes into. The plug-in start-up lines checked below reach the file
            // only because logging starts before the plug-in manager is resolved.
            logger.StartInternalLogging(_container.Resolve<IFileSystemAccessor>(), _container.Resolve<IDirectoryManager>(),
                _container.Resolve<IPackageManagerWrapper<IPackage, IFeed>>(), new LogFolder(logFolder));
            // As the editor's start resolves it once logging has started; the test assembly's
            // throwing plug-in logs its failure.
            _container.Resolve<IPluginManager>();
            // Removes the plug-in start-up entries so the lists hold only the calls below; those
            // lines stay in the internal file.
            logger.ClearLogEntries();

            logger.Info("Loaded.");
            logger.Warn("Version is old.", Operation.Analysis);
            logger.Error("Crashed.", Operation.ApplicationLifecycle, Duration.Instantaneous);
            // The argument array fills the message's placeholder, giving "...cannot be added to
            // 'bin'."
            logger.LogMessage(MessageMetadata.CannotDropItemIntoEditor, null, new[] { "bin" });
            // Internal messages go only to the file, with an 'Internal: ' prefix, and never to
            // LogEntries.
            logger.Internal("Layout saved.");
            logger.StopInternalLogging();

            Assert.Equal(new[] { "Loaded.", "Version is old.", "Crashed.", "The following items cannot be added to 'bin'." }, logger.LogEntries.Select(entry => entry.Text));
            // Only the warning and the metadata message count as errors; the Error call's entry is
            // expected in LogEntries but not in Errors.
            Assert.Equal(new[] { "Version is old.", "The following items cannot be added to 'bin'." }, logger.Errors.Select(entry => entry.Text));
            // Errors[1] is the metadata message, whose error code comes from its MessageMetadata.
            Assert.Equal(1004, logger.Errors[1].ErrorCode);
            // Exactly one log file is expected in the folder.
            var internalLog = File.ReadAllText(Directory.GetFiles(logFolder).Single());
            Assert.Contains("Crashed.", internalLog);
            Assert.Contains("Internal: Layout saved.", internalLog);
            Assert.Contains("Internal: Initialized plug-in: Directory Support", internalLog);
            // Clearing empties both lists at once.
            logger.ClearLogEntries();
            Assert.Empty(logger.LogEntries);
            Assert.Empty(logger.Errors);
        }

        /// <summary>
        /// Points internal logging at a folder that the test chooses.
        /// </summary>
        private sealed class LogFolder : IInternalLogPathProvider
        {
            public LogFolder(string path)
            {
                InternalLogFolderPath = path;
            }

            public string InternalLogFolderPath { get; }
        }
    }
}
