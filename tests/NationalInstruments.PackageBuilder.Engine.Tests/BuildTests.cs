/*
 * End-to-end tests that build, clean, analyze and cancel package distributions through a container
 * with the engine and plug-in modules registered. Each test gets a fresh container, a new solution
 * and the builder, all working under a unique temporary folder that Dispose deletes.
 * CreateDistributionAsync writes input files, discovers them and moves them into a distribution.
 * CreatePackageAsync uses it to make a Pump package that depends on a separately added Valve
 * package. ReadArchive and ReadTarGz then unpack the built file so its members, control fields and
 * data can be compared as text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Autofac;
using Autofac.Features.Indexed;
using ICSharpCode.SharpZipLib.GZip;
using ICSharpCode.SharpZipLib.Tar;
using NationalInstruments.PackageBuilder.Engine.Models;
using Xunit;

namespace NationalInstruments.PackageBuilder.Engine.Tests
{
    /// <summary>
    /// A plug-in the composition finds beside 002's, whose analysis rule finds a package's missing
    /// license file.
    /// </summary>
    [Export(typeof(IPlugin))]
    public class LicenseRulePlugin : FailedPlugin, IPlugin, IAnalysisRule<IDistributionGroup>
    {
        public LicenseRulePlugin()
            : base("License rule", "License rule", null)
        {
        }

        /// <summary>
        /// Because the class names IPlugin in its own base list, calls made through IPlugin reach
        /// this hiding member rather than the base's. The plug-in returns itself as its only rule.
        /// </summary>
        public new IEnumerable<IAnalysisRule<IDistributionGroup>> GetAnalysisRules() => new[] { this };

        public IEnumerable<LogEntryPayload> Analyze(IDistributionGroup target, CancellationToken token)
        {
            // Only packages with a license path set are checked, and items of other kinds are
            // dropped by OfType. A package with no path yields nothing, and each package whose
            // file is absent yields one Error payload.
            return target.Distributions.OfType<IPackage>().Where(package => package.LicenseFile != null && !File.Exists(package.LicenseFile))
                .Select(package => new LogEntryPayload(LogLevel.Error, $"The license file of {package.Name} is missing."));
        }
    }

    public class BuildTests : IDisposable
    {
        /// <summary>
        /// A new Guid per test instance keeps runs apart. The constructor does not create this
        /// folder, so each test must create it (CreateDistributionAsync does) before Dispose,
        /// because Directory.Delete throws on a folder that does not exist.
        /// </summary>
        private readonly string _directory = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        private readonly IContainer _container;
        private readonly ISolution _solution;
        private readonly IBuilder _builder;

        public BuildTests()
        {
            _container = EngineContainer.Build();
            var provider = _container.Resolve<ISolutionProvider>();
            // The solution has to exist before the next line reads it from the provider.
            provider.NewSolution(false);
            _solution = provider.Solution;
            _builder = _container.Resolve<IBuilder>();
        }

        public void Dispose()
        {
            // The recursive delete also removes every output the builds wrote under out.
            _container.Dispose();
            Directory.Delete(_directory, true);
        }

        /// <summary>
        /// A distribution whose output folder is out/name, holding the items of a discovered
        /// folder (a.txt, sub and sub/b.txt) under the default target root's folder name.
        /// </summary>
        private async Task<IDistribution> CreateDistributionAsync(Type kind, string name)
        {
            // For name "Pump" this is <temp>/<guid>/in/Pump, holding a.txt and sub/b.txt, each
            // file containing its own letter.
            var input = Path.Combine(_directory, "in", name);
            Directory.CreateDirectory(Path.Combine(input, "sub"));
            File.WriteAllText(Path.Combine(input, "a.txt"), "a");
            File.WriteAllText(Path.Combine(input, "sub", "b.txt"), "b");
            // One discoverable path gives back one input item. Its dependents are the discovered
            // a.txt and sub.
            var inputItem = (await _solution.AddDiscoverableItemsAsync(new[] { input }, CancellationToken.None)).Single();
            // Distribution factories are keyed by interface type, so kind selects which concrete
            // distribution is made.
            var distribution = _container.Resolve<IIndex<Type, Func<string, ISolution, IDistribution>>>()[kind](name, _solution);
            distribution.OutputDirectory = Path.Combine(_directory, "out", name);
            _solution.AddDistribution(distribution);
            // The target root is the default root's logical name joined with the distribution
            // name. The first test shows this as ProgramFiles/Pump.
            var root = Path.Combine(_container.Resolve<ITargetRootDirectoryMapper>().DefaultRootDirectory.LogicalName, name);
            var fileItemFactory = _container.Resolve<Func<ISourceItem, string, IDistributionFileItem>>();
            var directoryItemFactory = _container.Resolve<Func<string, string, IDistributionDirectoryItem>>();
            // Only two levels are flattened: each direct dependent plus that dependent's own
            // dependents. That covers a.txt, sub and sub/b.txt, but anything nested deeper would
            // be left out of the distribution.
            foreach (var item in inputItem.DependentItems.SelectMany(item => new[] { item }.Concat(item.DependentItems)))
            {
                // Substring drops the input folder and its separator. For example,
                // <in>/Pump/sub/b.txt becomes sub/b.txt and then ProgramFiles/Pump/sub/b.txt.
                // Folders become directory items by name, and files keep their source item.
                var path = Path.Combine(root, item.AbsolutePath.Substring(input.Length + 1));
                (item.IsDirectory ? (IDistributionItem)directoryItemFactory(item.Name, path) : fileItemFactory(item, path)).MoveToDistribution(distribution);
            }
            return distribution;
        }

        private async Task<IPackage> CreatePackageAsync()
        {
            var package = (IPackage)await CreateDistributionAsync(typeof(IPackage), "Pump");
            package.PackageName = "pump";
            package.Synopsis = "Pump driver";
            package.Description = "Drives pumps.\n\nAll of them.";
            package.MaintainerName = "Pump Works";
            package.MaintainerEmail = "support@pump.example";
            package.AutoIncrementVersion = AutoIncrementVersionNumber.Update;
            // Valve gets no items and is not given a synopsis or maintainer, which the analysis
            // test relies on. It still needs its own output folder because building Pump's group
            // builds it too.
            var valve = (IPackage)_container.Resolve<IIndex<Type, Func<string, ISolution, IDistribution>>>()[typeof(IPackage)]("Valve", _solution);
            valve.PackageName = "valve";
            valve.Version = "2.1.0";
            valve.OutputDirectory = Path.Combine(_directory, "out", "Valve");
            _solution.AddDistribution(valve);
            // The relationship asks for exactly 2.0, but it is linked to Valve. The first test
            // expects the control file's Depends field to show Valve's own 2.1.0 instead.
            var relationship = _container.Resolve<PackageRelationship.Factory>()("valve", Constraint.Exact, "2.0");
            relationship.Package = valve;
            package.AddPackageRelationship(relationship);
            return package;
        }

        /// <summary>
        /// Parses a Unix ar archive. It checks the 8-byte magic, then reads each member's 60-byte
        /// header: the name is the first 16 bytes, trimmed, and the decimal size is the 10 bytes at
        /// offset 48. The data that follows is copied. A duplicate member name makes Add throw.
        /// </summary>
        private static Dictionary<string, byte[]> ReadArchive(string path)
        {
            var bytes = File.ReadAllBytes(path);
            Assert.Equal("!<arch>\n", Encoding.ASCII.GetString(bytes, 0, 8));
            var members = new Dictionary<string, byte[]>();
            // Member data is padded to an even offset, so an odd offset is moved on by one. For
            // example, debian-binary starts at 8, and its 4 bytes of data end at 8+60+4=72, which
            // needs no padding.
            for (var offset = 8; offset < bytes.Length; offset += offset % 2)
            {
                var size = int.Parse(Encoding.ASCII.GetString(bytes, offset + 48, 10).Trim());
                members.Add(Encoding.ASCII.GetString(bytes, offset, 16).Trim(), bytes.Skip(offset + 60).Take(size).ToArray());
                offset += 60 + size;
            }
            return members;
        }

        private static Dictionary<string, string> ReadTarGz(byte[] bytes)
        {
            var entries = new Dictionary<string, string>();
            // The gzip stream is decompressed first, then read as tar entries with UTF-8 names.
            using (var tar = new TarInputStream(new GZipInputStream(new MemoryStream(bytes)), Encoding.UTF8))
            {
                for (var entry = tar.GetNextEntry(); entry != null; entry = tar.GetNextEntry())
                {
                    var content = new MemoryStream();
                    tar.CopyEntryContents(content);
                    // Directory entries have no contents and map to empty strings. Entry names,
                    // including trailing slashes, become keys, and a repeated name makes Add
                    // throw.
                    entries.Add(entry.Name, Encoding.UTF8.GetString(content.ToArray()));
                }
            }
            return entries;
        }

        [Fact]
        public async Task APackageOfDiscoveredItemsIsBuiltWithItsControlFieldsRelationshipAndDataThenItsVersionIncremented()
        {
            var package = await CreatePackageAsync();
            package.CustomExecutes.Add(new CustomExecute { Step = StepType.Install, Schedule = ScheduleType.Post, ExeName = "setup.exe", Wait = true });

            // The package's group also covers the related Valve, which is why the success message
            // names both.
            await _builder.BuildAsync(_solution.GetDistributionGroup(package), CancellationToken.None);

            // The file name carries the version from before the build's increment, 1.0.0, and the
            // X64 architecture.
            var archive = ReadArchive(Path.Combine(_directory, "out", "Pump", "pump_1.0.0_X64.nipkg"));
            // The comparison depends on the dictionary listing members in the order they were
            // added, since none is ever removed.
            Assert.Equal(new[] { "debian-binary", "control.tar.gz", "data.tar.gz" }, archive.Keys);
            Assert.Equal("2.0\n", Encoding.ASCII.GetString(archive["debian-binary"]));
            var control = ReadTarGz(archive["control.tar.gz"]);
            // The synopsis fills the Description line. Each body line is indented by one space,
            // and the empty line between paragraphs becomes " .".
            Assert.Equal(
                "Package: pump\nVersion: 1.0.0\nArchitecture: X64\nDisplayName: Pump\nDisplayVersion: 1.0.0\nMaintainer: Pump Works <support@pump.example>\n"
                + "Depends: valve (= 2.1.0)\nDescription: Pump driver\n Drives pumps.\n .\n All of them.\nUserVisible: yes\nRequiresImmediateReboot: no\nRuntime: no\nStoreProduct: no\n",
                control["control"]);
            Assert.Contains("<customExecute step=\"Install\" schedule=\"Post\" root=\"\" exeName=\"setup.exe\" arguments=\"\" wait=\"true\"", control["instructions"]);
            // Folders appear with a trailing slash and empty contents, starting from the root
            // folder itself.
            Assert.Equal(new Dictionary<string, string>
            {
                ["ProgramFiles/"] = "", ["ProgramFiles/Pump/"] = "", ["ProgramFiles/Pump/sub/"] = "", ["ProgramFiles/Pump/sub/b.txt"] = "b", ["ProgramFiles/Pump/a.txt"] = "a"
            }, ReadTarGz(archive["data.tar.gz"]));
            Assert.True(File.Exists(Path.Combine(_directory, "out", "Valve", "valve_2.1.0_X64.nipkg")));
            // Update raises the third number, so 1.0.0 becomes 1.0.1 after the build.
            Assert.Equal("1.0.1", package.Version);
            Assert.Contains(_container.Resolve<ILogger>().LogEntries, entry => entry.Operation == Operation.Staging && entry.Text == "The build of Pump, Valve succeeded.");
        }

        [Fact]
        public async Task ASourceDistributionIsBuiltAsItsStagedFilesAndCleaningRemovesItAndThePackage()
        {
            var sources = await CreateDistributionAsync(typeof(ISourceDistribution), "Sources");
            var package = await CreatePackageAsync();
            // Staged files of a source distribution land under its output folder, then the target
            // root name, then the distribution's own folder.
            var output = Path.Combine(_directory, "out", "Sources", "ProgramFiles", "Sources");

            await _solution.BuildAllDistributionGroupsAsync(CancellationToken.None);
            // Paths are made relative to the staged folder and sorted, so the assertion does not
            // depend on enumeration order.
            var built = Directory.GetFiles(output, "*", SearchOption.AllDirectories).Select(path => path.Substring(output.Length + 1)).OrderBy(path => path).ToArray();
            await _builder.CleanDistributionGroupsAsync(_solution.DistributionGroups, CancellationToken.None);

            Assert.Equal(new[] { "a.txt", Path.Combine("sub", "b.txt") }, built);
            // GetFileSystemEntries throws on a missing folder, so these checks also require
            // cleaning to leave the output folders in place, only emptied.
            Assert.Empty(Directory.GetFileSystemEntries(Path.Combine(_directory, "out", "Sources")));
            Assert.Empty(Directory.GetFileSystemEntries(Path.Combine(_directory, "out", "Pump")));
        }

        [Fact]
        public async Task AnalysisLogsTheFaultsOfThePluginsRulesAndOfTheValuesChecks()
        {
            var package = await CreatePackageAsync();
            package.LicenseFile = Path.Combine(_directory, "license.rtf");
            package.Version = "1.x";

            // No license file is ever written, so the plug-in's rule reports Pump, and Valve's
            // unset fields fail the value checks.
            await _solution.AnalyzeAllDistributionGroupsAsync(CancellationToken.None);

            var errors = _container.Resolve<ILogger>().Errors.Where(entry => entry.Operation == Operation.Analysis);
            // The order is asserted: the version check, then Valve's three empty fields, and last
            // the plug-in rule's message.
            Assert.Equal(new[]
            {
                "Pump, Version: '1.x' is not a valid version. Use up to four numbers from 0 to 65535 separated by periods, such as 1.0.0.0.",
                "Valve, Synopsis: The value cannot be empty.",
                "Valve, Maintainer: The value cannot be empty.",
                "Valve, Contact email: The value cannot be empty.",
                "The license file of Pump is missing."
            }, errors.Select(entry => entry.Text));
        }

        [Fact]
        public async Task ACancelledBuildStopsAndSaysSo()
        {
            var package = await CreatePackageAsync();

            // The token is already cancelled. ThrowsAnyAsync also accepts derived exceptions such
            // as TaskCanceledException.
            await Assert.ThrowsAnyAsync<OperationCanceledException>(() => _builder.BuildAsync(_solution.GetDistributionGroup(package), new CancellationToken(true)));

            // Cancelling before any work means Pump's output folder is never created.
            Assert.False(Directory.Exists(Path.Combine(_directory, "out", "Pump")));
            // The warning has to be the very last log entry, after anything else the cancelled
            // build logged.
            var entry = _container.Resolve<ILogger>().LogEntries.Last();
            Assert.Equal(LogLevel.Warning, entry.Level);
            Assert.Equal("The build of Pump, Valve was cancelled.", entry.Text);
        }
    }
}
