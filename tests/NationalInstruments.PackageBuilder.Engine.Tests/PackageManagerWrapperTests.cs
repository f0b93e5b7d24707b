/*
 * Exercises the package-manager wrapper resolved from the engine container built for each test
 * instance. One test writes control files into a fresh temporary folder and points the
 * process-wide installed-folder setting at it, then checks how each control field becomes a
 * package model. The other tests expect a missing setting, a missing folder, or a missing or
 * malformed suite file to raise a DetailedException carrying the matching message metadata.
 * Dispose clears the setting and deletes the folder after every test.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Autofac;
using NationalInstruments.PackageBuilder.Engine.Models;
using PackageManager;
using Xunit;

namespace NationalInstruments.PackageBuilder.Engine.Tests
{
    public class PackageManagerWrapperTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new class instance for each test, so every test gets its own folder.
        /// </summary>
        private readonly string _directory = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        private readonly IContainer _container;
        private readonly IPackageManagerWrapper<IPackage, IFeed> _wrapper;

        public PackageManagerWrapperTests()
        {
            Directory.CreateDirectory(_directory);
            _container = EngineContainer.Build();
            _wrapper = _container.Resolve<IPackageManagerWrapper<IPackage, IFeed>>();
        }

        public void Dispose()
        {
            // The setting is process-wide, so it is cleared before the folder is deleted;
            // otherwise other tests could read a path that no longer exists.
            Environment.SetEnvironmentVariable(PackageManagerClient.InstalledFolderSetting, null);
            _container.Dispose();
            Directory.Delete(_directory, true);
        }

        [Fact]
        public async Task InstalledPackagesAreTheControlFilesThePackageManagerReports()
        {
            File.WriteAllText(Path.Combine(_directory, "gauge.control"),
                "Package: gauge\nVersion: 2.1\nArchitecture: X64\nDisplayName: Gauge\nSection: Utilities\nMaintainer: Ann <ann@example.com>\n" +
                "Depends: valve (= 2.0), pump\nSuggests: meter\nDescription: Reads pressure.\n Calibrated.\n .\n Twice.\nUserVisible: yes\n");
            // This file has no UserVisible field, so the test expects it to read as false, while
            // LegacyProduct: yes reads as true.
            File.WriteAllText(Path.Combine(_directory, "driver.control"), "Package: old-driver\nVersion: 1.0\nLegacyProduct: yes\n");
            Environment.SetEnvironmentVariable(PackageManagerClient.InstalledFolderSetting, _directory);

            var packages = (await _wrapper.GetInstalledPackagesAsync()).ToArray();

            var driver = packages[0];
            var gauge = packages[1];
            // The package from driver.control is expected first even though 'gauge' sorts before
            // 'old-driver', which fits an ordering by file name.
            Assert.Equal(new[] { "old-driver", "gauge" }, packages.Select(p => p.PackageName));
            Assert.True(driver.LegacyProduct);
            Assert.False(driver.UserVisible);
            Assert.Equal("Gauge", gauge.DisplayName);
            Assert.Equal("2.1", gauge.Version);
            Assert.True(gauge.UserVisible);
            Assert.True(gauge.IsUtility);
            Assert.Equal("ann@example.com", gauge.MaintainerEmail);
            Assert.Equal("Reads pressure.", gauge.Synopsis);
            // The first Description line becomes the synopsis and the indented lines become the
            // body. A lone ' .' line stands for an empty line, so the body is Calibrated., then an
            // empty line, then Twice.
            Assert.Equal("Calibrated.\n\nTwice.", gauge.Description);
            // 'valve (= 2.0)' maps to an Exact constraint on 2.0 and a bare 'pump' maps to Always
            // with an empty version. The Suggests entry keeps its own relation.
            Assert.Equal(new[] { "valve Depends Exact 2.0", "pump Depends Always ", "meter Suggests Always " },
                gauge.PackageRelationships.Select(r => $"{r.PackageName} {r.Relation} {r.Constraint} {r.Version}"));
        }

        [Fact]
        public async Task AMissingSettingOrFolderFailsWithTheInstalledPackagesMessage()
        {
            Environment.SetEnvironmentVariable(PackageManagerClient.InstalledFolderSetting, null);
            var missingSetting = await Assert.ThrowsAsync<DetailedException>(() => _wrapper.GetInstalledPackagesAsync());
            Environment.SetEnvironmentVariable(PackageManagerClient.InstalledFolderSetting, Path.Combine(_directory, "missing"));
            var missingFolder = await Assert.ThrowsAsync<DetailedException>(() => _wrapper.GetInstalledPackagesAsync());

            Assert.Same(MessageMetadata.CannotReadInstalledPackages, missingSetting.MessageMetadata);
            Assert.Same(MessageMetadata.CannotReadInstalledPackages, missingFolder.MessageMetadata);
            // For the missing-folder case, the log details must name the unreachable path.
            Assert.Contains("missing", missingFolder.LogDetails.ToString(false));
        }

        [Fact]
        public async Task ASuiteFileThatIsMissingOrMalformedFailsWithTheSuiteFileMessage()
        {
            var malformed = Path.Combine(_directory, "suite.xml");
            // The element is never closed, so reading fails while parsing the XML rather than
            // while looking up the file.
            File.WriteAllText(malformed, "<Suite");

            var missing = await Assert.ThrowsAsync<DetailedException>(() => _wrapper.GetSuiteDefinitionAsync(Path.Combine(_directory, "none", "suite.xml")));
            var invalid = await Assert.ThrowsAsync<DetailedException>(() => _wrapper.GetSuiteDefinitionAsync(malformed));

            Assert.Same(MessageMetadata.CannotReadSuiteFile, missing.MessageMetadata);
            Assert.Same(MessageMetadata.CannotReadSuiteFile, invalid.MessageMetadata);
        }
    }
}
