/*
 * Declares static P/Invoke entry points into the native nimdf.dll. Before any of them is first
 * called, it tries to load that library from a ranked list of candidate paths. The static
 * constructor walks the list built by GetLibraryPaths, calls Internal.Win32.LoadLibrary on each
 * entry and stops at the first non-zero handle, which it keeps in _library. GetLibraryPaths lists
 * the assembly's own directory first, then the bare file name, then every directory named in a
 * registry value read through the view matching this process's bitness. Each import hands its
 * native result back unchanged, and nothing here interprets it.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.IO;
using NationalInstruments.Mdf.Internal;

namespace NationalInstruments.Mdf
{
    /// <summary>
    /// These are the internal MDF functions that call into our native dll.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
    public static class MdfFunctions
    {

        #region Interop methods
        //=========================================================================
        // Interop calls into nimdf.dll
        //=========================================================================
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFCommon_Open([MarshalAs(UnmanagedType.LPStr), In]  string mdfDirectory);
        /// <summary>
        /// Like every import in this class, this one is bound by its own method name in the module
        /// named by NativeMdfDllName, using the stdcall convention. An out object tagged
        /// UnmanagedType.Struct is marshalled as a VARIANT. The managed value handed back is
        /// whatever type that VARIANT converts to, so the caller must convert it. No SetLastError
        /// is set here, so Marshal.GetLastWin32Error says nothing about this call.
        /// </summary>
        [DllImport(NativeMdfDllName, CallingConvention = CallingConvention.StdCall), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFCommon_GenerateGUID([MarshalAs(UnmanagedType.Struct), Out] out object guid);
        /// <summary>
        /// A string marked LPStr is converted to a null-terminated ANSI copy for the duration of
        /// the call. With ThrowOnUnmappableChar set, a character the active ANSI code page cannot
        /// represent makes the marshaller throw instead of passing a substitute. SetLastError lets
        /// the caller read the native last-error code through Marshal.GetLastWin32Error straight
        /// after the call.
        /// </summary>
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFCommon_SetDebugLogFileName([MarshalAs(UnmanagedType.LPStr), In] string logFileFullPath);
        /// <summary>
        /// enable is a 32-bit int rather than a bool, so the exact number the caller passes is what
        /// the native side receives.
        /// </summary>
        [DllImport(NativeMdfDllName, CallingConvention = CallingConvention.StdCall), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFCommon_EnableDebugLog(int enable);
        /// <summary>
        /// Takes no arguments and touches no managed state, so _library keeps its handle after this
        /// call returns.
        /// </summary>
        [DllImport(NativeMdfDllName, CallingConvention = CallingConvention.StdCall), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFCommon_Close();
        /// <summary>
        /// Like the other parameterless imports, this one only forwards the call, and any state it
        /// changes lives on the native side.
        /// </summary>
        [DllImport(NativeMdfDllName, CallingConvention = CallingConvention.StdCall), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFCommon_Abort();
        /// <summary>
        /// currentTicks and totalTicks are 32-bit unsigned values. A caller turning them into a
        /// percentage has to guard against a totalTicks of zero and widen before multiplying,
        /// because 50000000 * 100 already exceeds uint.MaxValue. The message arrives as a VARIANT
        /// object and callbackType as a plain int.
        /// </summary>
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFCommon_LVGetProgress(out uint currentTicks, out uint totalTicks, [MarshalAs(UnmanagedType.Struct), Out] out object msgStr, out int callbackType);
        /// <summary>
        /// The delegate is marshalled as an unmanaged function pointer. The marshaller does not
        /// keep the delegate alive after the call returns, so the caller must hold a reference to
        /// it for as long as the native side may invoke it; otherwise the garbage collector can
        /// reclaim it. ExactSpelling stops the runtime from also probing for an A-suffixed export
        /// name. BestFitMapping=false turns off best-fit character substitution for this one
        /// declaration.
        /// </summary>
        [DllImport(NativeMdfDllName, ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, BestFitMapping = false, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFCommon_SetCProgressCallback([MarshalAs(UnmanagedType.FunctionPtr), In] BuildProgressStatusChangedCallback progressStatusChangedCallBack);
        /// <summary>
        /// Each call fills logString from a VARIANT. The class keeps no queue of its own, so any
        /// ordering between successive calls comes from the native library.
        /// </summary>
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFCommon_GetNextLogMessage([MarshalAs(UnmanagedType.Struct), Out] out object logString);
        /// <summary>
        /// The summary and the details arrive as two separate VARIANT objects, next to errorCode
        /// and severity as 32-bit ints.
        /// </summary>
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFCommon_GetNextMessage([MarshalAs(UnmanagedType.Struct), Out] out object msgSummary, [MarshalAs(UnmanagedType.Struct), Out] out object msgDetails, out int errorCode, out int severity);
        /// <summary>
        /// Has exactly the same parameter list as MDFCommon_GetNextMessage; only the export name
        /// differs. Swapping one for the other therefore compiles silently and changes which native
        /// function runs.
        /// </summary>
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFCommon_GetLastMessage([MarshalAs(UnmanagedType.Struct), Out] out object msgSummary, [MarshalAs(UnmanagedType.Struct), Out] out object msgDetails, out int errorCode, out int severity);
        /// <summary>
        /// guid is passed by ref with both In and Out. The caller's object is marshalled into a
        /// VARIANT on entry and replaced by whatever VARIANT the native side leaves on return, so
        /// after the call the variable may hold a different object, or one of a different type.
        /// </summary>
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFCommon_IncrementProductVersionStr([MarshalAs(UnmanagedType.Struct), In, Out] ref object guid);
        /// <summary>
        /// The checksum comes back as an object. It has to be turned into a string before it can be
        /// passed to MDFCommon_CompareChecksums, whose two checksum parameters are LPStr strings.
        /// </summary>
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFCommon_GetFileChecksum([MarshalAs(UnmanagedType.LPStr), In] string filePath, [MarshalAs(UnmanagedType.Struct), Out] out object checksumValue, int options);
        /// <summary>
        /// The outcome is carried only by the int return value; this import has no out parameter.
        /// </summary>
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFCommon_CompareChecksums([MarshalAs(UnmanagedType.LPStr), In] string checksumValue1, [MarshalAs(UnmanagedType.LPStr), In] string checksumValue2, int options);
        /// <summary>
        /// Eight arguments are passed by position, and six of them are strings of the same type, so
        /// transposing minVersion and maxVersion at a call site compiles without complaint.
        /// language is a 16-bit ushort here, while MDFConfig_SetPatchRequiredProduct takes its
        /// language as a 32-bit uint.
        /// </summary>
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFCommon_ValidateDeployment([MarshalAs(UnmanagedType.LPStr), In] string deploymentRootDir, [MarshalAs(UnmanagedType.LPStr), In] string upgradeCode, [MarshalAs(UnmanagedType.LPStr), In] string minVersion, [MarshalAs(UnmanagedType.LPStr), In] string maxVersion, ushort language, [MarshalAs(UnmanagedType.LPStr), In] string reserved1, [MarshalAs(UnmanagedType.LPStr), In] string reserved2, int options);
        /// <summary>
        /// pathForTargetType and attribute are raw ints, and no managed enumeration constrains
        /// them, so callers supply the numbers the native side expects.
        /// </summary>
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFCommon_ValidateFileDirPermissions([MarshalAs(UnmanagedType.LPStr), In] string fileName, [MarshalAs(UnmanagedType.LPStr), In] string pathForTarget, int pathForTargetType, int attribute);
        /// <summary>
        /// Because optionValue is an out parameter, the C# compiler counts it as assigned after the
        /// call whatever the native code did. It therefore gives no warning if a caller reads the
        /// value without first checking the returned status.
        /// </summary>
        [DllImport(NativeMdfDllName, CallingConvention = CallingConvention.StdCall), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFCommon_GetMDFOption(int optionToGet, out int optionValue);
        /// <summary>
        /// Both arguments are ints forwarded exactly as given. This setter takes an options value
        /// plus a setOrClear selector, while MDFCommon_GetMDFOption reads one option through
        /// optionToGet.
        /// </summary>
        [DllImport(NativeMdfDllName, CallingConvention = CallingConvention.StdCall), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFCommon_SetMDFOptions(int options, int setOrClear);
        /// <summary>
        /// hiveName is an int, not a Microsoft.Win32.RegistryHive, even though this class uses
        /// RegistryHive for its own lookup. No conversion happens here, so the caller passes the
        /// native side's own number.
        /// </summary>
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFCommon_ValidateRegPermissions([MarshalAs(UnmanagedType.LPStr), In] string regKeyPath, int hiveName, int attribute);


        /// <summary>
        /// componentKey comes back as a VARIANT object. It has to be converted to a string before
        /// it can go to imports such as MDFBuildDevPart_AddRegKey, MDFBuildDevPart_AddShortcut or
        /// MDFBuildDevPart_RegisterActiveXServer, whose componentKey parameter is an LPStr.
        /// </summary>
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFBuildDevPart_AddFile([MarshalAs(UnmanagedType.LPStr), In] string fileName, [MarshalAs(UnmanagedType.LPStr), In] string pathToSource, [MarshalAs(UnmanagedType.LPStr), In] string pathForTarget, int pathForTargetType, [MarshalAs(UnmanagedType.LPStr), In] string featureName, [MarshalAs(UnmanagedType.LPStr), In] string fileVersion, [MarshalAs(UnmanagedType.LPStr), In] string condition, int fileAttribute, [MarshalAs(UnmanagedType.Struct), Out] out object componentKey);
        /// <summary>
        /// Returns no handle, so anything this call opens is tracked only inside the native library
        /// and never in a field of this class.
        /// </summary>
        [DllImport(NativeMdfDllName, CallingConvention = CallingConvention.StdCall), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFBuildDevPart_Open();
        /// <summary>
        /// bitnessMode is independent of Is64BitProcess. The managed side never derives it from the
        /// process bitness, so a 32-bit host can pass any mode the caller chooses.
        /// </summary>
        [DllImport(NativeMdfDllName, CallingConvention = CallingConvention.StdCall), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFBuildDevPart_SetBitnessMode(int bitnessMode);
        /// <summary>
        /// Both file names are marshalled as ANSI strings exactly as given; nothing here combines
        /// them with a directory or checks their extensions.
        /// </summary>
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFBuildDevPart_SetFileNames([MarshalAs(UnmanagedType.LPStr), In] string msiFileName, [MarshalAs(UnmanagedType.LPStr), In] string cabFileName);
        /// <summary>
        /// installDirPathType travels as a raw int alongside the directory string, and neither
        /// value is validated on the managed side.
        /// </summary>
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFBuildDevPart_SetDefaultInstallDir([MarshalAs(UnmanagedType.LPStr), In] string defaultInstallDir, int installDirPathType);
        /// <summary>
        /// upgradeCode and productVersion are plain strings, not Guid or Version objects. Values
        /// obtained from MDFCommon_GenerateGUID or MDFCommon_IncrementProductVersionStr come back
        /// as objects and must be converted to strings before they are passed here.
        /// </summary>
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFBuildDevPart_SetUpgradeInfo([MarshalAs(UnmanagedType.LPStr), In] string upgradeCode, [MarshalAs(UnmanagedType.LPStr), In] string productVersion);
        /// <summary>
        /// Six strings of one type come before enumUsersType, so the compiler cannot catch two of
        /// them swapped at a call site.
        /// </summary>
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFBuildDevPart_SetOtherProperties([MarshalAs(UnmanagedType.LPStr), In] string manufacturer, [MarshalAs(UnmanagedType.LPStr), In] string projectName, [MarshalAs(UnmanagedType.LPStr), In] string arpHelpLink, [MarshalAs(UnmanagedType.LPStr), In] string arpContact, [MarshalAs(UnmanagedType.LPStr), In] string arpURLInfoAbout, [MarshalAs(UnmanagedType.LPStr), In] string arpURLProductUpdateInfo, int enumUsersType);
        /// <summary>
        /// Each of the six summary strings is converted to ANSI. A title or author containing a
        /// character outside the active code page therefore throws at the call and never reaches
        /// the native side.
        /// </summary>
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFBuildDevPart_SetSummaryProperties([MarshalAs(UnmanagedType.LPStr), In] string summTitle, [MarshalAs(UnmanagedType.LPStr), In] string summSubject, [MarshalAs(UnmanagedType.LPStr), In] string summKeyWords, [MarshalAs(UnmanagedType.LPStr), In] string summComments, [MarshalAs(UnmanagedType.LPStr), In] string summAuthor, [MarshalAs(UnmanagedType.LPStr), In] string summAppName, int summSecurity);
        /// <summary>
        /// Has the same (int, int) signature as MDFBuildDist_SetDialogEnabled but binds a different
        /// export. The two compile identically and are still not interchangeable.
        /// </summary>
        [DllImport(NativeMdfDllName, CallingConvention = CallingConvention.StdCall), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFBuildDevPart_SetDialogEnabled(int dialogName, int enabled);
        /// <summary>
        /// Name and value are forwarded as two ANSI strings, with no escaping or validation on the
        /// managed side.
        /// </summary>
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFBuildDevPart_SetProperty([MarshalAs(UnmanagedType.LPStr), In] string propertyName, [MarshalAs(UnmanagedType.LPStr), In] string propertyValue);
        /// <summary>
        /// The version bounds are strings, so nothing on the managed side checks that versionMin
        /// and versionMax are ordered.
        /// </summary>
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFBuildDevPart_AddOSLaunchCondition([MarshalAs(UnmanagedType.LPStr), In] string osFamily, [MarshalAs(UnmanagedType.LPStr), In] string versionMin, [MarshalAs(UnmanagedType.LPStr), In] string versionMax, [MarshalAs(UnmanagedType.LPStr), In] string errorMessage);
        [DllImport(NativeMdfDllName, CallingConvention = CallingConvention.StdCall), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFBuildDevPart_Close();
        /// <summary>
        /// Takes componentKey as a string, the same kind of key that MDFBuildDevPart_AddFile hands
        /// back as an object.
        /// </summary>
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFBuildDevPart_SetMAXConfigFiles([MarshalAs(UnmanagedType.LPStr), In] string componentKey);
        /// <summary>
        /// Each call carries one type selector plus both an int and a string value. Nothing on the
        /// managed side decides which of the two values applies.
        /// </summary>
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFBuildDevPart_SetMAXImportOptions(int maxOptionType, int maxOptionValue, [MarshalAs(UnmanagedType.LPStr), In] string maxOptionString);
        /// <summary>
        /// doReboot is an int flag marshalled as a 4-byte value exactly as given.
        /// </summary>
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFBuildDevPart_ScheduleReboot(int doReboot);
        /// <summary>
        /// Parameterless, so the int result is the only thing this call reports back.
        /// </summary>
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFBuildDevPart_CommitChanges();
        /// <summary>
        /// Takes one name per call, so adding several entries takes several calls.
        /// </summary>
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFBuildDevPart_AddEntryToNiPathsRequested([MarshalAs(UnmanagedType.LPStr), In] string niPathName);
        /// <summary>
        /// The parameter order is that of MDFBuildDevPart_AddFile with componentGUID prepended and
        /// componentAttribute appended. componentGUID is an input string, while componentKey is
        /// again an output object.
        /// </summary>
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFBuildDevPart_AddFileToComponent([MarshalAs(UnmanagedType.LPStr), In] string componentGUID, [MarshalAs(UnmanagedType.LPStr), In] string fileName, [MarshalAs(UnmanagedType.LPStr), In] string pathToSource, [MarshalAs(UnmanagedType.LPStr), In] string pathForTarget, int pathForTargetType, [MarshalAs(UnmanagedType.LPStr), In] string featureName, [MarshalAs(UnmanagedType.LPStr), In] string fileVersion, [MarshalAs(UnmanagedType.LPStr), In] string condition, int fileAttribute, [MarshalAs(UnmanagedType.Struct), Out] out object componentKey, int componentAttribute);
        /// <summary>
        /// regKeyValue is always passed as a string, whatever keyType says, and hiveName and
        /// keyType are raw ints; no conversion to other value types happens here.
        /// </summary>
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFBuildDevPart_AddRegKey([MarshalAs(UnmanagedType.LPStr), In] string componentKey, int hiveName, [MarshalAs(UnmanagedType.LPStr), In] string regKeyPath, [MarshalAs(UnmanagedType.LPStr), In] string regKeyName, int keyType, [MarshalAs(UnmanagedType.LPStr), In] string regKeyValue);
        /// <summary>
        /// Seven ANSI strings surround the single int runStyle, and workingDirectory comes last,
        /// after runStyle rather than with the other strings.
        /// </summary>
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFBuildDevPart_AddShortcut([MarshalAs(UnmanagedType.LPStr), In] string componentKey, [MarshalAs(UnmanagedType.LPStr), In] string commandLineArguments, [MarshalAs(UnmanagedType.LPStr), In] string topLevelSystemDir, [MarshalAs(UnmanagedType.LPStr), In] string programGroup, [MarshalAs(UnmanagedType.LPStr), In] string shortcutName, [MarshalAs(UnmanagedType.LPStr), In] string shortcutDescription, int runStyle, [MarshalAs(UnmanagedType.LPStr), In] string workingDirectory);
        /// <summary>
        /// Returns its value as the int result and has no out parameters.
        /// </summary>
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFBuildDevPart_GetMSIError();
        /// <summary>
        /// Returns a uint rather than the int most imports here use. The value is 32 bits wide in
        /// both 32-bit and 64-bit processes, unlike an IntPtr.
        /// </summary>
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern uint MDFBuildDevPart_GetMsiHandle();
        /// <summary>
        /// Identifies its target only by a componentKey string.
        /// </summary>
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFBuildDevPart_RegisterActiveXServer([MarshalAs(UnmanagedType.LPStr), In] string componentKey);
        /// <summary>
        /// The assembly identity is passed as separate strings for version, name, public key token,
        /// culture and processor architecture, not as an AssemblyName object. A caller holding a
        /// full display name has to split it first.
        /// </summary>
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFBuildDevPart_RegisterDotNetAssemblyToGAC([MarshalAs(UnmanagedType.LPStr), In] string componentKey, [MarshalAs(UnmanagedType.LPStr), In] string assemblyVersion, [MarshalAs(UnmanagedType.LPStr), In] string assemblyName, [MarshalAs(UnmanagedType.LPStr), In] string assemblyPublicKeyToken, [MarshalAs(UnmanagedType.LPStr), In] string assemblyCulture, [MarshalAs(UnmanagedType.LPStr), In] string assemblyProcessorArchitecture, int options);
        /// <summary>
        /// Differs from MDFBuildDevPart_RunInstalledProgram only in its first argument: a file path
        /// here, a componentKey there. The condition and the two int selectors line up position for
        /// position.
        /// </summary>
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFBuildDevPart_RunExistingProgram([MarshalAs(UnmanagedType.LPStr), In] string pathToFile, [MarshalAs(UnmanagedType.LPStr), In] string commandLineArguments, [MarshalAs(UnmanagedType.LPStr), In] string condition, int enumExecType, int enumRunTime);
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFBuildDevPart_RunInstalledProgram([MarshalAs(UnmanagedType.LPStr), In] string componentKey, [MarshalAs(UnmanagedType.LPStr), In] string commandLineArguments, [MarshalAs(UnmanagedType.LPStr), In] string condition, int enumExecType, int enumRunTime);
        /// <summary>
        /// securityDescriptor is a string, not a binary descriptor or a .NET security object. The
        /// first three parameters match MDFCommon_ValidateFileDirPermissions.
        /// </summary>
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFBuildDevPart_SetFileDirPermissions([MarshalAs(UnmanagedType.LPStr), In] string fileName, [MarshalAs(UnmanagedType.LPStr), In] string pathForTarget, int pathForTargetType, [MarshalAs(UnmanagedType.LPStr), In] string securityDescriptor, [MarshalAs(UnmanagedType.LPStr), In] string condition, int attribute);
        /// <summary>
        /// Takes the regKeyPath, hiveName and attribute arguments of
        /// MDFCommon_ValidateRegPermissions, with a descriptor string and a condition inserted
        /// before attribute.
        /// </summary>
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFBuildDevPart_SetRegPermissions([MarshalAs(UnmanagedType.LPStr), In] string regKeyPath, int hiveName, [MarshalAs(UnmanagedType.LPStr), In] string securityDescriptor, [MarshalAs(UnmanagedType.LPStr), In] string condition, int attribute);
        /// <summary>
        /// Three directory strings plus updateMSMDirSetCA, an int flag forwarded as is.
        /// </summary>
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFBuildDevPart_UpdateDirectoryTable([MarshalAs(UnmanagedType.LPStr), In] string directory, [MarshalAs(UnmanagedType.LPStr), In] string directoryParent, [MarshalAs(UnmanagedType.LPStr), In] string defaultDir, int updateMSMDirSetCA);
        /// <summary>
        /// This import and the three below share the single int doRelocate signature. Picking the
        /// wrong one compiles cleanly, and only the export name tells them apart.
        /// </summary>
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFBuildDevPartCVI_CVIRTEInstallRelocate(int doRelocate);
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFBuildDevPartCVI_INSTRSUPInstallRelocate(int doRelocate);
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFBuildDevPartCVI_CVILVRTInstallRelocate(int doRelocate);
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFBuildDevPartCVI_MESAInstallRelocate(int doRelocate);


        /// <summary>
        /// languageId is a 16-bit ushort, matching MDFConfig_SetDistributionLanguage and the
        /// language parameter of MDFCommon_ValidateDeployment.
        /// </summary>
        [DllImport(NativeMdfDllName, CallingConvention = CallingConvention.StdCall), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFConfig_SetDeveloperLanguage(ushort languageId);
        [DllImport(NativeMdfDllName, CallingConvention = CallingConvention.StdCall), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFConfig_SetDistributionLanguage(ushort languageId);
        /// <summary>
        /// The directory is passed verbatim. Unlike the candidate paths built by SplitAndAddToList,
        /// no trailing separator or file name is added.
        /// </summary>
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFConfig_SetBuildDir([MarshalAs(UnmanagedType.LPStr), In] string buildDir);
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFConfig_SetExeFileName([MarshalAs(UnmanagedType.LPStr), In] string exeFileName);
        /// <summary>
        /// buildType is an int, and no managed enumeration constrains it.
        /// </summary>
        [DllImport(NativeMdfDllName, CallingConvention = CallingConvention.StdCall), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFConfig_SetBuildMode(int buildType);
        /// <summary>
        /// The path arrives as a VARIANT object, while the neighbouring setters take plain strings,
        /// so reading it needs a conversion to string.
        /// </summary>
        [DllImport(NativeMdfDllName, CallingConvention = CallingConvention.StdCall), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFConfig_GetInstallerExePath([MarshalAs(UnmanagedType.Struct), Out] out object path);
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFConfig_SetPatchTarget([MarshalAs(UnmanagedType.LPStr), In] string originalDeploymentRootDir, int options);
        /// <summary>
        /// language here is a 32-bit uint, wider than the ushort language ids used elsewhere in
        /// this class, so a ushort id widens into it without loss.
        /// </summary>
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFConfig_SetPatchRequiredProduct([MarshalAs(UnmanagedType.LPStr), In] string productName, [MarshalAs(UnmanagedType.LPStr), In] string upgradeCode, [MarshalAs(UnmanagedType.LPStr), In] string minVersion, [MarshalAs(UnmanagedType.LPStr), In] string maxVersion, uint language, [MarshalAs(UnmanagedType.LPStr), In] string message, int options);
        /// <summary>
        /// The int index is forwarded unchecked. MDFConfig_SetDirectoryDlgString below takes the
        /// same kind of index with a label string in place of the property name.
        /// </summary>
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFConfig_SetDirectoryDlgInfo(int index, [MarshalAs(UnmanagedType.LPStr), In] string directoryProperty);
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFConfig_SetDirectoryDlgString(int index, [MarshalAs(UnmanagedType.LPStr), In] string directoryLabel);
        /// <summary>
        /// The license path is passed as an ANSI string and is not checked for existence here.
        /// </summary>
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFConfig_SetCustomLicense([MarshalAs(UnmanagedType.LPStr), In] string licensePath);
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFConfig_AddLaunchCondition([MarshalAs(UnmanagedType.LPStr), In] string condition, [MarshalAs(UnmanagedType.LPStr), In] string description);
        /// <summary>
        /// Two int selectors come first, then the input and output strings, all forwarded
        /// unchanged.
        /// </summary>
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFConfig_AddDotNetIniInfo(int version, int target, [MarshalAs(UnmanagedType.LPStr), In] string input, [MarshalAs(UnmanagedType.LPStr), In] string output);
        /// <summary>
        /// doSuppress is an int flag. It is a separate export from MDFBuildDevPart_ScheduleReboot,
        /// and neither call sets the other on the managed side.
        /// </summary>
        [DllImport(NativeMdfDllName, CallingConvention = CallingConvention.StdCall), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFConfig_SuppressReboot(int doSuppress);
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFConfig_SetReadme([MarshalAs(UnmanagedType.LPStr), In] string readmePath);
        [DllImport(NativeMdfDllName, CallingConvention = CallingConvention.StdCall), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFConfig_SetProductActivation(int activationMode);
        /// <summary>
        /// Both image paths are passed in one call as ANSI strings.
        /// </summary>
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFConfig_SetCustomGraphics([MarshalAs(UnmanagedType.LPStr), In] string topBar, [MarshalAs(UnmanagedType.LPStr), In] string fullScreen);


        [DllImport(NativeMdfDllName, CallingConvention = CallingConvention.StdCall), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFProdInfoList_Open();
        [DllImport(NativeMdfDllName, CallingConvention = CallingConvention.StdCall), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFProdInfoList_Close();
        /// <summary>
        /// The count comes back as the int return value rather than through an out parameter.
        /// MDFProdInfoList_GetItemId takes a uint index, so a loop over the list converts between
        /// the two types.
        /// </summary>
        [DllImport(NativeMdfDllName, CallingConvention = CallingConvention.StdCall), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFProdInfoList_GetCount();
        /// <summary>
        /// productId comes back as an object, while the MDFProdInfo_ imports below take productId
        /// as an LPStr string, so it must be converted first.
        /// </summary>
        [DllImport(NativeMdfDllName, CallingConvention = CallingConvention.StdCall), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFProdInfoList_GetItemId(uint index, [MarshalAs(UnmanagedType.Struct), Out] out object productId);

        /// <summary>
        /// Returns five outputs for one product: four VARIANT objects and locationType as an int.
        /// </summary>
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFProdInfo_GetInfo([MarshalAs(UnmanagedType.LPStr), In] string productId, [MarshalAs(UnmanagedType.Struct), Out] out object name, [MarshalAs(UnmanagedType.Struct), Out] out object description, [MarshalAs(UnmanagedType.Struct), Out] out object locationPath, [MarshalAs(UnmanagedType.Struct), Out] out object locationTitle, out int locationType);
        /// <summary>
        /// Returns a single VARIANT object selected by infoType, and nothing on the managed side
        /// checks infoType's range.
        /// </summary>
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFProdInfo_GetOtherInfo([MarshalAs(UnmanagedType.LPStr), In] string productId, int infoType, [MarshalAs(UnmanagedType.Struct), Out] out object returnValue);
        /// <summary>
        /// The flavor count is the int return value itself.
        /// </summary>
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFProdInfo_GetFlavorCount([MarshalAs(UnmanagedType.LPStr), In] string productId);
        /// <summary>
        /// visibleForDeployment and requiresActivation come back as ints, not bools, and mediaCost
        /// as a 32-bit uint. The flavorId object has to become a string before it can be passed to
        /// MDFProdInfo_GetOtherFlavorInfo or the soft-dependency imports.
        /// </summary>
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFProdInfo_GetFlavorInfo([MarshalAs(UnmanagedType.LPStr), In] string productId, uint index, [MarshalAs(UnmanagedType.Struct), Out] out object flavorId, out int visibleForDeployment, [MarshalAs(UnmanagedType.Struct), Out] out object displayName, [MarshalAs(UnmanagedType.Struct), Out] out object description, out int requiresActivation, out uint mediaCost);
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFProdInfo_GetOtherFlavorInfo([MarshalAs(UnmanagedType.LPStr), In] string productId, [MarshalAs(UnmanagedType.LPStr), In] string flavorId, int infoType, [MarshalAs(UnmanagedType.Struct), Out] out object returnValue);
        /// <summary>
        /// Unlike the other count imports, this one delivers its count through out int count
        /// instead of the return value.
        /// </summary>
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFProdInfo_GetProductSoftDependencyCount([MarshalAs(UnmanagedType.LPStr), In] string productId, [MarshalAs(UnmanagedType.LPStr), In] string flavorId, out int count);
        /// <summary>
        /// index is an int here, not the uint the other indexed imports use, so the count from
        /// MDFProdInfo_GetProductSoftDependencyCount can serve as a loop bound without conversion.
        /// dependencyKey comes back as an object, while MDFDistBuildList_CutSoftDependency and
        /// MDFProdPreview_CutSoftDependency take such a key as a string.
        /// </summary>
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFProdInfo_GetProductSoftDependencyInfo([MarshalAs(UnmanagedType.LPStr), In] string productId, [MarshalAs(UnmanagedType.LPStr), In] string flavorId, int index, [MarshalAs(UnmanagedType.Struct), Out] out object dependencyProductId, [MarshalAs(UnmanagedType.Struct), Out] out object description, [MarshalAs(UnmanagedType.Struct), Out] out object dependencyName, [MarshalAs(UnmanagedType.Struct), Out] out object dependencyKey);
        /// <summary>
        /// Adds an infoType selector to the productId, flavorId and int index used by
        /// MDFProdInfo_GetProductSoftDependencyInfo, and returns one object.
        /// </summary>
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFProdInfo_GetProductSoftDependencyOtherInfo([MarshalAs(UnmanagedType.LPStr), In] string productId, [MarshalAs(UnmanagedType.LPStr), In] string flavorId, int index, int infoType, [MarshalAs(UnmanagedType.Struct), Out] out object returnValue);
        /// <summary>
        /// Both the product id and the path are ANSI strings, so a path with characters outside the
        /// code page throws before the call.
        /// </summary>
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFProdInfo_SetDistributionPath([MarshalAs(UnmanagedType.LPStr), In] string productId, [MarshalAs(UnmanagedType.LPStr), In] string distributionPath);


        [DllImport(NativeMdfDllName, CallingConvention = CallingConvention.StdCall), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFDistBuildList_Open();
        [DllImport(NativeMdfDllName, CallingConvention = CallingConvention.StdCall), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFDistBuildList_Close();
        /// <summary>
        /// Takes a productId and a productFlavor string, the same two-string shape as
        /// MDFProdPreview_AddProduct.
        /// </summary>
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFDistBuildList_AddProduct([MarshalAs(UnmanagedType.LPStr), In] string productId, [MarshalAs(UnmanagedType.LPStr), In] string productFlavor);
        /// <summary>
        /// The property is scoped by productId, unlike MDFBuildDevPart_SetProperty, which takes
        /// only a name and a value.
        /// </summary>
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFDistBuildList_SetProperty([MarshalAs(UnmanagedType.LPStr), In] string productId, [MarshalAs(UnmanagedType.LPStr), In] string propertyName, [MarshalAs(UnmanagedType.LPStr), In] string propertyValue);
        /// <summary>
        /// featureState is a raw int forwarded unchanged.
        /// </summary>
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFDistBuildList_SetFeatureState([MarshalAs(UnmanagedType.LPStr), In] string productId, [MarshalAs(UnmanagedType.LPStr), In] string featureName, int featureState);
        /// <summary>
        /// success comes back through an out int separate from the returned int, so a caller has
        /// two values to check. The signature is identical to MDFProdPreview_CutSoftDependency.
        /// </summary>
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFDistBuildList_CutSoftDependency([MarshalAs(UnmanagedType.LPStr), In] string productId, [MarshalAs(UnmanagedType.LPStr), In] string dependencyKey, out int success);
        /// <summary>
        /// Takes no arguments, so whatever inputs it uses come from state the native library
        /// already holds.
        /// </summary>
        [DllImport(NativeMdfDllName, CallingConvention = CallingConvention.StdCall), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFBuildDist_Build();


        /// <summary>
        /// The volume count is the int return value, while MDFBuildDist_GetVolumeInfo takes a uint
        /// index.
        /// </summary>
        [DllImport(NativeMdfDllName, CallingConvention = CallingConvention.StdCall), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFBuildDist_GetVolumeCount();
        /// <summary>
        /// volumeLabel comes back as an object and finalMediaCost as a 32-bit uint.
        /// </summary>
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFBuildDist_GetVolumeInfo(uint index, [MarshalAs(UnmanagedType.Struct), Out] out object volumeLabel, out uint finalMediaCost);
        /// <summary>
        /// Both the distribution id and the version are plain strings; no Guid or Version parsing
        /// happens here.
        /// </summary>
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFBuildDist_Open([MarshalAs(UnmanagedType.LPStr), In] string distributionId, [MarshalAs(UnmanagedType.LPStr), In] string version);
        [DllImport(NativeMdfDllName, CallingConvention = CallingConvention.StdCall), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFBuildDist_Close();
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFBuildDist_SetVolumeInfo([MarshalAs(UnmanagedType.LPStr), In] string volumeLabel, [MarshalAs(UnmanagedType.LPStr), In] string diskPrompt);
        /// <summary>
        /// enableMediaSpanning is an int flag, and mediaSize is a 32-bit uint, so the largest size
        /// it can express is 4294967295 in whatever unit the native side uses.
        /// </summary>
        [DllImport(NativeMdfDllName, CallingConvention = CallingConvention.StdCall), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFBuildDist_SetMediaSpanning(int enableMediaSpanning, uint mediaSize);
        [DllImport(NativeMdfDllName, CallingConvention = CallingConvention.StdCall), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFBuildDist_SetDialogEnabled(int dialogName, int enabled);
        /// <summary>
        /// resourceId selects the slot, and the string is converted to ANSI.
        /// </summary>
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFBuildDist_SetString(int resourceId, [MarshalAs(UnmanagedType.LPStr), In] string str);

        [DllImport(NativeMdfDllName, CallingConvention = CallingConvention.StdCall), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFDistCopyList_Open();
        [DllImport(NativeMdfDllName, CallingConvention = CallingConvention.StdCall), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFDistCopyList_Close();
        /// <summary>
        /// parentHandle is a UIntPtr, which is pointer-sized: 4 bytes in a 32-bit process and 8 in
        /// a 64-bit one, so it can carry a window handle of either width.
        /// MDFDistCopyList_ShowPrompt below takes only the help file and no parent handle.
        /// </summary>
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFDistCopyList_ShowModalPrompt(UIntPtr parentHandle, [MarshalAs(UnmanagedType.LPStr), In] string helpFile, uint flags);
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFDistCopyList_ShowPrompt([MarshalAs(UnmanagedType.LPStr), In] string helpFile);
        /// <summary>
        /// The item count is the int return value, while the per-item imports below index with
        /// uint.
        /// </summary>
        [DllImport(NativeMdfDllName, CallingConvention = CallingConvention.StdCall), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFDistCopyList_GetCount();
        /// <summary>
        /// reasonMissing is an out int that comes back alongside the int result.
        /// </summary>
        [DllImport(NativeMdfDllName, CallingConvention = CallingConvention.StdCall), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFDistCopyList_VerifyItemPresent(uint index, out int reasonMissing);
        /// <summary>
        /// cacheProducts is an int flag and cacheLocation a string. Each index is copied by its own
        /// call.
        /// </summary>
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFDistCopyList_CopyItem(uint index, int cacheProducts, [MarshalAs(UnmanagedType.LPStr), In] string cacheLocation);
        /// <summary>
        /// lastKnownPath and distributionTitle come back as objects, while
        /// MDFDistCopyList_UpdateItemInfo takes a replacement path for the same index as a plain
        /// string.
        /// </summary>
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFDistCopyList_GetItemInfo(uint index, [MarshalAs(UnmanagedType.Struct), Out] out object lastKnownPath, [MarshalAs(UnmanagedType.Struct), Out] out object distributionTitle);
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFDistCopyList_UpdateItemInfo(uint index, [MarshalAs(UnmanagedType.LPStr), In] string distributionPath);


        /// <summary>
        /// msmSearchPaths is passed as one string and is not split on the managed side, unlike the
        /// ';' list SplitAndAddToList handles for the registry value. Two int flags come before the
        /// out object nameOfBadMSM.
        /// </summary>
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFBuildDevPartMerger_GenerateMap([MarshalAs(UnmanagedType.LPStr), In] string msmSearchPaths, int appendToFrontOfSearchPath, int abortOnBadMsm, [MarshalAs(UnmanagedType.Struct), Out] out object nameOfBadMSM);
        /// <summary>
        /// The missing modules come back as a single VARIANT object, not as a managed collection.
        /// </summary>
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFBuildDevPartMerger_CheckDepends([MarshalAs(UnmanagedType.LPStr), In] string fullPathToMsm, [MarshalAs(UnmanagedType.Struct), Out] out object missingMsms);
        /// <summary>
        /// Returns two objects, missingMsms and addedMsms, and loadDependentMsms is an int flag.
        /// </summary>
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFBuildDevPartMerger_Load([MarshalAs(UnmanagedType.LPStr), In] string fullPathToMsm, int loadDependentMsms, [MarshalAs(UnmanagedType.Struct), Out] out object missingMsms, [MarshalAs(UnmanagedType.Struct), Out] out object addedMsms);
        /// <summary>
        /// This is the only import with C# default parameter values. Omitted arguments are filled
        /// in at the call site with flags 0, sequence -1 and condition null, and a null condition
        /// is marshalled as a null pointer. Default values are compiled into each caller, so
        /// changing them here affects only callers compiled afterwards.
        /// </summary>
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFBuildDevPartMerger_PopulateMsiDriverPackagesTable([MarshalAs(UnmanagedType.LPStr), In] string component, int flags = 0, int sequence = -1, [MarshalAs(UnmanagedType.LPStr), In] string condition = null);
        /// <summary>
        /// msmId comes back as an object for the given module path.
        /// </summary>
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFBuildDevPartMerger_GetSignature([MarshalAs(UnmanagedType.LPStr), In] string msmFullPath, [MarshalAs(UnmanagedType.Struct), Out] out object msmId);
        /// <summary>
        /// msmDepends comes back as a single VARIANT object for the given module path.
        /// </summary>
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFBuildDevPartMerger_ListDirectDepends([MarshalAs(UnmanagedType.LPStr), In] string fullPathToMsm, [MarshalAs(UnmanagedType.Struct), Out] out object msmDepends);

        /// <summary>
        /// Takes one config file path per call.
        /// </summary>
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFProdInfoMAXSupport_SetConfigFiles([MarshalAs(UnmanagedType.LPStr), In] string fullPathToConfigFile);
        /// <summary>
        /// No CharSet is set, which does not matter here because there are no string parameters.
        /// The count is the int return value, and MDFProdInfoMAXSupport_GetProductAndFlavorId takes
        /// a uint index.
        /// </summary>
        [DllImport(NativeMdfDllName, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFProdInfoMAXSupport_GetCountProductIds();
        /// <summary>
        /// Fills productId and flavorId as two objects for each index.
        /// </summary>
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFProdInfoMAXSupport_GetProductAndFlavorId(uint index, [MarshalAs(UnmanagedType.Struct), Out] out object productId, [MarshalAs(UnmanagedType.Struct), Out] out object flavorId);

        /// <summary>
        /// Takes one product and flavor pair per call as two ANSI strings.
        /// </summary>
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFProdPreview_AddProduct([MarshalAs(UnmanagedType.LPStr), In] string productId, [MarshalAs(UnmanagedType.LPStr), In] string flavorId);
        /// <summary>
        /// Parameterless, so it adds nothing itself and reports back only through its int result.
        /// </summary>
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFProdPreview_AddProductDone();

        /// <summary>
        /// The dependent product count is the int return value, while
        /// MDFProdPreview_GetDependentProduct takes a uint index.
        /// </summary>
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFProdPreview_GetDependentProdCount();
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFProdPreview_GetDependentProduct(uint index, [MarshalAs(UnmanagedType.Struct), Out] out object productId, [MarshalAs(UnmanagedType.Struct), Out] out object flavorId);
        /// <summary>
        /// cost is a 32-bit uint, the same width as mediaCost from MDFProdInfo_GetFlavorInfo and
        /// finalMediaCost from MDFBuildDist_GetVolumeInfo.
        /// </summary>
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFProdPreview_GetMediaCost(out uint cost);
        /// <summary>
        /// Ends with parentHandle, helpFile and flags in the same order and types as
        /// MDFDistCopyList_ShowModalPrompt, preceded by two strings.
        /// </summary>
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFProdPreview_GetUnavailableProducts([MarshalAs(UnmanagedType.LPStr), In] string appName, [MarshalAs(UnmanagedType.LPStr), In] string niProductSynonym, UIntPtr parentHandle, [MarshalAs(UnmanagedType.LPStr), In] string helpFile, uint flags);
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFProdPreview_CutSoftDependency([MarshalAs(UnmanagedType.LPStr), In] string productId, [MarshalAs(UnmanagedType.LPStr), In] string dependencyKey, out int success);
        /// <summary>
        /// Parameterless, and it clears no managed state.
        /// </summary>
        [DllImport(NativeMdfDllName, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static extern int MDFProdPreview_ClearProductList();
        #endregion

        #region Private Members
        /// <summary>
        /// IntPtr.Size is 8 only in a 64-bit process and 4 in a 32-bit one. As a static field
        /// initializer, this runs before the static constructor body, so MdfRegistryView already
        /// has a value while the library search reads the registry.
        /// </summary>
        private static readonly bool Is64BitProcess = IntPtr.Size == 8;

        //The registry key to query for to find the location of the directory where MDF DLLs are installed.
        //  Do NOT modify this value.  This is the location where the MDF installer will write this key.
        private const string NativeMdfDllPathRegistryKey = @"SOFTWARE\National Instruments\Common\Installer\MDF\Bin";
        /// <summary>
        /// Holds the handle from the most recent load attempt. IntPtr.Zero means that no attempt
        /// succeeded. Only the static constructor writes it, and a success ends the search, so a
        /// non-zero value belongs to the first candidate that loaded.
        /// </summary>
        private static IntPtr _library = IntPtr.Zero;
        /// <summary>
        /// Serves both as the module name in every DllImport and as the file name appended to each
        /// candidate directory. Renaming it changes both which module the imports bind to and which
        /// files the search tries.
        /// </summary>
        private const string NativeMdfDllName = "nimdf.dll";
        /// <summary>
        /// Names the value under NativeMdfDllPathRegistryKey that holds one or more directories
        /// separated by ';'.
        /// </summary>
        private const string NativeMdfDllPathRegistryValueName = "nimdfPath";

        /// <summary>
        /// Looks only at _library and does not ask the loader, so it reports the outcome of the
        /// static constructor's search.
        /// </summary>
        private static bool IsLibraryLoaded
        {
            get
            {
                // Any non-zero handle counts as loaded.
                if (!_library.Equals(IntPtr.Zero))
                {
                    return true;
                }
                return false;
            }
        }

        //Restrict the registry key to the appropriate view (http://msdn.microsoft.com/en-us/library/microsoft.win32.registryview(v=vs.110).aspx)
        private static Microsoft.Win32.RegistryView MdfRegistryView
        {
            get
            {
                // A 32-bit process gets Registry32 and a 64-bit one Registry64. On 64-bit Windows
                // a 32-bit process therefore reads the redirected 32-bit view rather than the
                // native 64-bit one.
                if (!Is64BitProcess)
                {
                    return Microsoft.Win32.RegistryView.Registry32;
                }
                return Microsoft.Win32.RegistryView.Registry64;
            }
        }

        /// <summary>
        /// Runs once, before the first use of any static member, including the first call to any
        /// import above. It tries candidates in list order and returns at the first non-zero
        /// handle, so an earlier entry wins. If every attempt fails, the loop just ends, no
        /// exception is raised here and _library stays IntPtr.Zero.
        /// </summary>
        static MdfFunctions()
        {
            // GetLibraryPaths builds the complete list, registry read included, before the first
            // load attempt.
            foreach (string path in GetLibraryPaths())
            {
                // Each attempt overwrites _library, so after a failed try it holds whatever that
                // call returned.
                _library = Internal.Win32.LoadLibrary(path);
                if (IsLibraryLoaded)
                {
                    // Returning skips the remaining candidates. For example, if the copy next to
                    // the assembly loads, neither the bare name nor any registry directory is
                    // tried.
                    return;
                }
            }
        }

        // Get all potential paths to the nimdf native library
        private static List<string> GetLibraryPaths()
        {
            // The order of the Add calls below is the priority order the static constructor
            // follows.
            var library = new List<string>();

            // 1. Include the directory where this assembly exists
            string thisFilesDirectory =
                Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + @"\" + NativeMdfDllName;
            // Assembly.Location is the full path of this assembly's file. For an assembly at
            // C:\App\X.dll, the first candidate is C:\App\nimdf.dll.
            library.Add(thisFilesDirectory);

            // Stays empty when the registry key or value is missing, and SplitAndAddToList then
            // adds nothing.
            string overrideDir = "";

            // 2. Let the default DLL search order find the library by its file name
            library.Add(NativeMdfDllName);

            // 3. Check the registry key value for an override
            var localMachineKey = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, MdfRegistryView);

            // Reads from HKEY_LOCAL_MACHINE in the view chosen by MdfRegistryView. Each nested
            // step is skipped on null, so a missing key or value leaves overrideDir empty.
            if (null != localMachineKey)
            {
                // OpenSubKey without a writable flag opens the key read-only.
                var mdfKey = localMachineKey.OpenSubKey(NativeMdfDllPathRegistryKey);
                if (null != mdfKey)
                {
                    // GetValue returns null when the value does not exist. Any other kind of value
                    // is turned into text by ToString in the next branch.
                    var mdfPath = mdfKey.GetValue(NativeMdfDllPathRegistryValueName);

                    if (null != mdfPath)
                    {
                        // The text may name several directories separated by ';'; splitting
                        // happens in SplitAndAddToList.
                        overrideDir = mdfPath.ToString();
                    }
                }
            }

            // Registry directories go last, so they are reached only after both earlier candidates
            // have failed to load.
            SplitAndAddToList(library, overrideDir);

            // The list always holds at least two entries: the assembly-relative path and the bare
            // file name.
            return library;
        }

        /// <summary>
        /// Turns a ';'-separated directory list into full paths to NativeMdfDllName and appends
        /// them to list in the same order. For example, "C:\A;D:\B\" adds C:\A\nimdf.dll and then
        /// D:\B\nimdf.dll; the second gets no doubled separator because it already ends with a
        /// backslash.
        /// </summary>
        private static void SplitAndAddToList(List<string> list, string paths)
        {
            // A null list is ignored instead of raising an exception.
            if (list == null)
                return;

            // Null or empty input adds nothing, which is the case when no registry value was
            // found.
            if (String.IsNullOrEmpty(paths))
                return;

            // String.Split keeps empty segments and does not trim, so "C:\A;" also yields an empty
            // entry, which becomes "\nimdf.dll", and surrounding spaces stay part of a directory.
            foreach (string dir in paths.Split(';'))
            {
                if (null != dir)
                {
                    // A backslash is added only when the directory does not already end in one; a
                    // directory ending in '/' still gets a backslash before the file name.
                    var libPath = dir + (dir.EndsWith(@"\") ? NativeMdfDllName : @"\" + NativeMdfDllName);
                    list.Add(libPath);
                }
            }
        }
        #endregion
    }
}
