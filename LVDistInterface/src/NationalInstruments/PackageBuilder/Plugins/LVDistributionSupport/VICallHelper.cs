using System.Collections.Generic;
using System.IO;

namespace NationalInstruments.PackageBuilder.Plugins.LVDistributionSupport
{
    /// <summary>
    /// Checks shared by the VI wrappers before they call their VI.
    /// </summary>
    internal static class VICallHelper
    {
        /// <summary>
        /// Adds one error for each project whose file is missing.
        /// </summary>
        internal static void ValidateProjectsSourcePathExists(LVProject[] projects, List<string> errors)
        {
            foreach (LVProject project in projects)
            {
                if (!File.Exists(project.SourcePath))
                {
                    errors.Add(string.Format("File was not found: '{0}'.", project.SourcePath));
                }
            }
        }
    }
}
