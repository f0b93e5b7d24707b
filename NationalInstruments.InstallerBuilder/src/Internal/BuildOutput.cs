/*
 * Holds what a build produced: the volumes, the processed merge modules, the names of bad merge
 * modules, the build directory and the build status. Internal code fills the lists and sets the
 * directory and status, while callers see them through read-only wrappers. A single shared empty
 * instance is created once, when the type is first used.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using NationalInstruments.InstallerBuilder;

namespace NationalInstruments.InstallerBuilder.Internal
{
    #region BuildOutput

    internal class BuildOutput : IBuildOutput
    {
        private static object _lockObject = new object();
        /// <summary>
        /// Shared instance with no volumes or modules, an empty directory and NotStarted status;
        /// every reader of Empty gets this same object.
        /// </summary>
        private static BuildOutput _empty;

        internal List<IVolumeInformation> _volumes = new List<IVolumeInformation>();
        internal List<MergeModuleLoadInfo> _msms = new List<MergeModuleLoadInfo>();
        internal List<string> _badMsms = new List<string>();
        internal string _buildDirectory = "";
        private BuildStatus _buildStatus = NationalInstruments.InstallerBuilder.BuildStatus.NotStarted;

        static BuildOutput()
        {
            // Runs once per application domain before any static member is used, so Empty is never
            // null.
            _empty = GetEmptyOutput();
        }

        internal BuildOutput()
        {
        }

        internal BuildOutput(BuildStatus buildStatus)
        {
            this._buildStatus = buildStatus;
        }

        internal static BuildOutput Empty
        {
            get
            {
                return _empty;
            }
        }

        /// <summary>
        /// AsReadOnly wraps the live list rather than a copy, so modules added to _msms later also
        /// show up in a collection returned earlier.
        /// </summary>
        public ReadOnlyCollection<MergeModuleLoadInfo> ProcessedMergeModules
        {
            get
            {
                return _msms.AsReadOnly();
            }
        }

        public ReadOnlyCollection<IVolumeInformation> Volumes
        {
            get
            {
                return _volumes.AsReadOnly();
            }
        }

        private static BuildOutput GetEmptyOutput()
        {
            lock (_lockObject)
            {
                return new BuildOutput();
            }
        }

        public ReadOnlyCollection<string> BadMergeModules
        {
            get
            {
                return _badMsms.AsReadOnly();
            }
        }

        public string BuildDirectory
        {
            get
            {
                return _buildDirectory;
            }
            internal set
            {
                _buildDirectory = value;
            }
        }

        public BuildStatus BuildStatus
        {
            get
            {
                return _buildStatus;
            }
            internal set
            {
                // Assigning the current status again leaves the field untouched.
                if (_buildStatus != value)
                {
                    this._buildStatus = value;
                }
            }
        }
    }

    #endregion
}
