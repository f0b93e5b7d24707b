/*
 * Calls the native MDF common functions and turns native return codes into exceptions and message
 * events. Every other wrapper passes its return code to ThrowOnError on the shared Instance.
 * ThrowOnError drains the native message queue through GetMessage, raises each new message on the
 * Distribution held in _dist, and throws when the code is negative. Open resets the abort state
 * and _dist, then tries the registry-listed bin paths until the native side accepts one. Once
 * AbortBuild sets _abortBuild, ThrowOnError stops throwing and passes the abort to
 * NativeCallsSequencer.
 */
using Microsoft.Win32;
using NationalInstruments.Mdf;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using static NationalInstruments.Mdf.MdfFunctions;

namespace NationalInstruments.InstallerBuilder.Internal.Wrappers
{
    internal class MdfCommonNativeWrapper
    {
        /// <summary>
        /// Target of the message events: GetMessage and RaiseNewMessageGenerated do nothing while
        /// it is null or its RaiseNewMessageCallback is false. Open clears it.
        /// </summary>
        internal Distribution _dist;
        /// <summary>
        /// Set by AbortBuild and volatile, so a write is seen by reads on other threads. While it
        /// is true, ThrowOnError never throws, and Close and Abort skip their error checks.
        /// </summary>
        internal volatile bool _abortBuild;
        /// <summary>
        /// ThrowOnError asks for DoAbortBuild only while this is false; Open resets it.
        /// </summary>
        internal bool _aborted;
        /// <summary>
        /// Same value as BuildStatus.Aborted (-100).
        /// </summary>
        public const int BuildAborted = -100;

        /// <summary>
        /// Combined summary and details of the last message read; GetMessage uses it to drop a
        /// message identical to the one just before it.
        /// </summary>
        private string _previousSummary;

        /// <summary>
        /// Picks the 64-bit or 32-bit registry view to match the bitness of the running process,
        /// using MdfHelper.Is64BitProcess.
        /// </summary>
        private static RegistryView MdfRegistryView
        {
            get
            {
                if (MdfHelper.Is64BitProcess)
                {
                    return RegistryView.Registry64;
                }

                return RegistryView.Registry32;
            }
        }

        public static MdfCommonNativeWrapper Instance
        {
            get { return _instance; }
        }

        protected MdfCommonNativeWrapper()
        {
        }

        /// <summary>
        /// Clears the abort flags and _dist before trying any path, so state from an earlier
        /// aborted build does not carry over.
        /// </summary>
        public virtual void Open()
        {
            _abortBuild = false;
            _aborted = false;
            _dist = null;

            bool success = false;
            // When looking for OPD's (offline package definition) to open, we'll go through a list of
            // known BinPath's until we either successfully open an OPD, or exhaust our list.
            var rteBinPaths = GetBinRTEPaths();
            // Holds the last failing code. If no non-empty path was tried it stays 0, and
            // ThrowOnError(0) only drains messages without throwing.
            int errorCode = 0;
            foreach (string binPath in rteBinPaths)
            {
                if (!string.IsNullOrEmpty(binPath))
                {
                    errorCode = MDFCommon_Open(binPath);
                    // If we can load the OPD, no need to keep evaluating other paths
                    if (errorCode >= 0)
                    {
                        success = true;
                        break;
                    }
                }
            }

            // Only the code from the last path tried reaches ThrowOnError; each failure overwrites
            // the one before it.
            if (!success)
            {
                Instance.ThrowOnError(errorCode);
            }
        }

        /// <summary>
        /// Tracking which paths to grab the OPD from.
        /// </summary>
        private static List<string> GetBinRTEPaths()
        {
            List<string> binPaths = new List<string>();
            // Opens HKLM in the bitness-matched view. A missing key or value leaves
            // localMachinePath empty, so the split step receives an empty string.
            RegistryKey localMachineKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, MdfRegistryView);
            string localMachinePath = "";
            if (localMachineKey != null)
            {
                RegistryKey binKey = localMachineKey.OpenSubKey(BinRTEPathRegistryKey);
                if (binKey != null)
                {
                    object local = binKey.GetValue(BinRTEPathRegistryValueName);
                    if (local != null)
                    {
                        localMachinePath = local.ToString();
                    }
                }
            }
            // The registry value is handed to MdfHelper.SplitAndAddToList with ';' as the
            // separator, and Open tries the resulting entries in list order.
            MdfHelper.SplitAndAddToList(binPaths, localMachinePath, ';');

            return binPaths;
        }

        static private string BinRTEPathRegistryValueName = "Path";
        static private string BinRTEPathRegistryKey = @"SOFTWARE\National Instruments\Common\Installer\MDF\Bin";

        /// <summary>
        /// The native side returns the GUID as a string object, which is checked by ThrowOnError
        /// before the Guid(string) constructor parses it.
        /// </summary>
        public virtual Guid GenerateGUID()
        {
            object guidStr = null;
            int errorCode = MDFCommon_GenerateGUID(out guidStr);
            Instance.ThrowOnError(errorCode);
            return new Guid(guidStr.ToString());
        }

        public virtual void SetDebugLogFileName(string logFileFullPath)
        {
			int errorCode = MDFCommon_SetDebugLogFileName(logFileFullPath);
			Instance.ThrowOnError(errorCode);
        }

        /// <summary>
        /// The flag goes to native code as 1 or 0.
        /// </summary>
        public virtual void EnableDebugLog(bool enable)
        {
			int errorCode = MDFCommon_EnableDebugLog(enable ? 1 : 0);
			Instance.ThrowOnError(errorCode);
        }

        /// <summary>
        /// Uses doCallGetMessage false, so closing raises no pending messages; during an abort the
        /// return code is not checked at all.
        /// </summary>
        public virtual void Close()
		{
			int errorCode = MDFCommon_Close();
			// if the build was aborted we don't want to throw an exception, the caller will
			// handle this in a special manner
			if (!_abortBuild)
			{
				Instance.ThrowOnError(errorCode, false);
			}
		}

        /// <summary>
        /// Only sets the flag. The abort itself happens on the next ThrowOnError call, which calls
        /// NativeCallsSequencer.Sequencer.DoAbortBuild while _aborted is false.
        /// </summary>
        internal void AbortBuild()
        {
            _abortBuild = true;
        }

        /// <summary>
        /// Raises pending messages through GetMessage(true) before the native abort call.
        /// </summary>
        public virtual void Abort()
        {
            GetMessage(true);
			int errorCode = MDFCommon_Abort();
			// if the build was aborted we don't want to throw an exception, the caller will
			// handle this in a special manner
			if (!_abortBuild)
			{
				Instance.ThrowOnError(errorCode);
			}
        }

        /// <summary>
        /// The native compare returns 0 for a match. Any other value, including a negative one,
        /// gives false without going through ThrowOnError, so no messages are drained.
        /// </summary>
        public virtual bool CompareChecksums(string checksumValue1, string checksumValue2, int options = 0)
        {
            if (MDFCommon_CompareChecksums(checksumValue1, checksumValue2, options) == 0)
            {
                return true;
            }

            return false;
        }

		/// <summary>
		/// Any exception is caught, including the one ThrowOnError throws for a negative code. A
		/// failure then returns whatever Validator.GetToString makes of the result object, which
		/// starts as null.
		/// </summary>
		public virtual string GetFileChecksum(string filePath)
		{
			object result = null;
			try
			{
				int flags = 0;
				var returnCode = MDFCommon_GetFileChecksum(filePath, out result, flags);
				Instance.ThrowOnError(returnCode);
			}
			catch
			{ //Ignore the exception to preserve legacy behavior
			}
			return Validator.GetToString(result);
		}

        /// <summary>
        /// Passes doCallGetMessage false, so reading a log message never drains the message queue;
        /// a null message becomes an empty string.
        /// </summary>
        public virtual string GetNextLogMessage()
        {
            object message = null;
            int errorCode = MDFCommon_GetNextLogMessage(out message);
			Instance.ThrowOnError(errorCode, false);
			if (message == null)
			{
				return string.Empty;
			}
            return message.ToString();
        }

        /// <summary>
        /// The input is sent by ref as an object, and the native call replaces it with the
        /// incremented version string; a null result becomes an empty string.
        /// </summary>
        public virtual string IncrementProductVersionStr(string versionString)
        {
            object incrementedProductVersionStr = versionString;

            int errorCode = MDFCommon_IncrementProductVersionStr(ref incrementedProductVersionStr);
            Instance.ThrowOnError(errorCode);

			if (incrementedProductVersionStr == null)
			{
				return string.Empty;
			}
            return incrementedProductVersionStr.ToString();
        }

		/// <summary>
		/// Progress comes back only through the out parameters; the error check does not drain
		/// messages.
		/// </summary>
		public virtual void LVGetProgress(out uint currentTicks, out uint totalTicks, out object msgStr, out int callbackType)
		{
			int errorCode = MDFCommon_LVGetProgress(out currentTicks, out totalTicks, out msgStr, out callbackType);
			Instance.ThrowOnError(errorCode, false);
        }

		/// <summary>
		/// ThrowOnError(code, false, true) takes the consumeMessages path: pending messages are
		/// read through GetMessage(false), which updates _previousSummary but raises no events.
		/// </summary>
		public virtual void SetCProgressCallback(BuildProgressStatusChangedCallback progressStatusChanged)
		{
			int errorCode = MDFCommon_SetCProgressCallback(progressStatusChanged);
			Instance.ThrowOnError(errorCode, false, true);
		}

        /// <summary>
        /// Only a native result of exactly 1 counts as true; 0 or any other value gives false.
        /// </summary>
        public virtual bool GetMDFOption(MdfOption optionToGet)
        {
            int result = 0;
            int errorCode = MDFCommon_GetMDFOption((int)optionToGet, out result);
            Instance.ThrowOnError(errorCode);

            if (result != 1/*true*/)
            {
                return false;
            }

            return true;
        }

        public virtual void SetMDFOptions(MdfOption options, bool setOrClear)
        {
			int errorCode = MDFCommon_SetMDFOptions((int)options, setOrClear ? 1 : 0);
            Instance.ThrowOnError(errorCode);
        }

        /// <summary>
        /// Language is cast to ushort for the native call. The optional arguments default to null
        /// versions, Language.Unknown, empty reserved strings and 0.
        /// </summary>
        public virtual void ValidateDeployment(string deploymentRootDir, string upgradeCode, string minVersion = null, string maxVersion = null, Language language = Language.Unknown, string reserved1 = "", string reserved2 = "", int options = 0)
        {
			int errorCode = MDFCommon_ValidateDeployment(deploymentRootDir, upgradeCode, minVersion, maxVersion, (ushort)language, reserved1, reserved2, options);
            Instance.ThrowOnError(errorCode);
        }

        /// <summary>
        /// ThrowOnError throws on a negative code, so false is returned only while a build abort is
        /// pending and ThrowOnError lets the negative code through.
        /// </summary>
        public virtual bool ValidateFileDirPermissions(string fileName, string pathForTarget, PathType pathForTargetType, int attribute = 0)
        {
			int errorCode = MDFCommon_ValidateFileDirPermissions(fileName, pathForTarget, (int)pathForTargetType, attribute);
            Instance.ThrowOnError(errorCode);
			if (errorCode < 0)
			{
				return false;
			}
			return true;
        }

        /// <summary>
        /// Same pattern as ValidateFileDirPermissions: false comes back only when a negative code
        /// gets past ThrowOnError during an abort.
        /// </summary>
        public virtual bool ValidateRegPermissions(string regKeyPath, RegistryHiveName hiveName, int attribute = 0)
        {
			int errorCode = MDFCommon_ValidateRegPermissions(regKeyPath, (int)hiveName, attribute);
            Instance.ThrowOnError(errorCode);
			if (errorCode < 0)
			{
				return false;
			}
			return true;
        }

        /// <summary>
        /// Null summary or details objects become null strings. The check uses doCallGetMessage
        /// false without consumeMessages, so ThrowOnError does not call GetMessage again while
        /// GetMessage is looping on this method.
        /// </summary>
        internal void GetNextMessage(out string summary, out string details, out int errorCode, out int severity)
        {
            object summaryObj = null;
            object detailsObj = null;
			int result = MDFCommon_GetNextMessage(out summaryObj, out detailsObj, out errorCode, out severity);
			summary = (summaryObj != null) ? summaryObj.ToString() : null;
			details = (detailsObj != null) ? detailsObj.ToString() : null;
			Instance.ThrowOnError(result, false);
        }

        /// <summary>
        /// Same conversion and check as GetNextMessage, but reads the last message.
        /// </summary>
        internal void GetLastMessage(out string summary, out string details, out int errorCode, out int severity)
        {
            object summaryObj = null;
            object detailsObj = null;
			int result = MDFCommon_GetLastMessage(out summaryObj, out detailsObj, out errorCode, out severity);
			summary = (summaryObj != null) ? summaryObj.ToString() : null;
			details = (detailsObj != null) ? detailsObj.ToString() : null;
			Instance.ThrowOnError(result, false);
        }

        /// <summary>
        /// With no abort pending, it first drains messages (raising them if doCallGetMessage is
        /// set, only reading them if consumeMessages is set), then throws for a negative code. Zero
        /// and positive codes never throw, so counts can be passed straight in. With an abort
        /// pending, nothing is drained or thrown.
        /// </summary>
        public void ThrowOnError(int returnCode, bool doCallGetMessage = true, bool consumeMessages = false)
        {
            if (!_abortBuild)
            {
                if (doCallGetMessage)
                {
                    GetMessage(true);
                }
                else if (consumeMessages)
                {
                    GetMessage(false);
                }

                if (returnCode < 0)
                {
                    ThrowException(returnCode);
                }
            }
            else
            {
                if (!_aborted)
                {
                    // Passes the abort to the sequencer; later calls skip this step once _aborted
                    // is true.
                    NativeCallsSequencer.Sequencer.DoAbortBuild();
                }
            }
        }

        /// <summary>
        /// Always throws, and the message carries only the code: for example -5 gives "ReturnCode =
        /// -5".
        /// </summary>
        internal void ThrowException(int returnCode)
        {
            int win32Error = Marshal.GetLastWin32Error();
            throw new Exception("ReturnCode = " + returnCode);
        }

        /// <summary>
        /// Reads messages one at a time until one comes back with both summary and details blank.
        /// Nothing is read while _dist is null or its RaiseNewMessageCallback is false, even when
        /// consumeMessages asked for a drain.
        /// </summary>
        internal void GetMessage(bool doCallGetMessage)
        {
            string localSummary;

            string localDetails = "";
            int localErrorCode;
            int localSeverity;
            MessageSeverity messageSeverity = MessageSeverity.None;
            if (_dist != null && _dist.RaiseNewMessageCallback)
            {
                do
                {
                    GetNextMessage(out localSummary, out localDetails, out localErrorCode, out localSeverity);
                    if (string.IsNullOrWhiteSpace(localSummary))
                    {
                        localSummary = "";
                    }
                    if (string.IsNullOrWhiteSpace(localDetails))
                    {
                        localDetails = "";
                    }

                    // Summary and details are joined unless they are equal: "Error" with "Error"
                    // gives "Error", while "A" with "B" gives "AB".
                    string tempTotal = localSummary;
                    if (!(localSummary.Equals(localDetails)))
                    {
                        tempTotal += localDetails;
                    }
                    // The empty read that ends each drain sets _previousSummary to "", so only a
                    // message equal to the one just before it in the same drain is dropped.
                    if (!(tempTotal.Equals(_previousSummary)))
                    {
                        _previousSummary = tempTotal;
                        // Only severities defined in MessageSeverity are cast; otherwise
                        // messageSeverity keeps its current value, which is None at the start of
                        // the call.
                        if (Enum.IsDefined(typeof(MessageSeverity), localSeverity))
                        {
                            messageSeverity = (MessageSeverity)localSeverity;
                        }

                        if (doCallGetMessage)
                        {
                            this.RaiseNewMessageGenerated(new NewMessageEventArgs(localSummary, localDetails, localErrorCode, messageSeverity));
                        }
                    }
                }
                while (!string.IsNullOrEmpty(localSummary) || !string.IsNullOrEmpty(localDetails));
            }
        }

        /// <summary>
        /// Skips a message whose summary and details are both blank, which filters out the empty
        /// read that ends each GetMessage loop. The handler is looked up in _dist.Events and called
        /// with _dist as the sender.
        /// </summary>
        private void RaiseNewMessageGenerated(NewMessageEventArgs args)
        {
            if (_dist != null && _dist.RaiseNewMessageCallback)
            {
                if (!string.IsNullOrWhiteSpace(args.Summary) || !string.IsNullOrWhiteSpace(args.Details))
                {
                    NewMessageEventHandler handler = _dist.Events[_dist.EventNewMessageGenerated] as NewMessageEventHandler;
                    if (handler != null)
                    {
                        handler(_dist, args);
                    }
                }
            }
        }

        /// <summary>
        /// Created when the type is initialized; with the protected constructor and virtual
        /// members, a subclass can take the place of the native calls.
        /// </summary>
        private static readonly MdfCommonNativeWrapper _instance = new MdfCommonNativeWrapper();
    }
}
