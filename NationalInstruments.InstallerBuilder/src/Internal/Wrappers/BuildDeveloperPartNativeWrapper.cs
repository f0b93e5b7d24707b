using System;
using System.Linq;
using System.Text;
using Microsoft.Win32;
using NationalInstruments.Mdf;

namespace NationalInstruments.InstallerBuilder.Internal.Wrappers
{
    /// <summary>
    /// Partial class that that handles developer parts for InstallerBuilder compiler
    /// </summary>
    class BuildDeveloperPartNativeWrapper
    {
        #region Static Members
        /// <summary>
        /// Single shared instance. The constructor is protected so only subclasses can create
        /// others, and the virtual members let a subclass replace the native calls.
        /// </summary>
        private static readonly BuildDeveloperPartNativeWrapper _instance = new BuildDeveloperPartNativeWrapper();
        /// <summary>
        /// The static property instance for the Build developer part native wrapper.
        /// </summary>
        public static BuildDeveloperPartNativeWrapper Instance
        {
            get { return _instance; }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Prevent external object creation
        /// </summary>
        protected BuildDeveloperPartNativeWrapper() { }
        #endregion
              
        /// <summary>
        /// Adds a file to the Build dev parts object. 
        /// </summary>
        /// <param name="fileName">The name of the file.</param>
        /// <param name="pathToSource">The path to the source.</param>
        /// <param name="pathForTarget">The path for the target.</param>
        /// <param name="pathForTargetType">Type of the path for target.</param>
        /// <param name="featureName">Name of the feature.</param>
        /// <param name="fileVersion">The file version.</param>
        /// <param name="condition">The condition.</param>
        /// <param name="fileAttribute">The file attribute.</param>
        /// <returns></returns>
        public virtual string AddFile(string fileName, string pathToSource, string pathForTarget, PathType pathForTargetType, string featureName, string fileVersion, string condition, FileAttributeType fileAttribute)
        {
            object componentKey = null;
            // Enums are passed as their integer values. The native side returns the new component
            // key through the out object.
            int retVal = MdfFunctions.MDFBuildDevPart_AddFile(fileName, pathToSource, pathForTarget, (int)pathForTargetType, featureName, fileVersion, condition, (int)fileAttribute, out componentKey);
            // Every native call returns a status code that ThrowOnError turns into an exception;
            // the same pattern follows each call in this class.
            MdfCommonNativeWrapper.Instance.ThrowOnError(retVal);
            // The key comes back as text, the form taken by the methods here that accept a
            // componentKey.
            return Validator.GetToString(componentKey);
        }

        /// <summary>
        /// Loads a developer part and makes it ready to edit.
        /// </summary>
        public virtual void Open()
        {
            // The methods below act on the developer part loaded here; Close saves the changes.
            int retVal = MdfFunctions.MDFBuildDevPart_Open();
            MdfCommonNativeWrapper.Instance.ThrowOnError(retVal);
        }

        /// <summary>
        /// Sets the 32 or 64bit mode of the developer part that you are working on.
        /// </summary>
        /// <param name="bitnessMode">The bitness mode of the developer part to be set to.</param>
        public virtual void SetBitnessMode(BitnessMode bitnessMode)
        {
            int retVal = MdfFunctions.MDFBuildDevPart_SetBitnessMode((Int32)bitnessMode);
            MdfCommonNativeWrapper.Instance.ThrowOnError(retVal);
        }

        /// <summary>
        /// Sets the name of the developer part MSI and cab.
        /// </summary>
        /// <param name="msiFileName">Name of the MSI file.</param>
        /// <param name="cabFileName">Name of the cab file.</param>
        public virtual void SetFileNames(string msiFileName, string cabFileName)
        {
            int retVal = MdfFunctions.MDFBuildDevPart_SetFileNames(msiFileName, cabFileName);
            MdfCommonNativeWrapper.Instance.ThrowOnError(retVal);
        }

        /// <summary>
        /// Changes the default install dir of the import developer part.
        /// </summary>
        /// <param name="defaultInstallDir">The default installation dir.</param>
        /// <param name="installDirPathType">Type of the installation dir path.</param>
        public virtual void SetDefaultInstallDir(string defaultInstallDir, PathType installDirPathType)
        {
            int retVal = MdfFunctions.MDFBuildDevPart_SetDefaultInstallDir(defaultInstallDir, (Int32)installDirPathType);
            MdfCommonNativeWrapper.Instance.ThrowOnError(retVal);
        }

        /// <summary>
        /// Sets the upgrade code and product version of the import developer part.
        /// </summary>
        /// <param name="upgradeCode">Upgrade code of the developer part.</param>
        /// <param name="productVersion">The product version.</param>
        public virtual void SetUpgradeInfo(Guid upgradeCode, Version productVersion)
        {
            // productVersion must not be null, because ToString is called on it. A Version of
            // 1.2.3 is sent as the text "1.2.3".
            int retVal = MdfFunctions.MDFBuildDevPart_SetUpgradeInfo(Validator.GetGuidString(upgradeCode), productVersion.ToString());
            MdfCommonNativeWrapper.Instance.ThrowOnError(retVal);
        }

        /// <summary>
        /// Sets the other properties of the Msi (i.e. manufacturer, project name, etc.)
        /// </summary>
        /// <param name="manufacturer">The manufacturer of the developer part.</param>
        /// <param name="projectName">Name of the project.</param>
        /// <param name="arpHelpLink">The arp help link.</param>
        /// <param name="arpContact">The arp contact.</param>
        /// <param name="arpURLInfoAbout">The arp URL info about.</param>
        /// <param name="arpURLProductUpdateInfo">The arp URL product update information.</param>
        /// <param name="mode">The mode of the developer part. Basic, Complete or Custom</param>
        public virtual void SetOtherProperties(string manufacturer, string projectName, string arpHelpLink, 
                                               string arpContact, string arpURLInfoAbout, string arpURLProductUpdateInfo,
                                               InstallationMode mode)
        {
            int retVal = MdfFunctions.MDFBuildDevPart_SetOtherProperties(manufacturer, projectName, arpHelpLink,
                                                                                        arpContact, arpURLInfoAbout,
                                                                                        arpURLProductUpdateInfo, (int)mode);
            
            MdfCommonNativeWrapper.Instance.ThrowOnError(retVal);
        }

        /// <summary>
        /// Sets the summary properties of the Msi.
        /// </summary>
        /// <param name="summTitle">The summary title.</param>
        /// <param name="summSubject">The summary subject.</param>
        /// <param name="summKeyWords">The summary key words.</param>
        /// <param name="summComments">The summary comments.</param>
        /// <param name="summAuthor">The summary author.</param>
        /// <param name="summAppName">The name of the application.</param>
        /// <param name="summSecurity">The summary security enumeration.</param>
        public virtual void SetSummaryProperties(string summTitle, string summSubject, string summKeyWords, 
                                                 string summComments, string summAuthor, string summAppName, 
                                                 SummarySecurity summSecurity)
        {
            int retVal = MdfFunctions.MDFBuildDevPart_SetSummaryProperties(summTitle, summSubject, summKeyWords, 
                                                                                        summComments, summAuthor, summAppName, 
                                                                                        (int)summSecurity);
            
            MdfCommonNativeWrapper.Instance.ThrowOnError(retVal);
        }

        /// <summary>
        /// Sets whether the Dialog should be displayed or not.
        /// </summary>
        /// <param name="dialogName">Name of the dialog.</param>
        /// <param name="enabled">if set to <c>true</c> [enabled].</param>
        public virtual void SetDialogEnabled(int dialogName, bool enabled)
        {
            // The native call takes an int flag, so true becomes 1 and false becomes 0. The other
            // bool parameters in this class are sent the same way.
            int retVal = MdfFunctions.MDFBuildDevPart_SetDialogEnabled(dialogName, enabled ? 1 : 0);
            MdfCommonNativeWrapper.Instance.ThrowOnError(retVal);
        }

        /// <summary>
        /// Sets the property in the Property table of the developer part.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="propertyValue">The property value.</param>
        public virtual void SetProperty(string propertyName, string propertyValue)
        {
            int retVal = MdfFunctions.MDFBuildDevPart_SetProperty(propertyName, propertyValue);
            MdfCommonNativeWrapper.Instance.ThrowOnError(retVal);
        }

        /// <summary>
        /// Adds the OS launch condition.
        /// </summary>
        /// <param name="osFamily">The os family.</param>
        /// <param name="versionMin">The version minimum.</param>
        /// <param name="versionMax">The version maximum.</param>
        /// <param name="errorMessage">The error message.</param>
        public virtual void AddOSLaunchCondition(string osFamily, string versionMin, string versionMax, string errorMessage)
        {
            int retVal = MdfFunctions.MDFBuildDevPart_AddOSLaunchCondition(osFamily, versionMin, versionMax, errorMessage);
            MdfCommonNativeWrapper.Instance.ThrowOnError(retVal);
        }

        /// <summary>
        /// Closes the developer part with changes saved.
        /// </summary>
        public virtual void Close()
        {
            int retVal = MdfFunctions.MDFBuildDevPart_Close();
            MdfCommonNativeWrapper.Instance.ThrowOnError(retVal);
        }

        /// <summary>
        /// Sets the appropriate CVI MAX files to import.
        /// </summary>
        /// <param name="componentKey">The component key.</param>
        public virtual void SetMAXConfigFiles(string componentKey)
        {
            int retVal = MdfFunctions.MDFBuildDevPart_SetMAXConfigFiles(componentKey);
            MdfCommonNativeWrapper.Instance.ThrowOnError(retVal);
        }

        /// <summary>
        /// Sets the MAX import options.
        /// </summary>
        /// <param name="maxOptionType">The max option type.</param>
        /// <param name="maxOptionValue">The max option value.</param>
        /// <param name="maxOptionString">The max option string.</param>
        public virtual void SetMAXImportOptions(int maxOptionType, int maxOptionValue, string maxOptionString)
        {
            int retVal = MdfFunctions.MDFBuildDevPart_SetMAXImportOptions(maxOptionType, maxOptionValue, maxOptionString);
            MdfCommonNativeWrapper.Instance.ThrowOnError(retVal);
        }

        /// <summary>
        /// Schedules the reboot action to be performed.
        /// </summary>
        /// <param name="doReboot">if set to <c>true</c> [do reboot].</param>
        public virtual void ScheduleReboot(bool doReboot)
        {
            int retVal = MdfFunctions.MDFBuildDevPart_ScheduleReboot(doReboot ? 1 : 0);
            MdfCommonNativeWrapper.Instance.ThrowOnError(retVal);
        }

        /// <summary>
        /// Commits the changes made to the developer part.
        /// </summary>
        public virtual void CommitChanges()
        {
            int retVal = MdfFunctions.MDFBuildDevPart_CommitChanges();
            MdfCommonNativeWrapper.Instance.ThrowOnError(retVal);
        }

        /// <summary>
        /// Adds an entry to the NiPathsRequested table.
        /// </summary>
        /// <param name="niPathName">Name of the ni path.</param>
        public virtual void AddEntryToNiPathsRequested(string niPathName)
        {
            int retVal = MdfFunctions.MDFBuildDevPart_AddEntryToNiPathsRequested(niPathName);
            MdfCommonNativeWrapper.Instance.ThrowOnError(retVal);
        }

        /// <summary>
        /// Adds a file to the developer part under a specified component.
        /// </summary>
        /// <param name="componentGUIDString">The unique component identifier.</param>
        /// <param name="fileName">The name of the file.</param>
        /// <param name="pathToSource">The path to the source.</param>
        /// <param name="pathForTarget">The path for the target.</param>
        /// <param name="pathForTargetType">Type of the path for target.</param>
        /// <param name="featureName">Name of the feature.</param>
        /// <param name="fileVersion">The file version.</param>
        /// <param name="condition">The condition.</param>
        /// <param name="fileAttribute">The file attribute.</param>
        /// <param name="componentAttribute">The component attribute.</param>
        /// <returns></returns>
        public virtual string AddFileToComponent(string componentGUIDString, string fileName, string pathToSource, string pathForTarget, PathType pathForTargetType, 
                                            string featureName, string fileVersion, string condition, FileAttributeType fileAttribute, ComponentInstallationType componentAttribute)
        {
            object componentKey = null;
            // Same as AddFile, but the file goes under the given component. The component
            // attribute is the last native argument, after the out key.
            int retVal = MdfFunctions.MDFBuildDevPart_AddFileToComponent(componentGUIDString,
                                                                                            fileName,
                                                                                            pathToSource,
                                                                                            pathForTarget,
                                                                                            (Int32)pathForTargetType,
                                                                                            featureName,
                                                                                            fileVersion,
                                                                                            condition,
                                                                                            (int)fileAttribute,
                                                                                            out componentKey,
                                                                                            (int)componentAttribute);
            
            MdfCommonNativeWrapper.Instance.ThrowOnError(retVal);
            return Validator.GetToString(componentKey);
        }

        /// <summary>
        /// Adds the registry key to the developer part.
        /// </summary>
        /// <param name="hiveName">Name of the hive.</param>
        /// <param name="regKeyPath">The reg key path.</param>
        /// <param name="regKeyName">Name of the reg key. (Name of the value)</param>
        /// <param name="keyType">Type of the key.</param>
        /// <param name="regKeyValue">The reg key value.</param>
        public virtual void AddRegKey(RegistryHiveName hiveName, string regKeyPath, string regKeyName, RegistryValueKind keyType, object regKeyValue)
        {
            // The registry value is always sent as text, whatever its kind; a DWord value 5 is
            // passed as "5". A null regKeyValue throws before the native call is made. The first
            // native argument is always null here.
            int retVal = MdfFunctions.MDFBuildDevPart_AddRegKey(null, (int)hiveName, regKeyPath, regKeyName, (Int32)keyType, regKeyValue.ToString());
            MdfCommonNativeWrapper.Instance.ThrowOnError(retVal);
        }

        /// <summary>
        /// Adds a shortcut to the msi file.
        /// </summary>
        /// <param name="componentKey">The component key.</param>
        /// <param name="commandLineArguments">The command line arguments.</param>
        /// <param name="topLevelSystemDir">The top level system dir.</param>
        /// <param name="programGroup">The program group.</param>
        /// <param name="shortcutName">Name of the shortcut.</param>
        /// <param name="shortcutDescription">Description of the shortcut.</param>
        /// <param name="runStyle">The run style.</param>
        /// <param name="workingDirectory">The working directory.</param>
        public virtual void AddShortcut(string componentKey,
                                        string commandLineArguments, string topLevelSystemDir, string programGroup,
                                        string shortcutName, string shortcutDescription,
                                        ApplicationLaunchStyle runStyle, string workingDirectory)
        {
            int retVal = MdfFunctions.MDFBuildDevPart_AddShortcut(componentKey,
                                                                                    commandLineArguments, topLevelSystemDir, programGroup,
                                                                                    shortcutName, shortcutDescription,
                                                                                    (int)runStyle, workingDirectory);
            
            MdfCommonNativeWrapper.Instance.ThrowOnError(retVal);
        }

        /// <summary>
        /// Gets the MSI error.
        /// </summary>
        /// <returns></returns>
        public virtual int GetMSIError()
        {
            int retVal = MdfFunctions.MDFBuildDevPart_GetMSIError();
            // The same integer is checked by ThrowOnError and then returned as the MSI error code.
            MdfCommonNativeWrapper.Instance.ThrowOnError(retVal);
            return retVal;
        }

        /// <summary>
        /// Gets the MSI handle.
        /// </summary>
        /// <returns></returns>
        public virtual uint GetMsiHandle()
        {
            // Unlike the other calls, the handle is returned without a status check.
            return MdfFunctions.MDFBuildDevPart_GetMsiHandle();
        }

        /// <summary>
        /// Registers the active X server.
        /// </summary>
        /// <param name="componentKey">The key of the component that the server resides.</param>
        public virtual void RegisterActiveXServer(string componentKey)
        {
            int retVal = MdfFunctions.MDFBuildDevPart_RegisterActiveXServer(componentKey);
            MdfCommonNativeWrapper.Instance.ThrowOnError(retVal);
        }

        /// <summary>
        /// Registers a .net assembly.
        /// </summary>
        /// <param name="file">The file.</param>
        public virtual void RegisterDotNetAssemblyToGac(FileEntry file)
        {
            // Files that are null, not marked for the GAC, or fail strong-name verification are
            // skipped without any native call.
            if (CanRegisterToGac(file))
            {
                // These empty defaults reach the native call for any field the assembly metadata
                // could not supply.
                string version = string.Empty;
                string assemblyFileName = string.Empty;
                string publicKeyToken = string.Empty;
                string cultureName = string.Empty;
                string processorArchitecture = string.Empty;

                // Extract the required information
                try
                {
                    // Reads the assembly's identity from the file without loading it into this
                    // process.
                    System.Reflection.AssemblyName reflectionAssemblyName = System.Reflection.AssemblyName.GetAssemblyName(file.SourceFullPath);
                    version = reflectionAssemblyName.Version.ToString();
                    assemblyFileName = reflectionAssemblyName.Name;
                    publicKeyToken = GetPublicKeyToken(reflectionAssemblyName);
                    cultureName = GetCultureName(reflectionAssemblyName.FullName);
                    // The architecture is sent as its enum name, for example "MSIL" or "X86".
                    processorArchitecture = reflectionAssemblyName.ProcessorArchitecture.ToString();
                }
                // AssemblyName.GetAssemblyName may thrown ArgumentException, BadImageFormatException, FileLoadException, 
                // FileNotFoundException, and SecurityException
                catch { }

                // The last argument is always 0 here.
                int retVal = MdfFunctions.MDFBuildDevPart_RegisterDotNetAssemblyToGAC(file.ComponentKey, version, assemblyFileName, publicKeyToken, cultureName, processorArchitecture, 0);
                MdfCommonNativeWrapper.Instance.ThrowOnError(retVal);
            }
        }

        private string GetCultureName(string fullName)
        {
            const string cultureNameToken = "Culture";
            int indexOfCultureMetadata = fullName.IndexOf(cultureNameToken);
            // The display name begins with the simple name, so the token is only looked for after
            // position 0. A missing token returns "neutral".
            if (indexOfCultureMetadata > 0)
            {
                // The value starts after the '=' that follows the token and ends at the next
                // comma.
                int indexOfCultureStart = fullName.IndexOf('=', indexOfCultureMetadata) + 1;
                int indexOfCultureEnd = fullName.IndexOf(',', indexOfCultureStart);
                return fullName.Substring(indexOfCultureStart, indexOfCultureEnd - indexOfCultureStart);
            }          
            return "neutral";
        }

        internal static bool CanRegisterToGac(FileEntry file)
        {
            bool isValidWhqlSignature = false;
            // Short-circuit order matters here. The null check guards the property reads, and
            // signature verification runs only for files marked InstallToGAC.
            return file != null && 
                file.InstallToGAC &&
                Win32.StrongNameSignatureVerificationEx(file.SourceFullPath, true, ref isValidWhqlSignature);
        }

        private string GetPublicKeyToken(System.Reflection.AssemblyName reflectionAssemblyName)
        {
            if (reflectionAssemblyName != null)
            {
                byte[] token = reflectionAssemblyName.GetPublicKeyToken();
                StringBuilder tokenStr = new StringBuilder();
                foreach (byte element in token)
                {
                    // Each byte becomes two lowercase hex digits, so the bytes 0x0A and 0xFF give
                    // "0aff".
                    tokenStr.AppendFormat("{0:x2}", element);
                }
                return tokenStr.ToString();
            }

            // Throw an invalid argument exception as the argument 
            // provided to the method is always your own value.
            Validator.ThrowException(null);
            // C# requires a return value on every path; the call above is not known to the
            // language to throw.
            return string.Empty;
        }

        /// <summary>
        /// Runs the existing program as part of the install.
        /// </summary>
        /// <param name="pathToFile">The path to file.</param>
        /// <param name="commandLineArguments">The command line arguments.</param>
        /// <param name="condition">The condition.</param>
        /// <param name="howToRun">How to run.</param>
        /// <param name="whenToRun">When to run.</param>
        public virtual void RunExistingProgram(string pathToFile, string commandLineArguments, string condition, ExecutionMode howToRun, ExecutionTiming whenToRun)
        {
            int retVal = MdfFunctions.MDFBuildDevPart_RunExistingProgram(pathToFile, commandLineArguments, condition, (int)howToRun, (int)whenToRun);
            MdfCommonNativeWrapper.Instance.ThrowOnError(retVal);
        }

        /// <summary>
        /// Runs the installed program.
        /// </summary>
        /// <param name="componentKey">The component key.</param>
        /// <param name="commandLineArguments">The command line arguments.</param>
        /// <param name="condition">The condition.</param>
        /// <param name="howToRun">How to run.</param>
        /// <param name="whenToRun">When to run.</param>
        public virtual void RunInstalledProgram(string componentKey, string commandLineArguments, string condition, ExecutionMode howToRun, ExecutionTiming whenToRun)
        {
            int retVal = MdfFunctions.MDFBuildDevPart_RunInstalledProgram(componentKey, commandLineArguments, condition, (int)howToRun, (int)whenToRun);
            MdfCommonNativeWrapper.Instance.ThrowOnError(retVal);
        }

        /// <summary>
        /// Sets the directory security descriptor that will be applied when given file or directory is installed.
        /// The target file or directory must exist before calling this function.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="pathForTarget">The path for target.</param>
        /// <param name="pathForTargetType">Type of the path for target.</param>
        /// <param name="securityDescriptor">The security descriptor.</param>
        /// <param name="condition">The condition.</param>
        /// <param name="attribute">The attribute.</param>
        public virtual void SetFileDirPermissions(string fileName, string pathForTarget, PathType pathForTargetType,
                                                  string securityDescriptor = null, string condition = null,
                                                  int attribute = 0)
        {
            // Optional arguments default to null and 0, so callers can set permissions by giving
            // only the target.
            int retVal = MdfFunctions.MDFBuildDevPart_SetFileDirPermissions(fileName, pathForTarget, (int)pathForTargetType,
                                                                            securityDescriptor, condition, attribute);

            MdfCommonNativeWrapper.Instance.ThrowOnError(retVal);
        }

        /// <summary>
        /// Sets the registry key security descriptor that will be applied when given key is installed.
        /// The target registry key need not exist before calling this function.
        /// </summary>
        /// <param name="regKeyPath">The registry key path.</param>
        /// <param name="hiveName">Name of the hive.</param>
        /// <param name="securityDescriptor">The security descriptor.</param>
        /// <param name="condition">The condition.</param>
        /// <param name="attribute">The attribute.</param>
        public virtual void SetRegPermissions(string regKeyPath, RegistryHiveName hiveName, string securityDescriptor = null,
                                                string condition = null, int attribute = 0)
        {
            int retVal = MdfFunctions.MDFBuildDevPart_SetRegPermissions(regKeyPath, (int)hiveName, securityDescriptor,
                                                                        condition, attribute);

            MdfCommonNativeWrapper.Instance.ThrowOnError(retVal);
        }

        /// <summary>
        /// Updates the directory table to use a new default dir if applicable. 
        /// Use this function if the target MSM also uses the directory table
        /// for directory separation.
        /// </summary>
        /// <param name="directory">The directory.</param>
        /// <param name="directoryParent">The directory parent.</param>
        /// <param name="defaultDir">The default dir.</param>
        /// <param name="updateMSMDirSetCA">if set to <c>true</c> creates and executes a custom action to update _MsmDirSet between A and B.</param>
        public virtual void UpdateDirectoryTable(string directory, string directoryParent, string defaultDir, bool updateMSMDirSetCA)
        {
            int retVal = MdfFunctions.MDFBuildDevPart_UpdateDirectoryTable(directory, directoryParent, defaultDir, updateMSMDirSetCA ? 1 : 0);
            MdfCommonNativeWrapper.Instance.ThrowOnError(retVal);
        }

        /// <summary>
        /// Sets whether CVIRTE installations are relocated on the target machine.
        /// </summary>
        /// <param name="doRelocate">if set to <c>true</c> do relocate.</param>
        public virtual void CVIRTEInstallRelocate(bool doRelocate)
        {
            // Relocation flags are sent as 1 or 0.
            int retVal = MdfFunctions.MDFBuildDevPartCVI_CVIRTEInstallRelocate(doRelocate ? 1 : 0);
            MdfCommonNativeWrapper.Instance.ThrowOnError(retVal);
        }
        /// <summary>
        /// INSTRSUPs the install relocate.
        /// </summary>
        /// <param name="doRelocate"></param>
        public virtual void INSTRSUPInstallRelocate(bool doRelocate)
        {
            int retVal = MdfFunctions.MDFBuildDevPartCVI_INSTRSUPInstallRelocate(doRelocate ? 1 : 0);
            MdfCommonNativeWrapper.Instance.ThrowOnError(retVal);
        }
        /// <summary>
        /// CVILVRTs the install relocate.
        /// </summary>
        /// <param name="doRelocate"></param>
        public virtual void CVILVRTInstallRelocate(bool doRelocate)
        {
            int retVal = MdfFunctions.MDFBuildDevPartCVI_CVILVRTInstallRelocate(doRelocate ? 1 : 0);
            MdfCommonNativeWrapper.Instance.ThrowOnError(retVal);
        }

        /// <summary>
        /// Use this function instead of CVIRTEInstallRelocate when creating installers for both
        /// MESA and CVIRTE merged modules.
        /// </summary>
        /// <param name="doRelocate">if set to <c>true</c> [do relocate].</param>
        public virtual void MESAInstallRelocate(bool doRelocate)
        {
            int retVal = MdfFunctions.MDFBuildDevPartCVI_MESAInstallRelocate(doRelocate ? 1 : 0);
            MdfCommonNativeWrapper.Instance.ThrowOnError(retVal);
        }

        /// <summary>
        /// When there is an error stemming from MSI, call this function to throw it.
        /// </summary>
        /// <param name="e">The e.</param>
        /// <exception cref="System.InvalidOperationException"></exception>
        public virtual void ThrowIfMSIError(Exception e = null)
        {
            int errorCode = this.GetMSIError();

            // Error code 0 means no MSI error is recorded, so the given exception is rethrown
            // unchanged. Otherwise it becomes the inner exception of one that carries the code in
            // its message.
            if (0 == errorCode)
            {
                throw e;
            }
            else
            {
                throw new InvalidOperationException("Msi error occured. Error code: " + errorCode, e);
            }
        }
    }
}
