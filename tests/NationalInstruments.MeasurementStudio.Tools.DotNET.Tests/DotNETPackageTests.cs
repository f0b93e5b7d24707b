/*
 * Runs the package's jobs inside an Ide host and compares the lines each action records, such as
 * "reference added: …", "item added: …" or "dialog: …". Each test writes its own project or web
 * site with Ide.WriteProject or Ide.WriteWebSite and installs libraries with
 * InstalledClassLibraries.Add. It then starts the host with Start or StartOn. After that it
 * performs the action through ide.Do or ide.Run, which return the recorded lines. The helpers
 * Dialog and Refusal rebuild the exact message lines from the package's resources, so expectations
 * follow resource text. Tests that write a DoNotPromptProjects.txt file beside the package or
 * change an option put them back in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Microsoft.VisualStudio.TemplateWizard;
using Microsoft.Win32;
using NationalInstruments.MeasurementStudio.Interfaces80;
using NationalInstruments.MeasurementStudio.Interfaces86;
using NationalInstruments.MeasurementStudio.Interfaces90;
using VisualStudioHost;
using VSLangProj;
using Xunit;
using DotNETServices = NationalInstruments.MeasurementStudio.Tools.DotNET.Services;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET.Tests
{
    /// <summary>
    /// The package's jobs, run from the IDE host stand-in: its commands, the events it handles and
    /// the templates' wizards. The licence server refuses, so each licensed job ends at its check.
    /// </summary>
    public class DotNETPackageTests
    {
        /// <summary>
        /// Library names the tests install. UI and Forms are given Gadgets as a dependency where a
        /// test passes it, and Forms is installed with the licensed flag set to true.
        /// </summary>
        private const string Gadgets = "NationalInstruments.Gadgets";
        private const string GadgetsUI = "NationalInstruments.Gadgets.UI";
        private const string GadgetsForms = "NationalInstruments.Gadgets.Forms";

        /// <summary>
        /// Rebuilds the line the host records for a message box: the "dialog: " prefix, then the
        /// product title resource, then the text.
        /// </summary>
        private static string Dialog(string text)
        {
            return "dialog: " + PublicResources.MeasurementStudio + ": " + text;
        }

        /// <summary>
        /// Formats the licence-required resource with the edition into a dialog line. For example,
        /// the Forms reference expects it with LicensedEdition.Professional.
        /// </summary>
        private static string Refusal(LicensedEdition edition)
        {
            return Dialog(string.Format(PublicResources.LicenseRequiredFormat, edition));
        }

        /// <summary>
        /// The licence file is looked for beside the project file.
        /// </summary>
        private static string Licx(string project)
        {
            return Path.Combine(Path.GetDirectoryName(project), "licenses.licx");
        }

        /// <summary>
        /// Adds a reference to an assembly to the solution's project and returns what it did.
        /// </summary>
        private static List<string> AddReference(Ide ide, string assembly)
        {
            // The solution's first project is cast to VSProject and takes the reference. Running
            // the add through Do captures the lines that the package's handlers record.
            return ide.Do(host => ((VSProject)host.Dte.Solution.Projects.Item(1)).References.Add(assembly));
        }

        /// <summary>
        /// Looks the reference up by name on the same first project. Callers wrap the later Remove
        /// in Do to capture its output.
        /// </summary>
        private static Reference Reference(Ide ide, string name)
        {
            return ((VSProject)ide.Host.Dte.Solution.Projects.Item(1)).References.Item(name);
        }

        [Fact]
        public void StartingOffersTheSevenServices()
        {
            using (Ide ide = new Ide())
            {
                // Starting without any project is enough for the seven services to be offered.
                ide.Start();

                Assert.Equal(".cs", ide.Host.GetService<IMsCSharpLanguage>().DottedDefaultExtension);
                Assert.Equal(".vb", ide.Host.GetService<IMsVisualBasicLanguage>().DottedDefaultExtension);
                Assert.IsType<DotNETServices.RegistryKeys>(ide.Host.GetService<IMsDotNETRegistryKeys>());
                Assert.IsType<DotNETServices.ProjectHelper>(ide.Host.GetService<IMsDotNETProjectHelper>());
                Assert.IsType<DotNETServices.AspProjectHelper>(ide.Host.GetService<IMsAspProjectHelper>());
                Assert.IsType<DotNETServices.ClassLibraryLoader>(ide.Host.GetService<IMsDotNETClassLibraryLoader2008>());
                Assert.IsType<DotNETServices.Directories>(ide.Host.GetService<IMsDotNETDirectories>());
            }
        }

        [Fact]
        public void TheFourCommandsAreHiddenWhileTheLicenceServerRefuses()
        {
            using (Ide ide = new Ide())
            {
                string app = Ide.WriteProject("App.csproj");
                string site = Ide.WriteWebSite("Site");
                ide.StartOn(app);
                // The three project commands run with the C# project loaded. The web-site command
                // runs after the site is selected, so each of the four records one status line,
                // and every line must end in "hidden, enabled".
                List<string> done = new[] { "RefreshProjectLicenseFile", "AddRemoveClassLibrary", "UpdateProjectReferences" }.SelectMany(ide.Run).ToList();
                ide.Host.Select(site);
                done.AddRange(ide.Run("RefreshWebConfigFile"));

                Assert.Equal(4, done.Count);
                Assert.All(done, line => Assert.EndsWith(": hidden, enabled", line));
            }
        }

        [Fact]
        public void AReferenceAddedBringsTheLibrariesItDependsOn()
        {
            using (Ide ide = new Ide())
            {
                // Gadgets is installed first so that the UI library, registered as depending on
                // it, can bring it in. The expected lines show the UI reference added before its
                // dependency.
                InstalledClassLibraries.Add(Gadgets, "19.0.45.1", false);
                string ui = InstalledClassLibraries.Add(GadgetsUI, "19.0.45.1", false, Gadgets);
                string app = Ide.WriteProject("App.csproj");
                ide.StartOn(app);

                Assert.Equal(new[] { "reference added: App/App.csproj: " + GadgetsUI, "reference added: App/App.csproj: " + Gadgets }, AddReference(ide, ui));
            }
        }

        [Fact]
        public void InAVisualBasicProjectTheNamespacesOfTheLibrariesAddedAreImported()
        {
            using (Ide ide = new Ide())
            {
                InstalledClassLibraries.Add(Gadgets, "19.0.45.1", false);
                string ui = InstalledClassLibraries.Add(GadgetsUI, "19.0.45.1", false, Gadgets);
                string app = Ide.WriteProject("App.vbproj");
                ide.StartOn(app);

                // Only the import for the dependency is checked among the lines the Visual Basic
                // project records.
                Assert.Contains("import added: App/App.vbproj: " + Gadgets, AddReference(ide, ui));
            }
        }

        [Fact]
        public void AReferenceToALicensedLibraryStopsAtTheLicenceCheck()
        {
            using (Ide ide = new Ide())
            {
                InstalledClassLibraries.Add(Gadgets, "19.0.45.1", false);
                string forms = InstalledClassLibraries.Add(GadgetsForms, "19.0.45.1", true, Gadgets);
                string app = Ide.WriteProject("App.csproj");
                ide.StartOn(app);

                // The reference itself is still added. The licence check then refuses at the
                // Professional edition, and no licenses.licx is written.
                Assert.Equal(new[] { "reference added: App/App.csproj: " + GadgetsForms, Refusal(LicensedEdition.Professional) }, AddReference(ide, forms));
                Assert.False(File.Exists(Licx(app)));
            }
        }

        [Fact]
        public void AReferenceAddedToAWebSiteBringsItsDependenciesAndRegistersItsControlUntilItIsRemoved()
        {
            using (Ide ide = new Ide())
            {
                InstalledClassLibraries.Add(Gadgets, "19.0.45.1", false);
                // Web sites add references by full assembly name through AddFromGAC, so the
                // installed file's path is turned into its display name.
                string ui = AssemblyName.GetAssemblyName(InstalledClassLibraries.Add(GadgetsUI, "19.0.45.1", false, Gadgets)).FullName;
                string site = Ide.WriteWebSite("Site");
                ide.StartOn(site);
                VsWebSite.AssemblyReferences references = ((VsWebSite.VSWebSite)ide.Host.Dte.Solution.Projects.Item(1).Object).References;
                // Reloads web.config on every call and reads the namespace attribute of each
                // element under the controls elements. This lets the check before and the check
                // after removal each see the current file.
                Func<IEnumerable<string>> controls = () => XDocument.Load(Path.Combine(site, "web.config")).Descendants("controls").Elements().Select(e => e.Attribute("namespace").Value);

                // Only lines starting with "reference" are compared, because the site add records
                // other lines too.
                Assert.Equal(new[] { "reference added: Site: " + GadgetsUI, "reference added: Site: " + Gadgets }, ide.Do(host => references.AddFromGAC(ui)).Where(line => line.StartsWith("reference")));
                Assert.Contains(GadgetsUI, controls());

                // Removing the reference by its short name must also take its control registration
                // out of web.config.
                ide.Do(host => references.Item(GadgetsUI).Remove());
                Assert.DoesNotContain(GadgetsUI, controls());
            }
        }

        [Fact]
        public void ALicensedLibraryAddedToAWebSiteIsListedInItsLicenses()
        {
            using (Ide ide = new Ide())
            {
                string forms = AssemblyName.GetAssemblyName(InstalledClassLibraries.Add(GadgetsForms, "19.0.45.1", true)).FullName;
                string site = Ide.WriteWebSite("Site");
                ide.StartOn(site);

                Assert.Contains("item added: Site: licenses.licx", ide.Do(host => ((VsWebSite.VSWebSite)host.Dte.Solution.Projects.Item(1).Object).References.AddFromGAC(forms)));
                // The licx entry pairs the type GadgetsForms.Control with the library's full
                // assembly name.
                Assert.Contains(GadgetsForms + ".Control, " + forms, File.ReadAllText(Path.Combine(site, "licenses.licx")));
            }
        }

        [Fact]
        public void RemovingALicensedReferenceDropsItsLicences()
        {
            using (Ide ide = new Ide())
            {
                string forms = InstalledClassLibraries.Add(GadgetsForms, "19.0.45.1", true);
                string app = Ide.WriteProject("App.csproj", forms);
                // Seeds licenses.licx with one line for the referenced Forms library, so the
                // removal has an entry to drop.
                File.WriteAllText(Licx(app), GadgetsForms + ".Control, " + AssemblyName.GetAssemblyName(forms).FullName + "\n");
                ide.StartOn(app);

                ide.Do(host => Reference(ide, GadgetsForms).Remove());

                Assert.DoesNotContain(GadgetsForms, File.ReadAllText(Licx(app)));
            }
        }

        [Fact]
        public void RemovingAReferenceWhoseFileIsGoneOffersToDropItsLicences()
        {
            using (Ide ide = new Ide())
            {
                // The reference points at a dll under a Gone folder that is never created, so its
                // file is missing when the reference is removed.
                string app = Ide.WriteProject("App.csproj", Path.Combine(Ide.Solution, "Gone", "NationalInstruments.Gone.dll"));
                File.WriteAllText(Licx(app), "NationalInstruments.Gone.Thing, NationalInstruments.Gone, Version=1.0.0.0, Culture=neutral, PublicKeyToken=0123456789abcdef\n");
                ide.StartOn(app);

                // The broken-link dialog is shown, and the licence line is still dropped, leaving
                // the file empty apart from whitespace.
                Assert.Contains(Dialog(Resources.BrokenLinkError), ide.Do(host => Reference(ide, "NationalInstruments.Gone").Remove()));
                Assert.Equal(string.Empty, File.ReadAllText(Licx(app)).Trim());
            }
        }

        [Fact]
        public void OutdatedReferencesFoundAtLoadAreUpdatedSilentlyInExamplesNotMarkedDoNotPrompt()
        {
            using (Ide ide = new Ide())
            {
                InstalledClassLibraries.Add(Gadgets, "19.0.45.1", false);
                // Both example projects reference the 18.0 copy, while 19.0 is the newer installed
                // version.
                string outdated = InstalledClassLibraries.Add(Gadgets, "18.0.45.1", false);
                string example = Ide.WriteProject("NationalInstruments.Examples.Dial.csproj", outdated);
                string marked = Ide.WriteProject("NationalInstruments.Examples.Knob.csproj", outdated);
                using (RegistryKey installer = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\National Instruments\Common\Installer"))
                {
                    // Points the installer's documents directory value at the folder where the
                    // example projects were written.
                    installer.SetValue("NIPUBDOCSDIR", Ide.Solution);
                }
                string doNotPrompt = Path.Combine(Path.GetDirectoryName(typeof(Package).Assembly.Location), "DoNotPromptProjects.txt");
                // Lists the Knob project's GUID on its own line so that project is skipped. The
                // finally deletes the file because it sits beside the package assembly, outside
                // the test's solution.
                File.WriteAllText(doNotPrompt, Ide.ProjectGuid(marked) + Environment.NewLine);
                try
                {
                    List<string> done = ide.Start();

                    Assert.Contains("reference added: NationalInstruments.Examples.Dial/NationalInstruments.Examples.Dial.csproj: " + Gadgets, done);
                    Assert.DoesNotContain(done, line => line.Contains("Knob"));
                    Assert.Contains("19.0.45.1", File.ReadAllText(example));
                }
                finally
                {
                    File.Delete(doNotPrompt);
                }
            }
        }

        [Fact]
        public void AnAssistantFileAddedToAProjectGoesToTheTaskRuntimeWhichIsNotHere()
        {
            using (Ide ide = new Ide())
            {
                string app = Ide.WriteProject("App.csproj");
                string task = Path.Combine(Path.GetDirectoryName(app), "Task.mxb");
                File.WriteAllText(task, "<Task />");
                // A .cs file with the same base name sits beside the .mxb. Adding the .cs is an
                // ordinary item add, while adding the .mxb reaches the package's handler.
                File.WriteAllText(Path.ChangeExtension(task, ".cs"), "class Task { }");
                ide.StartOn(app);
                EnvDTE.ProjectItems items = ide.Host.Dte.Solution.Projects.Item(1).ProjectItems;

                Assert.Equal(new[] { "item added: App/App.csproj: Task.cs" }, ide.Do(host => items.AddFromFile(Path.ChangeExtension(task, ".cs"))));
                // The failure is the last line recorded, coming after the line for the item being
                // added.
                Assert.Equal("item added handler failed: " + PublicResources.TaskRuntimeNotInstalled, ide.Do(host => items.AddFromFile(task)).Last());
            }
        }

        [Fact]
        public void TheAssistantFilesCustomToolNeedsTheTaskRuntimeWhichIsNotHere()
        {
            using (Ide ide = new Ide())
            {
                string app = Ide.WriteProject("App.csproj");
                // Registers Task.mxb with the MxbCodeGenerator custom tool, so that RunCustomTool
                // has a generator to invoke.
                File.WriteAllText(app, File.ReadAllText(app).Replace("</Project>", "<ItemGroup><None Include=\"Task.mxb\"><Generator>MxbCodeGenerator</Generator></None></ItemGroup></Project>"));
                string task = Path.Combine(Path.GetDirectoryName(app), "Task.mxb");
                File.WriteAllText(task, "<Task />");
                ide.StartOn(app);

                // The generator writes the missing-runtime error to the event log, and the tool
                // fails with HRESULT 0x80004005 (E_FAIL). For that reason no Task.cs is produced.
                Assert.Equal(new[] { "custom tool: MxbCodeGenerator: Task.mxb", "event log: Error: Error: " + PublicResources.TaskRuntimeNotInstalled, "custom tool failed: 0x80004005" }, ide.Do(host => host.RunCustomTool(task)));
                Assert.False(File.Exists(Path.ChangeExtension(task, ".cs")));
            }
        }

        [Fact]
        public void TheOptionsPageCanTurnDependentReferencesOff()
        {
            using (Ide ide = new Ide())
            {
                InstalledClassLibraries.Add(Gadgets, "19.0.45.1", false);
                string ui = InstalledClassLibraries.Add(GadgetsUI, "19.0.45.1", false, Gadgets);
                string app = Ide.WriteProject("App.csproj");
                try
                {
                    // The option string turns AddDependentReferences off before loading, so only
                    // the UI reference is added. The finally sets the option back to true through
                    // Options.
                    ide.StartOn(app, "NI Measurement Studio.Project Options.AddDependentReferences=False");

                    Assert.Equal(new[] { "reference added: App/App.csproj: " + GadgetsUI }, AddReference(ide, ui));
                }
                finally
                {
                    new Options().AddDependentReferences = true;
                }
            }
        }

        /// <summary>
        /// Each row gives the wizard class, its $wizardtype$ value and the edition its licence
        /// check demands.
        /// </summary>
        [Theory]
        [InlineData("NationalInstruments.MeasurementStudio.Tools.DotNET.ProjectWizard", "WindowsApplication", LicensedEdition.Standard)]
        [InlineData("NationalInstruments.MeasurementStudio.Tools.DotNET.AspProjectWizard", "AspNetWebSite", LicensedEdition.Development)]
        [InlineData("NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard.Wizard", "InstrumentDriver", LicensedEdition.Base)]
        public void ATemplatesWizardStopsAtItsLicenceCheck(string wizard, string wizardType, LicensedEdition edition)
        {
            using (Ide ide = new Ide())
            {
                ide.Start();
                // These are the replacement values a template hands its wizard: root name,
                // language and the wizard type under test.
                Dictionary<string, string> replacements = new Dictionary<string, string> { { "$rootname$", "Meter" }, { "$language$", "C#" }, { "$wizardtype$", wizardType } };

                // The recorded lines are expected in order: the template start, the refusal for
                // that edition and then the cancellation.
                Assert.Equal(new[] { "template: " + wizard, Refusal(edition), "template cancelled" }, ide.Do(host => host.RunTemplate(wizard, WizardRunKind.AsNewProject, replacements)));
            }
        }
    }
}
