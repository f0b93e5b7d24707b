using System;
using System.Diagnostics;

namespace NationalInstruments.PackageBuilder.Editor
{
    /// <summary>
    /// Used to execute commands through the Windows Shell, i.e. to open a web page in the user's default browser.
    /// </summary>
    public class ShellExecuteService : IShellExecuteService
    {
        /// <inheritdoc/>
        public void Execute(string command, string arguments = null)
        {
            // Null and blank commands fail with different exceptions.
            if (command == null) throw new ArgumentNullException(nameof(command));
            if (string.IsNullOrWhiteSpace(command)) throw new ArgumentException("Value cannot be empty", nameof(command));

            // UseShellExecute lets command be a URL or a document opened by its associated
            // program.
            Process.Start(new ProcessStartInfo(command, arguments) { UseShellExecute = true });
        }
    }
}
