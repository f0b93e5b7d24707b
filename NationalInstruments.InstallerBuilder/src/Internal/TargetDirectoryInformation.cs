/*
 * Holds the installation target path for a project and whether that directory is to be unlocked,
 * raising property-change notifications through the inherited OnPropertyChanged when either
 * changes. The unlock flag can only change when the native sequencer confirms permissions for the
 * current TargetPath, so TargetPath should be set first.
 */
using Microsoft.Win32;
using NationalInstruments.InstallerBuilder.Internal;

namespace NationalInstruments.InstallerBuilder.Internal
{
    /// <summary>
    /// Represents an installer utility class which forms the DefaultLocation object for the installer project.
    /// </summary>
    internal class TargetDirectoryInformation : SerializableObject
    {
        #region Constructors
        TargetDirectoryInformation() { }
        
        internal TargetDirectoryInformation(InstallationPath targetPath)
        {
            // Assigns the field directly, so no change notification fires during construction.
            _targetPath = targetPath;
        }

        #endregion

        private InstallationPath _targetPath;
        private bool _isUnlockDirectory;

        public InstallationPath TargetPath
        {
            get
            {
                return _targetPath;
            }
            set
            {
                if (_targetPath != value)
                {
                    _targetPath = value;
                    OnPropertyChanged(TargetPathProperty);
                }
            }
        }

        public bool IsUnlockDirectory
        {
            get { return _isUnlockDirectory; }
            set
            {
                if (_isUnlockDirectory != value)
                {
                    // When the permission check fails the assignment is dropped silently,
                    // including a change back to false.
                    if (GetCanUnlockDirectory())
                    {
                        _isUnlockDirectory = value;
                        OnPropertyChanged(IsUnlockDirectoryProperty);
                    }
                }
            }
        }

        public bool GetCanUnlockDirectory()
        {
            return NativeCallsSequencer.Sequencer.ValidateDirectoryPermissions(this.TargetPath);
        }

        /// <summary>
        /// Same text as the XML node name below, but this one is the notification name passed to
        /// OnPropertyChanged.
        /// </summary>
        internal const string IsUnlockDirectoryProperty = "IsUnlockDirectory";
        internal const string XmlNodeNameIsUnlockDirectory = "IsUnlockDirectory";

        internal const string XmlNodeNameTargetDirectoryInfo = "TargetDirectoryInformation";
        private const string TargetPathProperty = "TargetPath";
        internal const string XmlNodeNameTargetPath = "TargetPath";
    }
}
