using NationalInstruments.Mdf;

namespace NationalInstruments.InstallerBuilder.Internal.Wrappers
{
    /// <summary>
    /// Partial class that handles functionality of the Build Dev Part Merger for the install compiler
    /// </summary>
    class BuildDeveloperPartMergerNativeWrapper
    {
        #region Static Members
        /// <summary>
        /// Single shared instance with a protected constructor; the members are virtual so a
        /// subclass can stand in for the native calls.
        /// </summary>
        private static readonly BuildDeveloperPartMergerNativeWrapper _instance = new BuildDeveloperPartMergerNativeWrapper();
        /// <summary>
        /// The static property instance for the build developer part merger native wrapper.
        /// </summary>
        public static BuildDeveloperPartMergerNativeWrapper Instance
        {
            get { return _instance; }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Disallow external object creation
        /// </summary>
        protected BuildDeveloperPartMergerNativeWrapper()
        {
        }
        #endregion

        #region Developer Part Merge Functions
        /// <summary>
        /// Generates a dependency/merge graph between the merge modules 
        /// that are found in the given path.
        /// </summary>
        /// <remarks>
        /// Scans the paths given and generates a dependency map on the msms that are foundBadMSM parameter 
        /// is optional, and is set to nothing if there are no bad MSMs, otherwise, it is a tab-delimited 
        /// list of bad MSMs.
        /// </remarks>
        /// <param name="msmSearchPaths">The MSM search paths.</param>
        /// <param name="appendToFrontOfSearchPath">if set to <c>true</c> [append to front of search path].</param>
        /// <param name="abortOnBadMsm">if set to <c>true</c> [abort on bad MSM].</param>
        /// <param name="badMsm">If there are any bad MSMs, it is a tab-delimited 
        /// list of bad MSMs.</param>
        public virtual void GenerateMap(string msmSearchPaths, bool appendToFrontOfSearchPath, bool abortOnBadMsm, out string badMsm)
        {
            // Starts as an empty string and is replaced by the converted native out value. An
            // empty result means no bad MSMs; otherwise the names are separated by tab characters.
            object outBadMsm = "";
            // Both flags are sent as 1 or 0.
            int retVal = MdfFunctions.MDFBuildDevPartMerger_GenerateMap(msmSearchPaths, appendToFrontOfSearchPath ? 1 : 0, abortOnBadMsm ? 1 : 0, out outBadMsm);
            MdfCommonNativeWrapper.Instance.ThrowOnError(retVal);
            badMsm = Validator.GetToString(outBadMsm);
        }

        /// <summary>
        /// Checks the depends.
        /// </summary>
        /// <param name="fullPathToMsm">The full path to MSM.</param>
        /// <param name="missingMsms">The missing MSMs.</param>
        /// <returns>Currently, this function returns a tab-delimited list of all MSMs
        /// that the MSM specified needs but that are not present in the current Dev Part Merger session. </returns>
        /// <exception cref="NationalInstruments.InstallerBuilder.InstallerBuilderShortException"></exception>
        /// <exception cref="System.ComponentModel.Win32Exception"></exception>
        public virtual void CheckDepends(string fullPathToMsm, out string missingMsms)
        {
            object outValue = null;
            int retVal = MdfFunctions.MDFBuildDevPartMerger_CheckDepends(fullPathToMsm, out outValue);
            MdfCommonNativeWrapper.Instance.ThrowOnError(retVal);
            // A tab-delimited list of the MSMs that this MSM needs but the current merger session
            // lacks.
            missingMsms = Validator.GetToStringNonNull(outValue);
        }

        /// <summary>
        /// Loads an MSM. Optional parameter loadDependentMSMs when set
        /// causes functions to wait while a depedency map between the 
        /// given MSM and others loaded in-memory is created.
        /// </summary>
        /// <remarks>
        /// Tab-delimited lists are return for both missingMSMs and addedMSMs.
        /// </remarks>
        /// <param name="fullPathToMsm">The full path to MSM.</param>
        /// <param name="loadDependentMsms">if set to <c>true</c> [load dependent MSMs].</param>
        /// <param name="missingMsms">The missing MSMs.</param>
        /// <param name="addedMsms">The added MSMs.</param>
        public virtual void Load(string fullPathToMsm, bool loadDependentMsms, out string missingMsms, out string addedMsms)
        {
            object outMissingMsms = null;
            object outAddedMsms = null;
            // Setting loadDependentMsms makes the native call wait while the dependency map is
            // built.
            int retVal = MdfFunctions.MDFBuildDevPartMerger_Load(fullPathToMsm, loadDependentMsms ? 1 : 0, out outMissingMsms, out outAddedMsms);
            MdfCommonNativeWrapper.Instance.ThrowOnError(retVal);
            // Both outputs are tab-delimited lists of MSM names.
            missingMsms = Validator.GetToStringNonNull(outMissingMsms);
            addedMsms = Validator.GetToStringNonNull(outAddedMsms);
        }

        /// <summary>
        /// Puts driver package specification in the MsiDriverPackage table.
        /// </summary>
        /// <param name="component">The Component Id of the assembly or component group of the driver assemblies to be installed.</param>
        /// <param name="flags">The MSI handling options when installing the drivers.</param>
        /// <param name="sequence">Installation order, smaller numbers install earlier.</param>
        /// <param name="condition">Install only when pass condition.</param>
        public virtual void PopulateMsiDriverPackagesTable(string component, int flags = 0, int sequence = -1, string condition = null)
        {
            // The defaults, flags 0, sequence -1 and a null condition, are passed through
            // unchanged. Smaller sequence numbers install earlier.
            int retVal = MdfFunctions.MDFBuildDevPartMerger_PopulateMsiDriverPackagesTable(component, flags, sequence, condition);
            MdfCommonNativeWrapper.Instance.ThrowOnError(retVal);
        }

        /// <summary>
        /// Gets the merge module signature.
        /// </summary>
        /// <param name="msmFullPath">The full path to the merge module.</param>
        public virtual string GetSignature(string msmFullPath)
        {
            // Read through MsiDll rather than MdfFunctions, so no status code goes through
            // ThrowOnError here.
            return MsiDll.GetMsmSignature(msmFullPath);
        }

        /// <summary>
        /// Returns a tab-delimited list of MSMs that
        /// depends directly on the specified MSM.
        /// </summary>
        /// <param name="fullPathToMsm">The full path to MSM.</param>
        /// <returns>Currently, this function returns a tab-delimited list of all MSMs
        /// that the MSM specified needs.</returns>
        /// <exception cref="NationalInstruments.InstallerBuilder.InstallerBuilderShortException"></exception>
        /// <exception cref="System.ComponentModel.Win32Exception"></exception>
        public virtual string ListDirectDepends(string fullPathToMsm)
        {
            object outValue;
            int retVal = MdfFunctions.MDFBuildDevPartMerger_ListDirectDepends(fullPathToMsm, out outValue);
            MdfCommonNativeWrapper.Instance.ThrowOnError(retVal);
            // Only direct dependencies are listed, tab-delimited.
            return Validator.GetToStringNonNull(outValue);
        }
        #endregion
    }
}
