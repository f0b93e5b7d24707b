using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET.Tests
{
    /// <summary>
    /// The parameter assistant's tool window, run from the IDE host stand-in: it lists the
    /// providers registered under the product's key whose libraries the active project
    /// references, filters them by category, reloads them, writes the selected expression into
    /// the active document and opens its help.
    /// </summary>
    public class ParameterAssistantTests
    {
        /// <summary>The tool window's command set; its category filters are numbered from 261.</summary>
        private const string CommandSet = "7c4e1f2a-93b8-4d5c-8e6f-1a2b3c4d5e6f:";

        /// <summary>
        /// Starts the IDE on a C# project that references the Gadgets library, with its Program.cs
        /// open, and shows the tool window.
        /// </summary>
        private static Ide Start()
        {
            Ide ide = new Ide();
            string app = Ide.WriteProject("App.csproj", InstalledClassLibraries.Add("NationalInstruments.Gadgets", "19.0.45.1", false));
            string program = Path.Combine(Path.GetDirectoryName(app), "Program.cs");
            File.WriteAllText(program, "class Program { }");
            using (RegistryKey providers = Registry.LocalMachine.CreateSubKey(Ide.ProductKey + @"\ParameterAssistant\Providers"))
            {
                providers.SetValue("Gadgets", typeof(GadgetsProvider).AssemblyQualifiedName);
                providers.SetValue("Meters", typeof(MetersProvider).AssemblyQualifiedName);
            }
            ExpressionProvider.Made.Clear();
            ide.StartOn(app);
            ide.Do(host => host.Dte.ItemOperations.OpenFile(program, EnvDTE.Constants.vsViewKindPrimary));
            Assert.Contains("tool window shown: Parameter Assistant", ide.Run("ParameterAssistant"));
            return ide;
        }

        private static IEnumerable<string> Shown()
        {
            return ExpressionProvider.Made.Where(p => p.Visible).Select(p => p.Category);
        }

        /// <summary>
        /// Selects an expression in the tool window's grid, as a click on it does.
        /// </summary>
        private static void Select(string expression)
        {
            PropertyGrid grid = Application.OpenForms.Cast<Form>().SelectMany(f => f.Controls.Cast<Control>()).SelectMany(c => c.Controls.Cast<Control>()).OfType<PropertyGrid>().Single();
            GridItem root = grid.SelectedGridItem;
            while (root.Parent != null)
            {
                root = root.Parent;
            }
            GridItem item = root.GridItems.Cast<GridItem>().SelectMany(category => category.GridItems.Cast<GridItem>()).Single(i => i.Label == expression);
            grid.SelectedGridItem = item.Parent;
            grid.SelectedGridItem = item;
        }

        [Fact]
        public void TheProvidersOfTheProjectsLibrariesAreListedAndTheSelectedExpressionIsWrittenOrItsHelpOpened()
        {
            using (Ide ide = Start())
            {
                Assert.Equal(new[] { "Gadgets" }, Shown());

                Select("Range");
                ide.Run("ParameterAssistantWrite");
                EnvDTE.TextDocument text = (EnvDTE.TextDocument)ide.Host.Dte.ActiveDocument.Object("TextDocument");
                Assert.Equal("Gadgets.Range.Auto;class Program { }", text.StartPoint.CreateEditPoint().GetText(text.EndPoint));

                // The help viewer opens at the keyword's topic; Mono's help call shows nothing, so
                // the command is checked to run through without a failure or a message.
                Assert.Equal(new[] { "command ParameterAssistantHelp: shown, enabled" }, ide.Run("ParameterAssistantHelp"));
            }
        }

        [Fact]
        public void TheCategoryFiltersShowOrHideTheirProvidersAndRefreshingReloadsThemWithTheFilterKept()
        {
            using (Ide ide = Start())
            {
                ide.Run(CommandSet + "261");
                ide.Run(CommandSet + "262");
                Assert.Equal(new[] { "Meters" }, Shown());

                ide.Run("ParameterAssistantRefresh");

                Assert.Equal(4, ExpressionProvider.Made.Count);
                Assert.Equal(new[] { "Meters" }, ExpressionProvider.Made.Skip(2).Where(p => p.Visible).Select(p => p.Category));

                // A category that a reload brings in gets the next filter command.
                using (RegistryKey providers = Registry.LocalMachine.CreateSubKey(Ide.ProductKey + @"\ParameterAssistant\Providers"))
                {
                    providers.SetValue("Probes", typeof(ProbesProvider).AssemblyQualifiedName);
                }
                ide.Run("ParameterAssistantRefresh");
                Assert.Equal(new[] { "command " + CommandSet + "263: shown, enabled" }, ide.Run(CommandSet + "263"));
            }
        }
    }
}
