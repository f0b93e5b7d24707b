using System.Collections.Generic;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// Maps the logical names of the target root directories to physical paths.
    /// </summary>
    public interface ITargetRootDirectoryMapper
    {
        IEnumerable<TargetRootDirectory> RootDirectories { get; }

        TargetRootDirectory DefaultRootDirectory { get; }

        /// <summary>
        /// The root directory holding physicalPath, other than those to ignore; null if none.
        /// </summary>
        TargetRootDirectory GetRootDirectoryOfPhysicalPath(string physicalPath, TargetRootDirectory[] directoriesToIgnore);

        string ConvertPhysicalPathToLogicalName(string physicalPath);
    }
}
