namespace NationalInstruments.PackageBuilder.Editor
{
    /// <summary>
    /// Launches a file or URL through the shell. The command is passed apart from the arguments, so
    /// arguments must not be folded into it.
    /// </summary>
    public interface IShellExecuteService
    {
        /// <summary>
        /// Executes a given file with the provided arguments.
        /// </summary>
        /// <param name="command">The executable path and file name without spaces, or URL.</param>
        /// <param name="arguments">Optional command line arguments.</param>
        void Execute(string command, string arguments = null);
    }
}
