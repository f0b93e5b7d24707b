using System;
using System.Collections.Generic;
using Microsoft.Win32;
using NationalInstruments.Mdf;

namespace NationalInstruments.InstallerBuilder.Internal.Wrappers
{
    /// <summary>
    /// Partial class that handles building a set of MSIs (Windows Installer packages) for the InstallerBuilder compiler.
    /// </summary>
    class BuildDistributionNativeWrapper
    {
        #region Static Members
        /// <summary>
        /// Single shared instance; the protected constructor and virtual members let only
        /// subclasses replace it.
        /// </summary>
        private static readonly BuildDistributionNativeWrapper _instance = new BuildDistributionNativeWrapper();
       /// <summary>
        /// The static property instance for the distribution native wrapper
        /// </summary>
        public static BuildDistributionNativeWrapper Instance
        {
            get { return _instance; }
        }
        #endregion

        #region Ctors
        /// <summary>
        /// Prevent external object creation
        /// </summary>
        protected BuildDistributionNativeWrapper()
        {
        }
        #endregion
        /// <summary>
        /// Creates a distribution installer based on the current fully loaded Distribution Build List.
        /// </summary>
        /// <remarks>
        /// The number of generated volumes is available by GetVolumeCount.
        /// </remarks>
        public virtual void Build()
        {
            // Builds from the build list loaded by Open. GetVolumeCount and GetVolumeInfo describe
            // its output afterwards.
            int retVal = MdfFunctions.MDFBuildDist_Build();
            MdfCommonNativeWrapper.Instance.ThrowOnError(retVal);
        }

        /// <summary>
        /// Gets the volume count of the distribution that was built.
        /// </summary>
        /// <returns></returns>
        public virtual int GetVolumeCount()
        {
            // The return value is both the status passed to ThrowOnError and the volume count.
            int retVal = MdfFunctions.MDFBuildDist_GetVolumeCount();
            MdfCommonNativeWrapper.Instance.ThrowOnError(retVal);
            return retVal;
        }

        /// <summary>
        /// Gets the volume info.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="volumeLabel">The volume label.</param>
        /// <param name="finalMediaCost">The final media cost.</param>
        public virtual void GetVolumeInfo(uint index, out string volumeLabel, out uint finalMediaCost)
        {
            object outVolumeLabel = null;
            int retVal = MdfFunctions.MDFBuildDist_GetVolumeInfo(index, out outVolumeLabel, out finalMediaCost);
            // The label is converted before the status check, so both out values are already
            // assigned even when the exception is thrown.
            volumeLabel = Validator.GetToString(outVolumeLabel);
            MdfCommonNativeWrapper.Instance.ThrowOnError(retVal);
        }

        /// <summary>
        /// Opens a a new distribution to build. The current build list is also loaded.
        /// </summary>
        /// <param name="distributionId">The GUID of the distribution.</param>
        /// <param name="version">Version.</param>
        public virtual void Open(Guid distributionId, Version version)
        {
            // The GUID text is uppercased before it is sent. The version must not be null, because
            // ToString is called on it.
            int retVal = MdfFunctions.MDFBuildDist_Open(Validator.GetGuidString(distributionId).ToUpper(), version.ToString());
            MdfCommonNativeWrapper.Instance.ThrowOnError(retVal);
        }

        /// <summary>
        /// Closes the built distribution with the changes saved.
        /// </summary>
        public virtual void Close()
        {
            int retVal = MdfFunctions.MDFBuildDist_Close();
            MdfCommonNativeWrapper.Instance.ThrowOnError(retVal);
        }

        /// <summary>
        /// Sets the volume info.
        /// </summary>
        /// <param name="volumeLabel">The volume label.</param>
        /// <param name="diskPrompt">The disk prompt.</param>
        public virtual void SetVolumeInfo(string volumeLabel, string diskPrompt)
        {
            int retVal = MdfFunctions.MDFBuildDist_SetVolumeInfo(volumeLabel, diskPrompt);
            MdfCommonNativeWrapper.Instance.ThrowOnError(retVal);
        }

        /// <summary>
        /// Sets the media spanning.
        /// </summary>
        /// <param name="mediaSize">The media size.</param>
        public virtual void SetMediaSpanning(Int32 mediaSize)
        {
            int flag = 0;
            // Spanning is enabled only for a positive size. A size of 650 sends flag 1 with 650,
            // while 0 sends flag 0 with size 0.
            if (mediaSize > 0)
                flag = 1;
            int retVal = MdfFunctions.MDFBuildDist_SetMediaSpanning(flag, (uint)mediaSize);
            MdfCommonNativeWrapper.Instance.ThrowOnError(retVal);
        }

        /// <summary>
        /// Sets whether the Dialog should be displayed or not.
        /// </summary>
        /// <param name="dialogName">Name of the dialog.</param>
        /// <param name="enabled">if set to <c>true</c> [enabled].</param>
        public virtual void SetDialogEnabled(int dialogName, bool enabled)
        {
            int retVal = MdfFunctions.MDFBuildDist_SetDialogEnabled(dialogName, enabled ? 1 : 0);
            MdfCommonNativeWrapper.Instance.ThrowOnError(retVal);
        }

        /// <summary>
        /// Sets a dialog string to the specified value. Used for
        /// changing dialog strings.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="str">The STR.</param>
        public virtual void SetString(ResourceStrings id, string str)
        {
            // The resource ID enum is sent as its integer value.
            int retVal = MdfFunctions.MDFBuildDist_SetString((int)id, str);
            MdfCommonNativeWrapper.Instance.ThrowOnError(retVal);
        }
    }
}
