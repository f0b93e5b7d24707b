/*
 * Checks that the plug-in composition container finds exports in the assemblies of the program's
 * folder, both Autofac modules and IPlugin implementations. Also checks that the editor's build
 * output places the directory plug-in assembly beside the editor executable.
 */
using System;
using System.ComponentModel.Composition;
using System.IO;
using Autofac.Core;
using Xunit;

namespace NationalInstruments.PackageBuilder.Engine.Tests
{
    /// <summary>
    /// An editor plug-in module, exported as the program's folder would hold one.
    /// </summary>
    [Export(typeof(IModule))]
    public class ExportedModule : Autofac.Module
    {
    }

    public class PluginCompositionContainerTests
    {
        [Fact]
        public void FindsTheExportsOfTheAssembliesInTheProgramsFolder()
        {
            using (var container = new PluginCompositionContainer())
            {
                Assert.Contains(container.PluginModules, module => module is ExportedModule);
                // The container must offer the directory plug-in among its IPlugin exports.
                Assert.Contains(container.GetExportedValues<IPlugin>(), plugin => plugin is Plugins.Directory.Directory);
            }
        }

        [Fact]
        public void TheEditorsBuildPutsTheDirectoryPluginBesideItsProgram()
        {
            // This assembly's output is tests/<project>/bin/<configuration>/<framework>; the
            // editor's is 011's bin/<configuration>/<framework>.
            var output = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
            // Going five parents up from the framework folder passes through configuration, bin,
            // project and tests, and lands on the repository root. The editor path then reuses
            // this run's configuration and framework folder names.
            var editorOutput = Path.Combine(output.Parent.Parent.Parent.Parent.Parent.FullName, "NationalInstruments.PackageBuilder.Editor", "bin", output.Parent.Name, output.Name);

            Assert.True(File.Exists(Path.Combine(editorOutput, "ObnenoEditor.exe")), editorOutput);
            Assert.True(File.Exists(Path.Combine(editorOutput, typeof(Plugins.Directory.Directory).Assembly.GetName().Name + ".dll")));
        }
    }
}
