// Stand-in for the package manager installed on this machine, which the engine asks for the
// installed packages. The real program cannot be had, so this one reports the packages installed
// under the folder that the PACKAGE_MANAGER_INSTALLED_FOLDER environment setting names: each
// *.control file there describes one installed package, as "Field: value" lines.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace PackageManager
{
    /// <summary>
    /// The package manager's answers about this machine.
    /// </summary>
    public static class PackageManagerClient
    {
        /// <summary>
        /// The environment setting that names the folder of installed packages.
        /// </summary>
        public const string InstalledFolderSetting = "PACKAGE_MANAGER_INSTALLED_FOLDER";

        /// <summary>
        /// The control text of each installed package ("Field: value" lines).
        /// </summary>
        /// <exception cref="InvalidOperationException">The setting is not set.</exception>
        /// <exception cref="DirectoryNotFoundException">The folder it names does not exist.</exception>
        public static IReadOnlyList<string> GetInstalledPackages()
        {
            var folder = Environment.GetEnvironmentVariable(InstalledFolderSetting);
            if (string.IsNullOrEmpty(folder))
            {
                throw new InvalidOperationException($"The package manager's setting {InstalledFolderSetting} is not set.");
            }
            if (!Directory.Exists(folder))
            {
                throw new DirectoryNotFoundException($"The package manager's folder of installed packages '{folder}' does not exist.");
            }
            return Directory.GetFiles(folder, "*.control").OrderBy(file => file, StringComparer.Ordinal).Select(File.ReadAllText).ToArray();
        }
    }
}
