using NationalInstruments.InstallerBuilder.Internal;

namespace NationalInstruments.InstallerBuilder
{
    /// <summary>
    /// Specifies the installation path for a file or a directory. This path can be an absolute path to a file on the target machine, a relative path to a file located from the default installation directory, or a relative path to a file located from a predefined directory specified by a DirectoryTableKey.
    /// </summary>
    /// <example>
    ///	<list type="bullet">
    ///     <listheader>
    ///		    <description>Example</description>
    ///     </listheader>
    ///		<item>
    ///		    <description>
    ///             <code> 
    ///                InstallationPath.CreateAbsolutePath("C:\DataDirectory") 
    ///             </code>
    ///              will create a path that refers to "C:\DataDirectory" on the target machine.
    ///         </description>
    ///	    </item>
    ///	    <item>
    ///		    <description>
    ///             <code> 
    ///                InstallationPath.CreateRelativePathToInstallationDirectory("ClassicData") 
    ///             </code>
    ///              will create a path that refers to "ClassicData" directory under default installation directory located on the target machine.
    ///         </description>
    ///	    </item>
    ///     <item>
    ///		    <description>
    ///             <code> 
    ///                InstallationPath.CreateRelativePathDirectoryTableKey("Data","Common AppData Folder")
    ///             </code>
    ///              will create a path that refers to "Data" directory under "CommonAppData" that is a predefined directory on all Windows versions.<br />
    ///              A "DirectoryTableKey" is a key that refers to a predefined windows directory path such as "CommonAppData" and will be replaced with the actual value on the target machine.
    ///         </description>
    ///	    </item>
    ///     <item>
    ///		    <description>
    ///             <code> 
    ///                InstallationPath.CreateRelativePathOnFirstPartition("MyData", 'C')
    ///             </code>
    ///              will create a path that refers to "MyData" directory on the first partition of the target machine "c:\"
    ///         </description>
    ///	    </item>
    ///	</list>
    /// <seealso cref="InstallationPath"/>
    /// <seealso cref="Shortcut"/>
    /// <seealso cref="Shortcut"/>
    /// <seealso cref="FileEntry"/>
    /// </example>
    public class InstallationPath
    {
        #region Static Public Methods

        /// <summary> 
        /// Creates an absolute path to a directory or file on the target machine.
        /// </summary> 
        /// <param name="absolutePath"> 
        /// Specifies an absolute path to a directory or file on the target machine.
        /// </param> 
        public static InstallationPath CreateAbsolutePath(string absolutePath)
        {
            // Absolute paths are the only kind that must be non-empty; the relative creators skip
            // ThrowIfEmptyString.
            Validator.ThrowIfNullArgument(absolutePath, "absolutePath");
            Validator.ThrowIfEmptyString(absolutePath, "absolutePath");
            Validator.ThrowIfInvalidDirectoryPath(absolutePath, "absolutePath");
            Validator.ThrowIfNotAbsolutePath(absolutePath, "absolutePath");

            // RootPath keeps its "" default, so ToString returns Path alone.
            return new InstallationPath
            {
                _path = absolutePath,
                _pathType = PathType.AbsolutePathToFile
            };
        }

        /// <summary> 
        /// Creates a relative path from the default installation directory on the target machine.
        /// </summary> 
        /// <param name="relativePath"> 
        /// Specifies the relative path from the default installation directory on the target machine.
        /// </param> 
        /// <remarks>
        /// No special first character is allowed. A "." character as the first character is not allowed in this case.
        /// </remarks>
        public static InstallationPath CreateRelativePathToInstallationDirectory(string relativePath)
        {
            // There is no empty-string check here. An empty relative path is kept, and
            // GetTargetFilePath then resolves it to ".", the installation directory itself.
            Validator.ThrowIfNullArgument(relativePath, "relativePath");
            Validator.ThrowIfInvalidDirectoryPath(relativePath, "relativePath");
            Validator.ThrowIfNotRelativePath(relativePath, "relativePath");

            return new InstallationPath
            {
                _path = relativePath,
                _pathType = PathType.RelativeToDefaultInstallationDirectory
            };
        }

        /// <summary> 
        /// Creates a relative path from a DirectoryTableKey on the target machine.
        /// </summary> 
        /// <param name="relativePath"> 
        /// Specifies a path relative to "directoryTableKey".
        /// </param> 
        /// <param name="directoryTableKey"> 
        /// Specifies a DirectoryTableKey.
        /// </param> 
        /// <remarks>
        /// No special first character is allowed. A "." character as the first character is ignored in this case.
        /// </remarks>
        /// <example>
        ///     <code> 
        ///         InstallationPath.CreateRelativePathDirectoryTableKey("Data","Common AppData Folder") 
        ///     </code>
        ///     will create a path that refers to "Data" directory under "CommonAppData" that is a predefined directory on all Windows versions.<br />
        ///     A "DirectoryTableKey" is a key that refer to a predefined Windows directory path such as "CommonAppData" and will be replace with the actual value on the target machine.
        /// </example>
        public static InstallationPath CreateRelativePathDirectoryTableKey(string relativePath, string directoryTableKey)
        {
            Validator.ThrowIfNullArgument(relativePath, "relativePath");

            // The key is only checked for null and empty. It is stored as given and is not matched
            // against any directory table here.
            Validator.ThrowIfNullArgument(directoryTableKey, "directoryTableKey");
            Validator.ThrowIfEmptyString(directoryTableKey, "directoryTableKey");

            Validator.ThrowIfInvalidDirectoryPath(relativePath, "relativePath");
            Validator.ThrowIfNotRelativePath(relativePath, "relativePath");

            return new InstallationPath
            {
                _path = relativePath,
                _pathType = PathType.RelativeToDirectoryTableKey,
                _rootPath = directoryTableKey
            };
        }

        /// <summary>
        /// Specifies the installation path for a file on the first partition of the target machine.
        /// </summary>
        /// <param name="relativePath">
        /// Specifies the relative path from "drive" on the target machine.
        /// </param>
        /// <param name="drive">
        /// Specifies the drive on the target machine.
        /// </param>
        /// <remarks>
        /// No special first character is allowed. A "." character as the first character is ignored in this case.
        /// </remarks>
        /// <example>
        ///     <code> 
        ///         InstallationPath.CreateRelativePathOnFirstPartition("MyData",'C') 
        ///     </code>
        ///     will create a path that refer to "MyData" directory on the first partition of the target machine "c:\"
        /// </example>
        public static InstallationPath CreateRelativePathOnFirstPartition(string relativePath, char drive)
        {
            Validator.ThrowIfNullArgument(relativePath, "relativePath");
            Validator.ThrowIfInvalidDirectoryPath(relativePath, "relativePath");
            Validator.ThrowIfNotRelativePath(relativePath, "relativePath");
            Validator.ThrowIfNotAlphabet(drive, "drive", "Invalid drive character.");

            // The drive letter keeps its case. 'C' gives RootPath "C:\", so a Path of "MyData"
            // shows as "C:\MyData".
            return new InstallationPath
            {
                _path = relativePath,
                _pathType = PathType.RootDirectoryOnFirstPartition,
                _rootPath = drive.ToString() + ":\\"
            };
        }
        #endregion

        #region Internal And Public Properties
        /// <summary>
        /// This is internal so callers go through the static Create methods, which validate. The
        /// object initialisers there set the private fields directly.
        /// </summary>
        internal InstallationPath()
        {
        }

        /// <summary>
        /// The path of the installation.
        /// </summary>
        public string Path
        {
            get
            {
                return _path;
            }
        }

        /// <summary>
        ///  The RootPath of the installation path which is value of DirectoryTableKey or drive letter.
        /// </summary>
        public string RootPath
        {
            get
            {
                return _rootPath;
            }
        }

        /// <summary>
        /// This enumeration indicates how the path is interpreted by the installer engine.
        /// </summary>
        public PathType PathType
        {
            get
            {
                return _pathType;
            }
        }
        #endregion

        /// <summary>
        /// An empty relative path means the root itself, so "." is returned. An empty absolute
        /// path, as on an instance from the internal constructor, comes back as the empty string.
        /// </summary>
        internal string GetTargetFilePath()
        {
            if (string.IsNullOrEmpty(Path))
            {
                if (PathType == PathType.RelativeToDefaultInstallationDirectory || PathType == PathType.RelativeToDirectoryTableKey || PathType == PathType.RootDirectoryOnFirstPartition)
                {
                    // Because relative path is from root of installation directory, then "." should be target file path.
                    return CurrentDirectoyPathSymbol;
                }
                return Path;
            }
            return Path;
        }

        /// <summary>
        /// All three parts must match, using case-sensitive ordinal string comparison, so roots
        /// "c:\" and "C:\" differ. A null argument gives false.
        /// </summary>
        internal bool PathEquals(InstallationPath installationPath)
        {
            if (installationPath == null)
            {
                return false;
            }
            if (PathType == installationPath.PathType && RootPath == installationPath.RootPath && Path == installationPath.Path)
            {
                return true;
            }
            return false;
        }

        #region Private Members
        private const string CurrentDirectoyPathSymbol = ".";
        private string _path = "";
        private string _rootPath = "";
        private PathType _pathType = PathType.AbsolutePathToFile;
        #endregion

        #region Object Overriden Methods
        /// <summary>
        /// Gets a string that represents this path on the target machine.
        /// </summary>
        public override string ToString()
        {
            // With no root the path is shown as is, except that a bare drive such as "D:" becomes
            // "D:\".
            if (string.IsNullOrWhiteSpace(RootPath))
            {
                // It's added to not add two  .... in the hierarchy tree
                if (PathType == PathType.AbsolutePathToFile && Path.EndsWith(":"))
                {
                    return Path + "\\";
                }
                return Path;
            }

            // A separator is added only when the root lacks one. "C:\" + "MyData" gives
            // "C:\MyData", and key "Common AppData Folder" + "Data" gives "Common AppData
            // Folder\Data".
            if (RootPath.EndsWith(@"\"))
            {
                return RootPath + Path;
            }

            return RootPath + @"\" + Path;
        } 
        #endregion
    }
}
