namespace NationalInstruments.PackageBuilder.Engine.Models
{
    /// <summary>
    /// A program a package runs when it is installed or uninstalled.
    /// </summary>
    public interface ICustomExecute
    {
        StepType Step { get; set; }

        ScheduleType Schedule { get; set; }

        ITargetRootDirectory Root { get; set; }

        string ExeName { get; set; }

        string Arguments { get; set; }

        bool Wait { get; set; }

        bool IgnoreErrors { get; set; }

        bool HideConsoleWindow { get; set; }
    }
}
