/*
 * Holds a soft dependency built directly from stored values, and small helpers for this code.
 * SoftDependencyInternal is created by the config file reader from an id, an upgrade code and a
 * version, so it never needs the native lookups that its base class runs. The file also holds key
 * strings, a way to read the running assembly's version, and native method imports.
 */
using System;
using System.Reflection;

using Microsoft.Win32;

using System.Runtime.InteropServices;
using NationalInstruments.Mdf;

namespace NationalInstruments.InstallerBuilder.Internal
{
    internal class SoftDependencyInternal : SoftDependency, ISoftDependencyInternal
    {
        internal SoftDependencyInternal()
        {
        }

        /// <summary>
        /// Marking the upgrade code as initialized keeps CorePartUpgradeCode from calling the
        /// native sequencer. _index stays -1, so DependencyProduct only looks up the installed
        /// product by the given id, and Description and DependencyKey stay null.
        /// </summary>
        internal SoftDependencyInternal(string dependencyProductId, Guid upgradeCode, Version version)
        {
            _version = version;
            _corePartUpgradeCode = upgradeCode;
            _corePartUpgradeCodeInitialized = true;
            _dependencyProductId = dependencyProductId;
            _dependencyName = "";
        }

        public Version Version
        {
            get
            {
                return _version;
            }
        }

        Version _version;
    }

    #region TokenHelper

    internal class TokenHelper
    {
        public const string ProjectFileKey = "ProjectFile";
        public const string VersionKey = "Version";
        public const string InstallerNameKey = "InstallerName";
        public const string BuildDirectoryKey = "BuildDirectory";
        public const string BuildKey = "Build";
        public static string LogKey = "Log";

        private TokenHelper()
        {
        }
    }

    #endregion

    #region VersionHelper

    internal static class VersionHelper
    {
        public static Version GetVersion()
        {
            // This is the version that the writer records as ToolVersion.
            return Assembly.GetExecutingAssembly().GetName().Version;
        }
    }

    #endregion

    #region Win32

    internal class Win32
    {
        private Win32()
        {
        }

        /// <summary>
        /// SetLastError lets Marshal.GetLastWin32Error report the failure cause when a null handle
        /// is returned.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern IntPtr LoadLibrary(string libName);

        /// <summary>
        /// The pfWasVerified argument is passed by reference so the native call can set it.
        /// </summary>
        [DllImport("mscoree.dll", CharSet = CharSet.Unicode)]
        internal static extern bool StrongNameSignatureVerificationEx(string wszFilePath, bool fForceVerification, ref bool pfWasVerified);
    }

    #endregion
}
