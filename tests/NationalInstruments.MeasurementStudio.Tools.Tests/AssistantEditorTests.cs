/*
 * Runs the assistant editor's open and view commands in the IDE host. The solution holds
 * Program.cs, Task.mxb and Task.cs, which depends on Task.mxb. Each step returns the host's log as
 * a list of strings, and the tests match entries of it by position.
 */
using System.Linq;
using Xunit;

namespace NationalInstruments.MeasurementStudio.Tools.Tests
{
    /// <summary>
    /// The assistant editor package's jobs, run from the IDE host stand-in. The hardware
    /// configuration program's task runtime is not here, so an assistant file opens in the editor with
    /// its load-failed message.
    /// </summary>
    public class AssistantEditorTests
    {
        /// <summary>
        /// This is the dialog text up to and including the separator after the message; the tests
        /// use StartsWith, so anything after it goes unchecked.
        /// </summary>
        private static readonly string LoadFailed = "dialog: National Instruments: The following error occurred: | " + PublicResources.TaskRuntimeNotInstalled + " | ";

        [Fact]
        public void AnAssistantFileOpensInTheEditorWhichTellsThatTheTaskRuntimeIsMissing()
        {
            using (Ide ide = new Ide())
            {
                // Opening logs the open first and the failure dialog second.
                var done = ide.Do(host => host.Dte.ItemOperations.OpenFile(Ide.ProjectFile("Task.mxb"), EnvDTE.Constants.vsViewKindPrimary));

                Assert.Equal("open: " + Ide.ProjectFile("Task.mxb"), done[0]);
                Assert.StartsWith(LoadFailed, done[1]);
            }
        }

        [Fact]
        public void ViewAssistantEditorOpensTheSelectedAssistantFileInTheEditor()
        {
            using (Ide ide = new Ide())
            {
                // The view commands act on the selection, so Task.mxb is selected first.
                ide.Host.Select(Ide.ProjectFile("Task.mxb"));

                var done = ide.Run("ViewAssistantEditor");

                // Take(2) covers the command line and the open; entries between the dialog and the
                // last activation are not checked.
                Assert.Equal(new[] { "command ViewAssistantEditor: shown, enabled", "open: " + Ide.ProjectFile("Task.mxb") }, done.Take(2));
                Assert.StartsWith(LoadFailed, done[2]);
                Assert.Equal("window activated: Task.mxb", done.Last());
            }
        }

        [Fact]
        public void ViewAssistantCodeOpensTheCodeFileOfTheSelectedAssistantFile()
        {
            using (Ide ide = new Ide())
            {
                ide.Host.Select(Ide.ProjectFile("Task.mxb"));

                // The code opened is Task.cs, the item marked DependentUpon Task.mxb in the
                // project.
                Assert.Equal(new[] { "command ViewAssistantCode: shown, enabled", "open: " + Ide.ProjectFile("Task.cs"), "window activated: Task.cs" }, ide.Run("ViewAssistantCode"));
            }
        }

        [Fact]
        public void TheViewCommandsShowOnlyForAnAssistantFile()
        {
            using (Ide ide = new Ide())
            {
                ide.Host.Select(Ide.ProjectFile("Program.cs"));

                // For a plain C# file each command is logged as hidden yet enabled, and nothing is
                // opened.
                Assert.Equal(new[] { "command ViewAssistantEditor: hidden, enabled" }, ide.Run("ViewAssistantEditor"));
                Assert.Equal(new[] { "command ViewAssistantCode: hidden, enabled" }, ide.Run("ViewAssistantCode"));
            }
        }
    }
}
