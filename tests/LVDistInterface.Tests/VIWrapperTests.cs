/*
 * Runs the wrappers around the support VIs against files in a fresh folder under the temp
 * directory. The constructor fills that folder with an empty file for each wrapper's VIName, and
 * Dispose deletes the whole folder. The wrappers in a test share one LVInterop, which is how the
 * abort and reset tests observe the same AbortRequested flag. Missing inputs come back as "File
 * was not found" lines in the errors list. A missing VI file instead throws FileNotFoundException
 * out of Call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NationalInstruments.PackageBuilder.Plugins.LVDistributionSupport;
using NationalInstruments.TestStand.Interop.AdapterAPI;
using Xunit;

namespace LVDistInterface.Tests
{
    /// <summary>
    /// The support-VI wrappers, run through the VI-runtime stand-in with their VIs in a temporary
    /// folder.
    /// </summary>
    public sealed class VIWrapperTests : IDisposable
    {
        /// <summary>
        /// A GUID in "N" format gives each test its own folder, because xUnit creates a new
        /// instance of the class for every test.
        /// </summary>
        private readonly string _root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        private readonly LVInterop _interop = new LVInterop(new Version(19, 0));

        public VIWrapperTests()
        {
            Directory.CreateDirectory(Path.Combine(_root, "SupportVIs"));
            foreach (var vi in new[] { GetVIsInProjectVI.VIName, GetLVVersionForFilesVI.VIName, AnalyzeDistributionVI.VIName, AbortDistributionVI.VIName, ResetAbortDistributionVI.VIName })
            {
                // Empty files are enough, since these tests only need the VI paths to exist. A VI
                // path that does not exist makes Call throw, as the last test shows.
                File.WriteAllText(VIPath(vi), "");
            }
        }

        public void Dispose() => Directory.Delete(_root, true);

        private string VIPath(string viName) => Path.Combine(_root, "SupportVIs", viName);

        private string CreateFile(string name)
        {
            var path = Path.Combine(_root, name);
            File.WriteAllText(path, "");
            return path;
        }

        [Fact]
        public void GetVIsInProjectListsTheProjectsItemsWithTheirCallType()
        {
            var projectPath = Path.Combine(_root, "App.lvproj");
            // The items "My Computer" and "Shapes" have no URL and are not listed, so only two
            // files come back. Their names still join with "/" into PathInProject. The upper-case
            // .LVCLASS URL is still taken as a class member call whose ClassPath equals its
            // SourcePath, while Main.vi is a plain VI call with an empty ClassPath.
            File.WriteAllText(projectPath,
                "<Project><Item Name=\"My Computer\"><Item Name=\"Main.vi\" URL=\"Main.vi\"/>" +
                "<Item Name=\"Shapes\"><Item Name=\"Shape.lvclass\" URL=\"Shape.LVCLASS\"/></Item></Item></Project>");

            using (var vi = new GetVIsInProjectVI(VIPath(GetVIsInProjectVI.VIName), _interop))
            {
                Assert.True(vi.Call(projectPath, out List<LVCodeFile> files, out List<string> errors));

                Assert.Empty(errors);
                Assert.Equal(2, files.Count);
                Assert.Equal(TellaVioCallTypes.TellaVioCallType_VI, files[0].CallType);
                Assert.Equal(Path.Combine(_root, "Main.vi"), files[0].SourcePath);
                Assert.Equal("", files[0].ClassPath);
                Assert.Equal("My Computer/Main.vi", files[0].PathInProject);
                Assert.Equal(TellaVioCallTypes.TellaVioCallType_ClassMemberCall, files[1].CallType);
                Assert.Equal(files[1].SourcePath, files[1].ClassPath);
                Assert.Equal("My Computer/Shapes/Shape.lvclass", files[1].PathInProject);
            }
        }

        [Fact]
        public void GetVIsInProjectWithAMissingProjectReportsItWithoutCallingTheVI()
        {
            var missingProject = Path.Combine(_root, "Missing.lvproj");

            // The VI itself is missing too: calling it would throw.
            using (var vi = new GetVIsInProjectVI(Path.Combine(_root, "NoSuch.vi"), _interop))
            {
                // Call returns false with the missing-project message and raises no exception, so
                // the project file is checked before the absent VI would be called.
                Assert.False(vi.Call(missingProject, out List<LVCodeFile> files, out List<string> errors));

                Assert.Empty(files);
                Assert.Equal(new[] { $"File was not found: '{missingProject}'." }, errors);
            }
        }

        [Fact]
        public void GetLVVersionForFilesQueriesTheFilesFoundAndReportsTheMissingOne()
        {
            var first = CreateFile("First.vi");
            var missing = Path.Combine(_root, "Missing.vi");
            var last = CreateFile("Last.vi");
            // The missing file sits between two existing ones. The result shows that the file
            // after it is still queried and that versions keep the input order without the missing
            // entry.
            var files = new List<LVFile>(new[] { first, missing, last }.Select(path => new LVCodeFile(TellaVioCallTypes.TellaVioCallType_VI, path, "", "")));

            using (var vi = new GetLVVersionForFilesVI(VIPath(GetLVVersionForFilesVI.VIName), _interop))
            {
                // Call reports false as soon as any file is missing, even though versions still
                // come back for the others.
                Assert.False(vi.Call(files, out List<LVVersionInfo> versions, out List<string> errors));

                Assert.Equal(new[] { first, last }, versions.Select(v => v.Path));
                Assert.Equal(new[] { $"File was not found: '{missing}'." }, errors);
            }
        }

        [Fact]
        public void AnalyzeDistributionPutsMissingProjectsBeforeTheVIsFindings()
        {
            var missingProject = Path.Combine(_root, "Missing.lvproj");
            var missingItem = Path.Combine(_root, "Gone.vi");
            // The project file and its only item are both missing, while the loose VI exists. The
            // project is expected to be reported before its item.
            var project = new LVProject(missingProject, "", new[] { new LVCodeFile(TellaVioCallTypes.TellaVioCallType_VI, missingItem, "", "") });
            var looseVIs = new[] { new LVCodeFile(TellaVioCallTypes.TellaVioCallType_VI, CreateFile("Loose.vi"), "", "") };

            using (var vi = new AnalyzeDistributionVI(VIPath(AnalyzeDistributionVI.VIName), _interop))
            {
                vi.Call(new[] { project }, looseVIs, new BuildOptions(), out List<string> errors);

                Assert.Equal(new[] { $"File was not found: '{missingProject}'.", $"File was not found: '{missingItem}'." }, errors);
            }
        }

        [Fact]
        public void AbortAndResetAbortSetAndClearTheSessionsAbortFlag()
        {
            using (var abort = new AbortDistributionVI(VIPath(AbortDistributionVI.VIName), _interop))
            using (var reset = new ResetAbortDistributionVI(VIPath(ResetAbortDistributionVI.VIName), _interop))
            {
                // Both wrappers were built on _interop, so abort sets the same flag that reset
                // then clears.
                Assert.True(abort.Call());
                Assert.True(_interop.AbortRequested);

                Assert.True(reset.Call());
                Assert.False(_interop.AbortRequested);
            }
        }

        [Fact]
        public void AMissingVIFileReachesTheCaller()
        {
            using (var abort = new AbortDistributionVI(Path.Combine(_root, "NoSuch.vi"), _interop))
            {
                // Unlike a missing input, a missing VI is not turned into an error line: the
                // exception propagates out of Call.
                Assert.Throws<FileNotFoundException>(() => abort.Call());
            }
        }
    }
}
