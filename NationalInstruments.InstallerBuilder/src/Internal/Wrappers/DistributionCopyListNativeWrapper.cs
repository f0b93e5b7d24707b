/*
 * Wraps the native distribution copy list functions in a singleton whose methods are virtual, so a
 * subclass can override any call. Each method passes its arguments to one native function. It then
 * hands the integer return to MdfCommonNativeWrapper.Instance.ThrowOnError, which raises pending
 * messages and throws for a negative code unless a build abort is pending.
 */
using System;
using static NationalInstruments.Mdf.MdfFunctions;

namespace NationalInstruments.InstallerBuilder.Internal.Wrappers
{
    internal class DistributionCopyListNativeWrapper
    {
        private static readonly DistributionCopyListNativeWrapper _instance = new DistributionCopyListNativeWrapper();
		/// <summary>
		/// Starting value for the out reason before the native call; VerifyItemPresent casts
		/// whatever value the native side leaves in it.
		/// </summary>
		private const int InstallerMissing = 0;

        public static DistributionCopyListNativeWrapper Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Protected, so only the static instance and subclasses can construct the wrapper.
        /// </summary>
        protected DistributionCopyListNativeWrapper()
        {
        }

        public virtual void Open()
        {
			int errorCode = MDFDistCopyList_Open();
			MdfCommonNativeWrapper.Instance.ThrowOnError(errorCode);
        }

        public virtual void Close()
        {
			int errorCode = MDFDistCopyList_Close();
			MdfCommonNativeWrapper.Instance.ThrowOnError(errorCode);
        }

        public virtual void ShowModalPrompt(nuint parentHandle, string helpFile, UInt32 flags)
        {
			int errorCode = MDFDistCopyList_ShowModalPrompt(parentHandle, helpFile, flags);
			MdfCommonNativeWrapper.Instance.ThrowOnError(errorCode);
        }

        public virtual void ShowPrompt(string helpFile)
        {
			int errorCode = MDFDistCopyList_ShowPrompt(helpFile);
			MdfCommonNativeWrapper.Instance.ThrowOnError(errorCode);
        }

        /// <summary>
        /// The native function returns the count itself, so the count is also the error code: a
        /// negative value goes to ThrowOnError and throws, while zero or more is returned
        /// unchanged.
        /// </summary>
        public virtual int GetCount()
        {
			int count = MDFDistCopyList_GetCount();
			MdfCommonNativeWrapper.Instance.ThrowOnError(count);
            return count;
        }

        /// <summary>
        /// Maps the native return three ways: above 0 gives InstallerFound, exactly 0 gives the
        /// reason the native side wrote, and a negative value goes to ThrowOnError. While a build
        /// abort is pending ThrowOnError does not throw, so the negative case also ends by
        /// returning the cast reason.
        /// </summary>
        public virtual ReasonForMissingInstaller VerifyItemPresent(UInt32 index)
        {
            int reason = InstallerMissing;

            int returnValue = MDFDistCopyList_VerifyItemPresent(index, out reason);

            ReasonForMissingInstaller reasonForMissingInstaller = (ReasonForMissingInstaller)reason;

            // return > 0 means installer present
            if (returnValue > 0)
            {
                return ReasonForMissingInstaller.InstallerFound;
            }
            // return == 0 means installer missing: but there might still be a reason it's missing
            else if (returnValue == 0)
            {
                return reasonForMissingInstaller;
            }

            // The catch-all for other messages
            MdfCommonNativeWrapper.Instance.ThrowOnError(returnValue);
            return reasonForMissingInstaller;
        }

        public virtual void CopyItem(UInt32 index, bool cacheProducts, string cacheLocation = null)
        {
			// The bool goes to native code as 1 or 0, and cacheLocation stays null when the caller
			// leaves it out.
			int errorCode = MDFDistCopyList_CopyItem(index, cacheProducts ? 1 : 0, cacheLocation);
			MdfCommonNativeWrapper.Instance.ThrowOnError(errorCode);
        }

        public virtual void GetItemInfo(UInt32 index, out string lastKnownPath, out string distributionTitle)
        {
            object pathObject = null;
            object titleObject = null;
			int errorCode = MDFDistCopyList_GetItemInfo(index, out pathObject, out titleObject);
			MdfCommonNativeWrapper.Instance.ThrowOnError(errorCode);
			// Both out values come back as objects and are converted to strings by Validator only
			// after the error check has passed.
			lastKnownPath = Validator.GetToStringNonNull(pathObject);
			distributionTitle = Validator.GetToStringNonNull(titleObject);
        }

        public virtual void UpdateItemInfo(UInt32 index, string distributionPath)
        {
			int errorCode = MDFDistCopyList_UpdateItemInfo(index, distributionPath);
			MdfCommonNativeWrapper.Instance.ThrowOnError(errorCode);
        }
    }
}
