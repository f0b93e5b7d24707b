/*
 * Tests discovering input folders into a solution's source items, rediscovering and reassigning
 * them, deleting inputs, loading plug-ins and mapping target roots. Each test gets a fresh
 * container and a new solution, plus a unique temporary folder that the constructor creates and
 * Dispose deletes. CreateFiles lays out files under that folder, and AddDiscoverableAsync adds one
 * path and expects exactly one input back. Two plug-ins are exported here beside the others: one
 * throws on start so the failed-plug-in path can be checked, and one claims an extension.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Autofac;
using Autofac.Features.Indexed;
using NationalInstruments.PackageBuilder.Engine.Models;
using Xunit;

namespace NationalInstruments.PackageBuilder.Engine.Tests
{
    /// <summary>
    /// A plug-in the composition finds beside 002's, which cannot start.
    /// </summary>
    [Export(typeof(IPlugin))]
    public class ThrowingPlugin : FailedPlugin, IPlugin
    {
        public ThrowingPlugin()
            : base("Throwing", "Throwing", null)
        {
        }

        /// <summary>
        /// Because IPlugin is re-implemented here, the plug-in manager's call through IPlugin
        /// reaches this member, so the plug-in always fails to start.
        /// </summary>
        public new void Initialize(ISourceRootDirectoryMapper sourceRootDirectoryMapper, ITargetRootDirectoryMapper targetRootDirectoryMapper, IFileSystemAccessor fileSystemAccessor, ISolutionProvider solutionProvider, ILogger logger, IPluginService pluginService)
        {
            throw new InvalidOperationException("No runtime found.");
        }
    }

    /// <summary>
    /// A plug-in that owns the .broken files and discovers none of them.
    /// </summary>
    [Export(typeof(IPlugin))]
    public class BrokenFilesPlugin : FailedPlugin, IPlugin
    {
        public BrokenFilesPlugin()
            : base("Broken files", "Broken files", null)
        {
        }

        /// <summary>
        /// This hides the base's extensions. Calls through IPlugin see .broken because the class
        /// re-implements that interface.
        /// </summary>
        public new IEnumerable<string> FileExtensions => new[] { ".broken" };
    }

    public class DiscoveryTests : IDisposable
    {
        private readonly string _directory = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        private readonly IContainer _container;
        private readonly ISolution _solution;

        public DiscoveryTests()
        {
            // The folder must exist from the start, because Dispose deletes it even in tests that
            // write no files.
            Directory.CreateDirectory(_directory);
            _container = EngineContainer.Build();
            var provider = _container.Resolve<ISolutionProvider>();
            provider.NewSolution(false);
            _solution = provider.Solution;
        }

        public void Dispose()
        {
            _container.Dispose();
            Directory.Delete(_directory, true);
        }

        private string CreateFiles(params string[] relativePaths)
        {
            foreach (var path in relativePaths.Select(relativePath => Path.Combine(_directory, relativePath)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                // Each file's contents are its own full path, so files are never empty and are
                // unique.
                File.WriteAllText(path, path);
            }
            // The root is returned, not a file path, so callers combine it with the folder they
            // want.
            return _directory;
        }

        private async Task<ISourceItem> AddDiscoverableAsync(string path)
        {
            // Single fails the test when the path yields no new input, for example when it was
            // already added.
            return (await _solution.AddDiscoverableItemsAsync(new[] { path }, CancellationToken.None)).Single();
        }

        [Fact]
        public async Task AFolderAddedAsDiscoverableComesBackWithItsFilesFromTheDirectoryPlugin()
        {
            var input = await AddDiscoverableAsync(Path.Combine(CreateFiles(Path.Combine("pumps", "a.txt"), Path.Combine("pumps", "sub", "b.txt")), "pumps"));

            Assert.Same(input, _solution.InputSourceItems.Single());
            Assert.True(input.IsDirectory && input.IsDiscoverable);
            Assert.Equal(new[] { "a.txt", "sub" }, input.DependentItems.Select(item => item.Name).OrderBy(name => name));
            var sub = input.DependentItems.Single(item => item.IsDirectory);
            Assert.Equal("b.txt", sub.DependentItems.Single().Name);
            // The count is four: pumps, a.txt, sub and sub/b.txt.
            Assert.Equal(4, _solution.SourceItemsSet.Count);
            // Adding an existing input's path again gives back nothing new.
            Assert.Empty(await _solution.AddDiscoverableItemsAsync(new[] { input.AbsolutePath }, CancellationToken.None));
        }

        [Fact]
        public async Task RediscoveringAFolderAddsWhatCameAndKeepsWhatWentAsMissing()
        {
            var input = await AddDiscoverableAsync(Path.Combine(CreateFiles(Path.Combine("pumps", "a.txt")), "pumps"));
            var gone = input.DependentItems.Single();
            File.Delete(gone.AbsolutePath);
            CreateFiles(Path.Combine("pumps", "b.txt"));
            var builder = _container.Resolve<IBuilder>();

            // The first rediscovery sees a.txt gone and b.txt new. The state is captured before
            // a.txt is recreated for the second pass.
            await builder.DiscoverInputItemsAsync(new[] { input }, _solution.SourceItemsSet, CancellationToken.None);
            var wasMissing = gone.IsMissing;
            CreateFiles(Path.Combine("pumps", "a.txt"));
            await builder.DiscoverInputItemsAsync(new[] { input }, _solution.SourceItemsSet, CancellationToken.None);

            Assert.True(wasMissing);
            Assert.False(gone.IsMissing);
            // No sorting is applied, so the order in which dependents are kept is part of what is
            // asserted. The same a.txt object comes back instead of a new one.
            Assert.Equal(new[] { "a.txt", "b.txt" }, input.DependentItems.Select(item => item.Name));
            // The count is three: pumps, a.txt and b.txt. No duplicate is made for the returning
            // file.
            Assert.Equal(3, _solution.SourceItemsSet.Count);
        }

        [Fact]
        public void AnUndiscoverableFolderIsAnInputWithoutItsContent()
        {
            var path = Path.Combine(CreateFiles(Path.Combine("docs", "a.txt")), "docs");

            // An undiscoverable folder is added without awaiting, and its files are never looked
            // at.
            var input = _solution.AddUndiscoverableDirectories(new[] { path }).Single();

            Assert.True(input.IsDirectory);
            Assert.False(input.IsDiscoverable || input.IsMissing);
            Assert.Empty(input.DependentItems);
            // Only the folder itself enters the set, not docs/a.txt.
            Assert.Same(input, _solution.SourceItemsSet.Single());
        }

        [Fact]
        public async Task AMissingInputReassignedToAFolderIsDiscoveredThereAndItsPackageItemsFollow()
        {
            var missingPath = Path.Combine(_directory, "gone");
            // The path was never created, so the input is added as missing.
            var missing = await AddDiscoverableAsync(missingPath);
            var package = _container.Resolve<IIndex<Type, Func<string, ISolution, IDistribution>>>()[typeof(IPackage)]("Pump", _solution);
            _solution.AddDistribution(package);
            // The file item is built on a hand-made source item that is already marked missing and
            // sits under the missing folder.
            var fileItem = _container.Resolve<Func<ISourceItem, string, IDistributionFileItem>>()(new SourceItem(Path.Combine(missingPath, "a.txt"), false) { IsMissing = true }, "a.txt");
            fileItem.MoveToDistribution(package);
            var foundPath = Path.Combine(CreateFiles(Path.Combine("found", "a.txt")), "found");

            // Reassigning replaces the input instead of renaming it. The old item stays missing
            // and leaves the set, and a new input is discovered at foundPath.
            await _solution.ReassignInputItemAsync(missing, foundPath, CancellationToken.None);

            Assert.True(missing.IsMissing);
            var input = _solution.InputSourceItems.Single();
            Assert.Equal(foundPath, input.AbsolutePath);
            Assert.False(input.IsMissing);
            Assert.DoesNotContain(missing, _solution.SourceItemsSet);
            // The package's file item now points at the a.txt found in the new folder and is
            // connected again.
            Assert.Same(input.DependentItems.Single(), fileItem.SourceItem);
            Assert.True(fileItem.Connected && fileItem.SourceItem.IsInDistribution);
        }

        [Fact]
        public async Task DeletingAnInputTakesOutTheItemsNoOtherInputLeadsTo()
        {
            var pumps = await AddDiscoverableAsync(Path.Combine(CreateFiles(Path.Combine("pumps", "a.txt"), Path.Combine("pumps", "sub", "b.txt")), "pumps"));
            // The sub folder is a second input, although it is also reachable through pumps.
            var sub = await AddDiscoverableAsync(Path.Combine(_directory, "pumps", "sub"));

            _solution.DeleteInputItem(pumps);

            Assert.Same(sub, _solution.InputSourceItems.Single());
            // Only items that sub still reaches survive: sub and b.txt. The pumps folder and a.txt
            // go.
            Assert.Equal(new[] { "b.txt", "sub" }, _solution.SourceItemsSet.Select(item => item.Name).OrderBy(name => name));
        }

        [Fact]
        public void APluginThatThrowsOnInitializeIsFailedAndItsMessageLogged()
        {
            // Resolving the plug-in manager starts every exported plug-in, so the failure is
            // already logged.
            var plugins = _container.Resolve<IPluginManager>().InitializedPlugins.ToList();

            // The plug-in that threw is replaced by a FailedPlugin that keeps the exception, while
            // the other plug-ins still load.
            var failed = Assert.IsType<FailedPlugin>(plugins.Single(plugin => plugin.Name == "Throwing"));
            Assert.Equal("No runtime found.", failed.Exception.Message);
            Assert.Contains(plugins, plugin => plugin is Plugins.Directory.Directory);
            // Single means this is the only error logged, so BrokenFilesPlugin loads without one.
            var entry = _container.Resolve<ILogger>().Errors.Single();
            Assert.Equal(Operation.LoadPlugins, entry.Operation);
            Assert.Contains("'Throwing' failed and is disabled: No runtime found.", entry.Text);
        }

        [Fact]
        public void APathMapsToItsLogicalRoot()
        {
            var mapper = _container.Resolve<ITargetRootDirectoryMapper>();
            var programData = mapper.RootDirectories.Single(root => root.LogicalName == "ProgramData");
            var physicalPath = Path.Combine(programData.PhysicalPath, "Pumps", "pump.dll");

            var logicalPath = mapper.ConvertPhysicalPathToLogicalName(physicalPath);

            Assert.Equal(Path.Combine("ProgramData", "Pumps", "pump.dll"), logicalPath);
            // With nothing excluded the path belongs to ProgramData. Excluding that root leaves no
            // match, so the result is null.
            Assert.Same(programData, mapper.GetRootDirectoryOfPhysicalPath(physicalPath, new TargetRootDirectory[0]));
            Assert.Null(mapper.GetRootDirectoryOfPhysicalPath(physicalPath, new[] { programData }));
            // A path under no root comes back unchanged.
            Assert.Equal(_directory, mapper.ConvertPhysicalPathToLogicalName(_directory));
            // Under the x86 filter the 64-bit program files root is not offered.
            Assert.DoesNotContain(mapper.RootDirectories.Where(new TargetRootsFilter("x86").Filter), root => root.LogicalName == "ProgramFiles_64");
        }
    }
}
