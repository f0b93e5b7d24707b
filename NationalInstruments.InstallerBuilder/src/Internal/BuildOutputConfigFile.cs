/*
 * Shared base for the build configuration file reader and writer: it holds the distribution being
 * built, the path of the config file and the text keys of the file format. Items are written as
 * "Key: value" lines under heading lines, and sections end with dash lines. The reader finds
 * values by matching these same constants, so changing any of them changes both the output format
 * and what can be parsed back.
 */
using System;
using System.IO;
using NationalInstruments.InstallerBuilder;
using System.Security.Cryptography;
using NationalInstruments.InstallerBuilder.Internal;

namespace NationalInstruments.InstallerBuilder.Internal
{
    internal class BuildOutputConfigFile
    {
        #region Member Data

        internal Distribution _dist;
        /// <summary>
        /// Set by the writer when it opens the file under the build directory, or by the reader
        /// from its constructor argument.
        /// </summary>
        internal string _configFile;

        #endregion

        #region Constructor

        internal BuildOutputConfigFile()
        {
        }

        internal BuildOutputConfigFile(Distribution dist)
        {
            _dist = dist;
        }

        #endregion

        #region Internal Constants

        internal const string InstallerInformationHeading = "Installer Information >>>";
        internal const string InstallerId = "InstallerId";
        internal const string InstallerVersionInfo = "Version";
        internal const string FileName = "FileName";

        /// <summary>
        /// The reader treats any line starting with these ten dashes as the end of the files
        /// section, so the writer's longer separator line ends it as well; the soft dependency list
        /// is closed by a line equal to exactly this string.
        /// </summary>
        internal const string BlockLine = "----------";
        internal const string InstallerInfo = "Type";
        internal const string HeadingInfo = "National Instruments Installer Builder Build Configuration File.";
        internal const string BuildStartedAt = "BuildStartedAt";
        internal const string InstallerProjectFileLocation = "InstallerProjectFileLocation";
        internal const string InstallerProjectFileLocationUnknown = "<Unknown>";
        internal const string EnableDebugLogFile = "EnableDebugLogFile";
        internal const string DebugLogFilePath = "DebugLogFilePath";

        internal const string EmptyLine = "";

        internal const string FileChecksum = "Checksum";

        /// <summary>
        /// Each file record starts with this line, followed by seven "Key: value" lines in a fixed
        /// order.
        /// </summary>
        internal const string FileItem = "FileItem >>";
        internal const string InstallerComponentGuid = "ComponentGuid";
        internal const string InstallerComponentKey = "ComponentKey";
        internal const string TargetPath = "TargetPath";
        internal const string TargetPathType = "TargetPathType";
        internal const string TargetPathRoot = "TargetPathRoot";
        /// <summary>
        /// Each product record starts with a line beginning with this heading, followed by Id,
        /// Flavor, UpgradeCode and Version lines in that order.
        /// </summary>
        internal const string ProductHeading = "NIInstaller >>";
        internal const string ProductId = "Id";
        internal const string ProductUpgradeCode = "UpgradeCode";
        internal const string ProductVersion = "Version";
        internal const string ProductFlavor = "Flavor";

        internal const string ToolVersion = "ToolVersion";

        internal const string FilesAdded = "Adding files >>>";
        internal const string PropductsAdded = "Adding products >>>";

        internal const string SoftDependenciesAdded = "Soft Dependencies:";

        internal const string SoftDependencyId = "SoftDependencyId";
        internal const string SoftDependencyUpgradeCode = "SoftDependencyUpgradeCode";
        internal const string SoftDependencyVersion = "SoftDependencyVersion";

        /// <summary>
        /// File name of the config file, placed in the volume-label folder of the build directory.
        /// </summary>
        internal const string ConfigFileName = "ibbr.brr";

        internal const string MergeModulesAdded = "Adding MergeModules >>>";
        internal const string MergeModuleItem = "MergeModule >>";
        internal const string MsmPath = "MsmPath";

        #endregion

        #region External Properties

        internal string ConfigFile
        {
            get
            {
                return _configFile;
            }
        }

        #endregion

        #region Internal Properties

        /// <summary>
        /// Null when the parameterless constructor is used, as the reader does; only the writer's
        /// code reads it.
        /// </summary>
        internal Distribution Distribution
        {
            get
            {
                return _dist;
            }
        }

        #endregion
    }
}
