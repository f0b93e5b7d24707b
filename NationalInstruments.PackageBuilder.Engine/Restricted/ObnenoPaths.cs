using System;
using System.IO;

namespace NationalInstruments.Restricted
{
    /// <summary>
    /// The per-user folders of the application.
    /// </summary>
    public static class ObnenoPaths
    {
        private static readonly string UserDataDirectory = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "National Instruments", "PelneLix");

        /// <summary>
        /// Where user configuration such as the window layout is kept.
        /// </summary>
        public static string ConfigurationDirectory => Path.Combine(UserDataDirectory, "Configuration");

        /// <summary>
        /// Where the internal log files are written.
        /// </summary>
        public static string LogDirectory => Path.Combine(UserDataDirectory, "Logs");
    }
}
