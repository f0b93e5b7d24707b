/*
 * Passes installer configuration settings to the native MDFConfig functions through a singleton
 * whose virtual methods a subclass can override. Enum arguments are cast to the integer types the
 * native calls take, and bools become 1 or 0. Every method except SetPatchRequiredProduct passes
 * its return code to MdfCommonNativeWrapper.Instance.ThrowOnError, which raises pending messages
 * and throws on a negative code unless a build abort is pending.
 */
using System;
using static NationalInstruments.Mdf.MdfFunctions;

namespace NationalInstruments.InstallerBuilder.Internal.Wrappers
{
    internal class MdfConfigNativeWrapper
    {
        private static readonly MdfConfigNativeWrapper _instance = new MdfConfigNativeWrapper();

        public static MdfConfigNativeWrapper Instance
        {
            get { return _instance; }
        }

        protected MdfConfigNativeWrapper()
        {
        }

        /// <summary>
        /// Language is cast to ushort for the native call; SetDistributionLanguage uses the same
        /// cast.
        /// </summary>
        public virtual void SetDeveloperLanguage(Language languageId)
        {
			int errorCode = MDFConfig_SetDeveloperLanguage((ushort)languageId);
			MdfCommonNativeWrapper.Instance.ThrowOnError(errorCode);
        }

        public virtual void SetDirectoryDlgInfo(Int32 index, string directoryProperty)
        {
			int errorCode = MDFConfig_SetDirectoryDlgInfo(index, directoryProperty);
			MdfCommonNativeWrapper.Instance.ThrowOnError(errorCode);
        }

        public virtual void AddLaunchCondition(string condition, string description)
        {
			int errorCode = MDFConfig_AddLaunchCondition(condition, description);
			MdfCommonNativeWrapper.Instance.ThrowOnError(errorCode);
        }

        public virtual void SetDistributionLanguage(Language languageId)
        {
			int errorCode = MDFConfig_SetDistributionLanguage((ushort)languageId);
			MdfCommonNativeWrapper.Instance.ThrowOnError(errorCode);
        }

        public virtual void SetBuildDir(string buildDir)
        {
			int errorCode = MDFConfig_SetBuildDir(buildDir);
			MdfCommonNativeWrapper.Instance.ThrowOnError(errorCode);
        }

        /// <summary>
        /// The BuildMode value is sent unchanged; for example BuildMode.Default sends 17, the value
        /// of MetaInstallerWithPatchSupport.
        /// </summary>
        public virtual void SetBuildMode(BuildMode buildType)
        {
			int errorCode = MDFConfig_SetBuildMode((int)buildType);
			MdfCommonNativeWrapper.Instance.ThrowOnError(errorCode);
        }

        /// <summary>
        /// Starts as an empty string, but the out call replaces it. The returned object is
        /// converted by Validator.GetToStringNonNull after the error check.
        /// </summary>
        public virtual string GetInstallerExePath()
        {
            object installerPath = "";
			int errorCode = MDFConfig_GetInstallerExePath(out installerPath);
			MdfCommonNativeWrapper.Instance.ThrowOnError(errorCode);
			return Validator.GetToStringNonNull(installerPath);
        }

        /// <summary>
        /// options defaults to 0 and is passed through unchanged.
        /// </summary>
        public virtual void SetPatchTarget(string originalDeploymentRootDir, int options = 0)
        {
			int errorCode = MDFConfig_SetPatchTarget(originalDeploymentRootDir, options);
			MdfCommonNativeWrapper.Instance.ThrowOnError(errorCode);
        }

        /// <summary>
        /// Returns the native result as an object without passing it through ThrowOnError, so this
        /// call drains no messages and does not throw here. Language is cast to ushort and then to
        /// UInt32, and the action enum is sent as an int.
        /// </summary>
        public virtual object SetPatchRequiredProduct(string productName, string upgradeCode, string minVersion, string maxVersion, Language language, string message, MissingRequiredProductAction options)
        {
            return MDFConfig_SetPatchRequiredProduct(productName, upgradeCode, minVersion, maxVersion, (UInt32)(ushort)language, message, (int)options);
        }

        public virtual void SetCustomLicense(string licensePath)
        {
			int errorCode = MDFConfig_SetCustomLicense(licensePath);
			MdfCommonNativeWrapper.Instance.ThrowOnError(errorCode);
        }

        public virtual void SetCustomGraphics(string topBar, string fullScreen)
        {
			int errorCode = MDFConfig_SetCustomGraphics(topBar, fullScreen);
			MdfCommonNativeWrapper.Instance.ThrowOnError(errorCode);
        }

        /// <summary>
        /// BitnessMode is sent as its int value: X86 is 0, X64 is 1 and Mixed is 2.
        /// </summary>
        public virtual void AddDotNetIniInfo(int version, BitnessMode target, string input, string output)
        {
			int errorCode = MDFConfig_AddDotNetIniInfo(version, (int)target, input, output);
			MdfCommonNativeWrapper.Instance.ThrowOnError(errorCode);
        }

        public virtual void SetDirectoryDlgString(int index, string directoryLabel)
        {
			int errorCode = MDFConfig_SetDirectoryDlgString(index, directoryLabel);
			MdfCommonNativeWrapper.Instance.ThrowOnError(errorCode);
        }

        public virtual void SetProductActivation(ActivationMode activationMode)
        {
			int errorCode = MDFConfig_SetProductActivation((int)activationMode);
			MdfCommonNativeWrapper.Instance.ThrowOnError(errorCode);
        }

        public virtual void SetReadme(string readmePath)
        {
			int errorCode = MDFConfig_SetReadme(readmePath);
            MdfCommonNativeWrapper.Instance.ThrowOnError(errorCode);
        }

        /// <summary>
        /// true sends 1 and false sends 0.
        /// </summary>
        public virtual void SuppressReboot(bool doSuppress)
        {
			int errorCode = MDFConfig_SuppressReboot(doSuppress ? 1 : 0);
			MdfCommonNativeWrapper.Instance.ThrowOnError(errorCode);
        }

        public virtual void SetExeFileName(string exeFileName)
        {
			int errorCode = MDFConfig_SetExeFileName(exeFileName);
			MdfCommonNativeWrapper.Instance.ThrowOnError(errorCode);
        }
    }
}
