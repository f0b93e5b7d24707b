/*
 * Runs the tools package's commands through an Ide object and checks the transcript lines each run
 * returns. A run first gives a state line such as "command MAX: shown, enabled", and may follow it
 * with launch, dialog, web, navigate or event log lines. Each test opens its own Ide and disposes
 * it at the end. Tests that pass false to Ide expect the tool programs to be absent, and some of
 * them write their own registry keys and program files before running a command. Several
 * expectations follow Mono's behaviour: there is no browser or folder opener, and registry key
 * names come back in lower case.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using NationalInstruments.MeasurementStudio.Interfaces80;
using NationalInstruments.MeasurementStudio.Interfaces85;
using VisualStudioHost;
using Xunit;

namespace NationalInstruments.MeasurementStudio.Tools.Tests
{
    /// <summary>
    /// The tools package's jobs, run from the IDE host stand-in as a click runs them.
    /// </summary>
    public class ToolsPackageTests
    {
        /// <summary>
        /// Registry path under LocalMachine where the MIB and About tests write the product's keys.
        /// </summary>
        private const string ProductKey = @"SOFTWARE\National Instruments\Measurement Studio";

        [Fact]
        public void AWebPageCommandAsksForItsPageThenHandsTheOtherAddressToTheBrowser()
        {
            using (Ide ide = new Ide())
            {
                // Run returns the lines that this one command produced, in order.
                var done = ide.Run("MStudioHomePage");

                // The command first requests its own page, and that request fails with 404; only
                // then does it hand the other address to the browser.
                Assert.Contains("web: GET http://www.vendor.example/mstudio: 404 Not Found", done);
                // Mono has no browser to hand a URL to: the failure is reported.
                Assert.Contains(done, line => line.StartsWith("event log: Error: Error: Cannot find the specified file"));
            }
        }

        [Fact]
        public void WithNoLicenceOnlyThePurchaseAndActivateCommandsOfTheLicenceStatesShow()
        {
            using (Ide ide = new Ide())
            {
                // Purchase and Activate may write further lines after their state line, so only
                // the first line is compared.
                Assert.Equal("command Purchase: shown, enabled", ide.Run("Purchase").First());
                Assert.Equal("command Activate: shown, enabled", ide.Run("Activate").First());
                // Each hidden command is expected to produce exactly one line, its state line, so
                // nothing else runs for it.
                Assert.Equal(new[] { "command EvaluationHomePage: hidden, enabled" }, ide.Run("EvaluationHomePage"));
                Assert.Equal(new[] { "command BetaHomePage: hidden, enabled" }, ide.Run("BetaHomePage"));
                Assert.Equal(new[] { "command CheckInLicenses: hidden, enabled" }, ide.Run("CheckInLicenses"));
            }
        }

        [Fact]
        public void ActivatingTellsThatTheLicenceServerRefused()
        {
            using (Ide ide = new Ide())
            {
                // The caption and the text come from PublicResources, so the expected line changes
                // along with the resource strings.
                Assert.Contains("dialog: " + PublicResources.MeasurementStudio + ": " + PublicResources.ActivationFailed, ide.Run("Activate"));
            }
        }

        /// <summary>
        /// Each row pairs a command with its program path relative to Machine.Folder, then a space,
        /// then the arguments; a trailing space means no arguments, and only CheckForUpdates passes
        /// one.
        /// </summary>
        [Theory]
        [InlineData("MAX", "MAX/NIMax.exe ")]
        [InlineData("IOTrace", "NI Spy/NI IO Trace.exe ")]
        [InlineData("DSM", "System Manager/SystemManager.exe ")]
        [InlineData("MIB", "Measurement Studio/InstallerBuilder/InstallerBuilder.exe ")]
        [InlineData("CheckForUpdates", "NI Package Manager/NIPackageManager.exe --initial-view=Updates")]
        [InlineData("MStudioHelp", "Measurement Studio/Help/MeasurementStudio.chm ")]
        [InlineData("GettingStartedGuide", "Measurement Studio/Help/Measurement Studio Getting Started Guide.pdf ")]
        public void ALaunchCommandStartsTheProgramWhereTheRegistryPointsIt(string command, string launch)
        {
            using (Ide ide = new Ide())
            {
                // Exactly two lines are expected: the state line and the launch line.
                Assert.Equal(new[] { "command " + command + ": shown, enabled", "launch: " + Path.Combine(Machine.Folder, launch) }, ide.Run(command));
            }
        }

        [Fact]
        public void WithoutTheProgramsTheToolCommandsHideOrTellThatTheyAreMissing()
        {
            // With the programs absent, MAX and IOTrace just hide, while DSM, MIB, CheckForUpdates
            // and Examples still run and report what is missing in a dialog.
            using (Ide ide = new Ide(false))
            {
                Assert.Equal(new[] { "command MAX: hidden, enabled" }, ide.Run("MAX"));
                Assert.Equal(new[] { "command IOTrace: hidden, enabled" }, ide.Run("IOTrace"));
                Assert.Contains("dialog: " + PublicResources.MeasurementStudio + ": " + Resources.DsmNotInstalled, ide.Run("DSM"));
                Assert.Contains("dialog: " + PublicResources.MeasurementStudio + ": " + Resources.MibNotInstalled, ide.Run("MIB"));
                Assert.Contains("dialog: " + PublicResources.MeasurementStudio + ": " + Resources.PackageManagerNotInstalled, ide.Run("CheckForUpdates"));
                Assert.Contains("dialog: " + PublicResources.MeasurementStudio + ": " + Resources.ExamplesPathNotFound, ide.Run("Examples"));
            }
        }

        [Fact]
        public void ExamplesOpensTheExamplesFolderOfThePublicDocuments()
        {
            using (Ide ide = new Ide())
            {
                var done = ide.Run("Examples");

                // The folder is found; Mono opens no folder in another program, and says so.
                Assert.DoesNotContain(done, line => line.StartsWith("dialog:"));
                // Because there is no dialog line, ExamplesPathNotFound was not raised; the error
                // in the event log comes from the attempt to open the folder that was found.
                Assert.Contains(done, line => line.StartsWith("event log: Error: Error: Cannot find the specified file"));
            }
        }

        [Fact]
        public void DsmStartsTheNewestRegisteredVersionElseTheOneInTheSharedFolder()
        {
            using (Ide ide = new Ide(false))
            {
                // Three copies are written: the one registered as 12.0, one under the shared
                // folder, and one in folder "9" that is registered as 9.0.
                string newest = Machine.WriteProgram(Path.Combine(Machine.Folder, "12", "SystemManager.exe"));
                string shared = Machine.WriteProgram(Path.Combine(Machine.Folder, "Shared", "System Manager", "9.0", "SystemManager.exe"));
                using (RegistryKey dsm = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\National Instruments\Distributed System Manager"))
                {
                    dsm.CreateSubKey("9.0").SetValue("Path", Machine.WriteProgram(Path.Combine(Machine.Folder, "9", "SystemManager.exe")));
                    dsm.CreateSubKey("12.0").SetValue("Path", newest);
                    // The "latest" subkey points at a file that is never written, and the test
                    // expects it not to be chosen.
                    dsm.CreateSubKey("latest").SetValue("Path", Path.Combine(Machine.Folder, "latest.exe"));
                }
                // NISHAREDDIR gives the shared folder root; the fallback is expected at
                // Shared/System Manager/9.0/SystemManager.exe beneath it.
                Registry.LocalMachine.CreateSubKey(@"SOFTWARE\National Instruments\Common\Installer").SetValue("NISHAREDDIR", Path.Combine(Machine.Folder, "Shared"));

                // With 9.0, 12.0 and "latest" registered, the 12.0 copy is expected.
                Assert.Contains("launch: " + newest + " ", ide.Run("DSM"));

                // Deleting the whole key leaves only the shared folder, so the second run is
                // expected to launch the shared copy.
                Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\National Instruments\Distributed System Manager");
                Assert.Contains("launch: " + shared + " ", ide.Run("DSM"));
            }
        }

        [Fact]
        public void MibFallsBackToTheSharedInstallerBuilderComponent()
        {
            using (Ide ide = new Ide(false))
            {
                string shared = Machine.WriteProgram(Path.Combine(Machine.Folder, "Shared", "InstallerBuilder.exe"));
                // CurrentVersion's Path points at a folder named "Nothing" that holds no program,
                // so the command is expected to take the path from the Shared Components key.
                Registry.LocalMachine.CreateSubKey(ProductKey + @"\CurrentVersion").SetValue("Path", Path.Combine(Machine.Folder, "Nothing"));
                Registry.LocalMachine.CreateSubKey(ProductKey + @"\Shared\Components\Installer Builder").SetValue("Path", shared);

                Assert.Contains("launch: " + shared + " ", ide.Run("MIB"));
            }
        }

        [Fact]
        public void TheAboutPageListsTheEditionTheVersionsAndTheWellNamedClassLibraries()
        {
            using (Ide ide = new Ide())
            {
                // Three library keys end in a version number, and NoVersionInName has none; Common
                // appears twice, as 19.0 and as 18.0.
                using (RegistryKey libraries = Registry.LocalMachine.CreateSubKey(ProductKey + @"\Components\ClassLibraries"))
                {
                    libraries.CreateSubKey("Common 19.0").SetValue("Version", "19.0.1");
                    libraries.CreateSubKey("Common 18.0").SetValue("Version", "18.0.3");
                    libraries.CreateSubKey("UI Controls 19.0").SetValue("Version", "19.0.2");
                    libraries.CreateSubKey("NoVersionInName").SetValue("Version", "1.0");
                }

                var done = ide.Run("About");

                // The navigate line carries the page's path after its 10-character prefix
                // "navigate: "; backslashes are turned to slashes so Mono can open the file.
                string page = File.ReadAllText(done.Single(line => line.StartsWith("navigate: ")).Substring(10).Replace('\\', '/'));
                Assert.Contains("<h1>2019</h1>", page);
                Assert.Contains("<td>19.0.1.49152</td>", page);
                // No edition is licensed: the edition's row is empty.
                Assert.Contains("<td>Edition</td><td></td>", page.Replace("\r", "").Replace("\n", "").Replace(" ", ""), StringComparison.Ordinal);
                // Mono's registry keeps key names in lower case.
                Assert.Contains("<span>common</span></td><td style = \"background-color: #82AFD1\" width=\"100%\"><span>19.0.1</span>", page, StringComparison.OrdinalIgnoreCase);
                Assert.Contains("<span>UI Controls</span>", page, StringComparison.OrdinalIgnoreCase);
                // Of two versions of a component, the page lists the newer.
                Assert.DoesNotContain("18.0.3", page);
                Assert.DoesNotContain("NoVersionInName", page, StringComparison.OrdinalIgnoreCase);
                // The key without a version in its name is left off the page and reported as a
                // warning in the event log instead.
                Assert.Contains(done, line => line.StartsWith("event log: Warning: ") && line.IndexOf("NoVersionInName", StringComparison.OrdinalIgnoreCase) >= 0);
            }
        }

        [Fact]
        public void TheLicensesPageSaysThatNoClassLibraryIsLicensed()
        {
            using (Ide ide = new Ide())
            {
                var done = ide.Run("LicenseMStudio");

                // Read the same way as the About page: take the path after "navigate: " and change
                // backslashes to slashes.
                string page = File.ReadAllText(done.Single(line => line.StartsWith("navigate: ")).Substring(10).Replace('\\', '/'));
                Assert.Contains(Resources.NoLicenseItemsFound, page);
            }
        }

        [Fact]
        public void TheStartupLicenceDialogShowsOnlyWhenItsOptionIsSet()
        {
            using (Ide ide = new Ide())
            {
                // The startup dialog would appear while the Ide opens, not during a Run, so the
                // host's whole transcript is searched.
                Assert.DoesNotContain(ide.Host.Transcript, line => line.StartsWith("dialog:"));
            }
            // The second argument sets the option as name=value; with it set to true the
            // evaluation startup dialog is expected.
            using (Ide ide = new Ide(true, "NI Measurement Studio.General.ShowActivationStartupDialog=true"))
            {
                Assert.Contains("dialog: " + PublicResources.MeasurementStudio + ": " + PublicResources.EvaluationStartup, ide.Host.Transcript);
            }
        }

        [Fact]
        public void AtShutdownTheLicencesAreCheckedInWithoutFault()
        {
            // No using block here: Dispose is the action under test, so it runs inside Do, which
            // returns the lines that the action produced.
            Ide ide = new Ide();
            var done = ide.Do(host => host.Dispose());

            Assert.Equal("begin shutdown", done.First());
            // Neither a line containing "failed" nor an error in the event log may appear during
            // shutdown.
            Assert.DoesNotContain(done, line => line.Contains("failed") || line.StartsWith("event log: Error"));
        }

        [Fact]
        public void TheProjectHelperFindsTheProjectsItemsAndWritesTheReferencesItAdds()
        {
            using (Ide ide = new Ide())
            {
                IMsProjectHelper helper = ide.Host.GetService<IMsProjectHelper>();
                // EnvDTE collections count from 1, so this passes the solution's first project.
                helper.Initialize(ide.Host.Dte.Solution.Item(1));

                Assert.Equal(ProjectType.CSharp, helper.ProjectType);
                // The code file hangs under its assistant file; names compare without case.
                Assert.Equal("Task.cs", helper.GetItem("task.cs").Name);
                helper.AddReferences(new[] { "System.Xml" });
                // The reference is checked in the project file on disk, which shows the helper
                // writes what it adds.
                Assert.Contains("<Reference Include=\"System.Xml\" />", File.ReadAllText(Ide.ProjectFile("App.csproj")));
            }
        }

        [Fact]
        public void TheOtherPackagesGetTheServicesTheToolsPackageOffers()
        {
            using (Ide ide = new Ide())
            {
                Assert.NotNull(ide.Host.GetService<IMsRegistryKeys>());
                Assert.NotNull(ide.Host.GetService<IMsInstall>());
                Assert.NotNull(ide.Host.GetService<IMsDirectories>());
                Assert.NotNull(ide.Host.GetService<IMsError>());
                Assert.NotNull(ide.Host.GetService<IMsHelp>());
                Assert.NotNull(ide.Host.GetService<IMsProduct>());
                Assert.NotNull(ide.Host.GetService<IMsProduct2>());
                Assert.NotNull(ide.Host.GetService<IMsProjectHelper>());
                Assert.NotNull(ide.Host.GetService<IMsShell>());
                Assert.NotNull(ide.Host.GetService<IMsAspCodeGeneratorManager>());
                Assert.NotNull(ide.Host.GetService<IMsInstrumentDriverHelper>());
                // One dictionary for all: what one package adds, another reads.
                ide.Host.GetService<IMsGlobalDictionary>().Add("key", 1);
                Assert.Equal(1, ide.Host.GetService<IMsGlobalDictionary>()["key"]);
            }
        }
    }
}
