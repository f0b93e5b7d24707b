/*
 * Drives the Measurement Studio package through a started IDE host. Each test installs class
 * libraries and writes projects before Start, gets the loader and the project helper as host
 * services, and checks the dependency links and outdated references they compute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NationalInstruments.MeasurementStudio.Interfaces80;
using NationalInstruments.MeasurementStudio.Interfaces86;
using NationalInstruments.MeasurementStudio.Tools.DotNET.Services;
using Xunit;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET.Tests
{
    /// <summary>
    /// The loader the package offers reads the installed class libraries and links each to the
    /// libraries it needs, directly or through others, and to those that need it; the newest
    /// installed version of each library decides which references of a project or web site are
    /// outdated.
    /// </summary>
    public class ClassLibraryLoaderTests
    {
        [Fact]
        public void LibrariesAreLinkedToTheirWholeDependencyChainWithinTheirFolder()
        {
            // Creating Ide resets the machine and installs the product, so each test starts with
            // no libraries except the ones it adds.
            using (Ide ide = new Ide())
            {
                InstalledClassLibraries.Add("NationalInstruments.Gadgets", "19.0.45.1", false);
                InstalledClassLibraries.Add("NationalInstruments.Gadgets.UI", "19.0.45.1", false, "NationalInstruments.Gadgets");
                string formsPath = InstalledClassLibraries.Add("NationalInstruments.Gadgets.Forms", "19.0.45.1", true, "NationalInstruments.Gadgets.UI");
                string oldFormsPath = InstalledClassLibraries.Add("NationalInstruments.Gadgets.Forms", "18.0.45.1", true, "NationalInstruments.Gadgets.UI");
                ide.Start();
                IMsDotNETClassLibraryLoader2008 loader = ide.Host.GetService<IMsDotNETClassLibraryLoader2008>();

                loader.Load();

                Func<string, IMsDotNETClassLibrary> library = path => loader.MStudioClassLibraries.Single(l => l.Path == path);
                IMsDotNETClassLibrary forms = library(formsPath);
                IMsDotNETClassLibrary gadgets = loader.MStudioClassLibraries.Single(l => l.Name == "NationalInstruments.Gadgets");
                // Forms lists UI, which it names directly, then Gadgets, which it reaches only
                // through UI.
                Assert.Equal(new[] { "NationalInstruments.Gadgets.UI", "NationalInstruments.Gadgets" }, forms.DependencyClassLibraryList.Select(l => l.Name));
                Assert.Equal(new[] { "NationalInstruments.Gadgets.UI", "NationalInstruments.Gadgets" }, forms.Dependencies.Select(d => d.Name));
                Assert.Equal(new[] { "NationalInstruments.Gadgets.UI", "NationalInstruments.Gadgets.Forms" }, gadgets.DependentClassLibraryList.Select(l => l.Name));
                Assert.DoesNotContain(library(oldFormsPath), gadgets.DependentClassLibraryList);
                // The name is cut at ", Culture" because the public key token that follows comes
                // from a key generated afresh in each run.
                Assert.Equal(new[] { "NationalInstruments.Gadgets.Forms.Control, NationalInstruments.Gadgets.Forms, Version=19.0.45.1" }, ((ClassLibrary)forms).LicensedTypes.Select(t => t.Substring(0, t.IndexOf(", Culture"))));

                // A library read from its file alone, as a reference change reads it, takes its
                // framework version from its assembly.
                IMsDotNETClassLibrary read = loader.LoadClassLibraryFromFile(System.IO.Path.ChangeExtension(formsPath, ".msl"));
                // The loader is passed as its concrete class, and metadata is read only for the
                // libraries in the list given.
                AssemblyMetadataHelper.ProcessAssemblyMetadata((ClassLibraryLoader)loader, new List<IMsDotNETClassLibrary> { read });
                Assert.Equal(new Version(4, 5), read.TargetFrameworkVersion);
            }
        }

        [Fact]
        public void AReferenceIsOutdatedWhenTheNewestInstalledVersionOfItsLibraryDiffers()
        {
            using (Ide ide = new Ide())
            {
                // Versions are added in the order 17, 19, 18, so the newest is neither the first
                // nor the last one added.
                InstalledClassLibraries.Add("NationalInstruments.Gadgets", "17.0.45.1", false);
                string newest = InstalledClassLibraries.Add("NationalInstruments.Gadgets", "19.0.45.1", false);
                string old = InstalledClassLibraries.Add("NationalInstruments.Gadgets", "18.0.45.1", false);
                // Meters has a single installed version, so only the Gadgets reference can be
                // outdated.
                Ide.WriteProject("App.csproj", old, InstalledClassLibraries.Add("NationalInstruments.Meters", "19.0.45.1", false));
                Ide.WriteWebSite("Site", old);
                ide.Start();
                IMsDotNETClassLibraryLoader2008 loader = ide.Host.GetService<IMsDotNETClassLibraryLoader2008>();
                IMsDotNETProjectHelper projectHelper = ide.Host.GetService<IMsDotNETProjectHelper>();
                // The helper is bound to the solution's first project before the updater reads
                // references through it.
                projectHelper.Initialize(ide.Host.Dte.Solution.Projects.Item(1));
                loader.Load();
                Dictionary<string, ClassLibrary> latest = Package.GetLatestAssemblies(loader.MStudioClassLibraries);
                IServiceProvider provider = new Microsoft.VisualStudio.Shell.ServiceProvider(ide.Host);

                List<ReferenceInfo> outdated = new ProjectUpdater(provider).FindOutdatedReferences(projectHelper, latest);
                List<AspReferenceInfo> outdatedInSite = new AspProjectUpdater(provider, ide.Host.Dte.Solution.Projects.Item(2)).FindOutdatedReferences(latest);

                // The entry keeps the referenced version and carries the path of the newest
                // installed assembly; Meters does not appear.
                Assert.Equal(new[] { "NationalInstruments.Gadgets 18.0.45.1 " + newest }, outdated.Select(r => r.Name + " " + r.Version + " " + r.Path));
                Assert.Equal(new[] { "NationalInstruments.Gadgets 18.0.45.1 " + newest }, outdatedInSite.Select(r => r.Name + " " + r.Version + " " + r.Path));
            }
        }
    }
}
