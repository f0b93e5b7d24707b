/*
 * Holds the settings of a program a package runs: step, schedule, target root, executable,
 * arguments and three flags. The copy constructor copies all eight properties one by one, so Root
 * stays shared by reference between copies.
 */
namespace NationalInstruments.PackageBuilder.Engine.Models
{
    /// <summary>
    /// A program a package runs when it is installed or uninstalled.
    /// </summary>
    public class CustomExecute : ICustomExecute
    {
        /// <summary>
        /// Leaves every property at its default: null strings and root, false flags, zero enum
        /// values.
        /// </summary>
        public CustomExecute()
        {
        }

        /// <summary>
        /// A copy of other.
        /// </summary>
        public CustomExecute(ICustomExecute other)
        {
            Step = other.Step;
            Schedule = other.Schedule;
            Root = other.Root;
            ExeName = other.ExeName;
            Arguments = other.Arguments;
            Wait = other.Wait;
            IgnoreErrors = other.IgnoreErrors;
            HideConsoleWindow = other.HideConsoleWindow;
        }

        public StepType Step { get; set; }

        public ScheduleType Schedule { get; set; }

        public ITargetRootDirectory Root { get; set; }

        public string ExeName { get; set; }

        public string Arguments { get; set; }

        public bool Wait { get; set; }

        public bool IgnoreErrors { get; set; }

        public bool HideConsoleWindow { get; set; }
    }
}
