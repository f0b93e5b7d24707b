using System.Collections.Generic;

namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// Maps the logical names of the source root directories to physical paths.
    /// </summary>
    public interface ISourceRootDirectoryMapper
    {
        IEnumerable<RootDirectory> RootDirectories { get; }

        string ConvertPhysicalPathToLogicalName(string physicalPath);

        /// <summary>
        /// The physical path of a logical one (a root's logical name, then the path below it).
        /// </summary>
        string ConvertLogicalNameToPhysicalPath(string logicalName);
    }
}
