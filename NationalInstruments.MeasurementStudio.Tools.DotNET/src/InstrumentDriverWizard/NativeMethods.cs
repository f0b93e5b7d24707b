/*
 * Wraps two native parser libraries. One parses a header file into a symbol table, which is then
 * queried by name for numeric or string values and disposed. The other opens a subfile by integer
 * handle and lists its attributes and value sets. Each library is loaded once by full path from a
 * given directory before its functions are called, and its module handle stays in a static field
 * until it is unloaded. Names going out are re-encoded as UTF-8 bytes, and strings coming back are
 * decoded from UTF-8.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using System.IO;
using NationalInstruments.MeasurementStudio;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard
{
    /// <summary>
    /// Thin layer over the native header-file and subfile parsers. Strings returned across the boundary
    /// go through FixEncoding, and outgoing names through ToNativeEncoding, so that UTF-8 names survive
    /// ANSI marshaling.
    /// </summary>
    internal static class NativeMethods
    {
        /// <summary>
        /// Wrappers for unmanaged functions.
        /// </summary>
        ///

        #region DLLs

        private const String HeaderFileParserDllPath = "NationalInstruments.MeasurementStudio.InstrumentDriver.HeaderFileParser.dll";
        /// <summary>
        /// These bare file names serve as the DllImport targets and, joined with a directory, as
        /// the paths handed to LoadLibrary.
        /// </summary>
        private const String SubFileParserDllPath = "NationalInstruments.MeasurementStudio.InstrumentDriver.SubFileParser.dll";

        #endregion

        #region HeaderFileParser

         [DllImport(HeaderFileParserDllPath)]
        private static extern Boolean GetCVISymValue(
            IntPtr symtab,
            [MarshalAs(UnmanagedType.LPStr)] String name,
            out Double value
        );

        /// <summary>
        /// Passed by ref so the native side can change the caller's pointer.
        /// </summary>
        [DllImport(HeaderFileParserDllPath)]
        private static extern void DisposeSymbols(ref IntPtr head);

        /// <summary>
        /// With no MarshalAs here, the file name and the path strings still marshal as ANSI, which
        /// is the DllImport default, so they need the same ToNativeEncoding step as the LPStr
        /// parameters.
        /// </summary>
        [DllImport(HeaderFileParserDllPath)]
        private static extern Int32 ParseHeaderFile(
            String fileName,
            String[] paths,
            Int32 num_paths,
            ref IntPtr symtab
        );

        [DllImport(HeaderFileParserDllPath)]
        private static extern Boolean CVISymbolExists(
            IntPtr symtab,
            [MarshalAs(UnmanagedType.LPStr)] String name
        );

        /// <summary>
        /// Returns a raw pointer rather than a string, so the wrapper can read the bytes as ANSI
        /// and then decode them as UTF-8.
        /// </summary>
        [DllImport(HeaderFileParserDllPath)]
        private static extern IntPtr GetCVISymStringValue(
            IntPtr symtab,
            [MarshalAs(UnmanagedType.LPStr)] String name,
            out Int32 length
        );

        /// <summary>
        /// Module handle of the header parser; IntPtr.Zero means it is not loaded, and both the
        /// load and the unload methods test and reset it.
        /// </summary>
        private static IntPtr _hearderFileParserHModule = IntPtr.Zero;

        #endregion

        #region SubFileParser

        [DllImport(SubFileParserDllPath)]
        private static extern Int32 OpenSubfile(
            [MarshalAs(UnmanagedType.LPStr)] String path,
            out Int32 subFileHandle
        );

        [DllImport(SubFileParserDllPath)]
        private static extern Int32 CloseSubfile(
            Int32 subFileHandle
        );

        [DllImport(SubFileParserDllPath)]
        private static extern Int32 GetNumAttributes(
            Int32 subFileHandle,
            out Int32 numAttrs
        );

        /// <summary>
        /// [In][Out] makes the marshaler copy the elements back after the call, so the native side
        /// fills the caller's array; arraySizeInElements is passed so the native side knows the
        /// array's length.
        /// </summary>
        [DllImport(SubFileParserDllPath)]
        private static extern Int32 GetListOfAttributes(
            Int32 subFileHandle,
            [In][Out] AttributeDescription[] attrList,
            Int32 arraySizeInElements
        );

        [DllImport(SubFileParserDllPath)]
        private static extern Int32 GetNumValues(
            Int32 subFileHandle,
            [MarshalAs(UnmanagedType.LPStr)] String valueSetName,
            out Int32 numVals
        );

        [DllImport(SubFileParserDllPath)]
        private static extern Int32 GetListOfValues(
            Int32 subFileHandle,
            [MarshalAs(UnmanagedType.LPStr)] String valueSetName,
            [In][Out] ValueDescription[] valueList,
            Int32 arraySizeInElements
        );

        /// <summary>
        /// Module handle of the subfile parser; IntPtr.Zero means it is not loaded.
        /// </summary>
        private static IntPtr _subFileParserHModule = IntPtr.Zero;

        #endregion

        #region Loading and unloading

        /// <summary>
        /// Loads the subfile parser from the given directory at most once; while the handle is
        /// non-zero, later calls return at once. Loading by full path before any extern call lets
        /// the bare-name DllImport entries above bind to the module that is already in the process.
        /// </summary>
        public static void LoadSubFileParserDll(String mstudioCommonDirectory)
        {
            ParameterCheck.ValidateNotEmpty(mstudioCommonDirectory, "mstudioCommonDirectory");

            if (_subFileParserHModule == IntPtr.Zero)
            {
                _subFileParserHModule = global::NationalInstruments.MeasurementStudio.Win32.NativeMethods.LoadLibrary(Path.Combine(mstudioCommonDirectory,SubFileParserDllPath));
                if (_subFileParserHModule == IntPtr.Zero)
                {
                    // Turns the last Win32 error into an exception; the handle stays zero, so a
                    // later call tries the load again.
                    Marshal.ThrowExceptionForHR(Marshal.GetHRForLastWin32Error());
                }
            }
        }

        public static void UnloadSubFileParserDll()
        {
            if (_subFileParserHModule != IntPtr.Zero)
            {
                global::NationalInstruments.MeasurementStudio.Win32.NativeMethods.FreeLibrary(_subFileParserHModule);
                // Zeroing the handle lets a later load call bring the library back in.
                _subFileParserHModule = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Follows the same once-only load pattern as LoadSubFileParserDll, for the header parser.
        /// </summary>
        public static void LoadHeaderFileParserDll(String mstudioCommonDirectory)
        {
            ParameterCheck.ValidateNotEmpty(mstudioCommonDirectory, "mstudioCommonDirectory");

            if (_hearderFileParserHModule == IntPtr.Zero)
            {
                _hearderFileParserHModule = global::NationalInstruments.MeasurementStudio.Win32.NativeMethods.LoadLibrary(Path.Combine(mstudioCommonDirectory, HeaderFileParserDllPath));
                if (_hearderFileParserHModule == IntPtr.Zero)
                {
                    Marshal.ThrowExceptionForHR(Marshal.GetHRForLastWin32Error());
                }
            }
        }

        public static void UnloadHeaderFileParserDll()
        {
            if (_hearderFileParserHModule != IntPtr.Zero)
            {
                global::NationalInstruments.MeasurementStudio.Win32.NativeMethods.FreeLibrary(_hearderFileParserHModule);
                _hearderFileParserHModule = IntPtr.Zero;
            }
        }

        #endregion

        #region HeaderFileParser wrappers

        public static Boolean wGetCVISymValue(
            IntPtr symtab,
            String name,
            out Double value
        )
        {
            name = ToNativeEncoding(name);
            return GetCVISymValue(symtab, name, out value);
        }

        public static void wDisposeSymbols(
            ref IntPtr head
        )
        {
            DisposeSymbols(ref head);
        }

        /// <summary>
        /// The paths array must not be null, because each path is converted.
        /// </summary>
        public static Int32 wParseHeaderFile(
            String fileName,
            String[] paths,
            Int32 num_paths,
            ref IntPtr symtab
        )
        {
            fileName = ToNativeEncoding(fileName);
            // Array.ConvertAll builds a new array, so the caller's paths stay unchanged. num_paths
            // is forwarded as given and is not taken from the converted array's length.
            paths = Array.ConvertAll(paths, ToNativeEncoding);
            return ParseHeaderFile(fileName, paths, num_paths, ref symtab);
        }

        public static Boolean wCVISymbolExists(
            IntPtr symtab,
            String name
        )
        {
            name = ToNativeEncoding(name);
            return CVISymbolExists(symtab, name);
        }

        public static String wGetCVISymStringValue(
            IntPtr symtab,
            String name,
            out Int32 length
        )
        {
            name = ToNativeEncoding(name);
            String result = null;
            IntPtr encodedString = GetCVISymStringValue(symtab, name, out length);
            if (encodedString != IntPtr.Zero)
            {
                // PtrToStringAnsi reads up to the terminating NUL, so length does not cut the
                // string; it is returned as the native side set it and is not recomputed after
                // decoding.
                result = Marshal.PtrToStringAnsi(encodedString);
            }
            // A zero pointer leaves result null, and FixEncoding returns null unchanged.
            return FixEncoding(result);
        }
        #endregion

        #region SubFileParser wrappers

        public static Int32 wOpenSubfile(String path, out Int32 subFileHandle)
        {
            // Only the path needs re-encoding; the handle-based calls below pass their integers
            // straight through.
            path = ToNativeEncoding(path);
            return OpenSubfile(path, out subFileHandle);
        }

        public static Int32 wCloseSubfile(Int32 subFileHandle)
        {
            return CloseSubfile(subFileHandle);
        }

        public static Int32 wGetNumAttributes(
            Int32 subFileHandle,
            out Int32 numAttrs
        )
        {
            return GetNumAttributes(subFileHandle, out numAttrs);
        }

        public static Int32 wGetListOfAttributes(
            Int32 subFileHandle,
            AttributeDescription[] attrList,
            Int32 arraySizeInElements
        )
        {
            // The array is passed through as is, so the native side fills the caller's own
            // elements.
            return GetListOfAttributes(subFileHandle, attrList, arraySizeInElements);
        }

        public static Int32 wGetNumValues(
            Int32 subFileHandle,
            String valueSetName,
            out Int32 numVals
        )
        {
            valueSetName = ToNativeEncoding(valueSetName);
            return GetNumValues(subFileHandle, valueSetName, out numVals);
        }

        public static Int32 wGetListOfValues(
            Int32 subFileHandle,
            String valueSetName,
            ValueDescription[] valueList,
            Int32 arraySizeInElements
        )
        {
            valueSetName = ToNativeEncoding(valueSetName);
            return GetListOfValues(subFileHandle, valueSetName, valueList, arraySizeInElements);
        }

        #endregion

        #region FIX_ENCODING

        private static String FixEncoding(String utf8String)
        {
            // We need to decode function and parameter names from
            // UTF-8 to our .NET platform encoding (System.Text.Encoding.Unicode).
            //
            // The header parser developed in ANSI C returns UTF-8 encoded function and
            // parameter names to us, but due to some platform lib limitations we
            // Have no choice but to treat them as ANSI encoded strings.  The strings
            // are not really represented in ANSI encoding, so we have an extra step
            // to prepare them for proper UTF-8 to Unicode encoding conversion.
            // Use UTF-8 encoding to pass our UTF-8 encoded name back to unmanaged apis
            //
            if (utf8String == null) return utf8String;
            // Undoes the ANSI marshaling to get back the raw UTF-8 bytes. For example, on a
            // Windows-1252 system the UTF-8 bytes C3 A9 arrive as "Ã©", GetBytes yields C3 A9
            // again, Convert produces the UTF-16 bytes E9 00, and the result is "é".
            Byte[] utf8Bytes = Encoding.Default.GetBytes(utf8String);
            Byte[] unicodeBytes = Encoding.Convert(Encoding.UTF8, Encoding.Unicode, utf8Bytes);
            // The buffer is sized from the UTF-8 character count of the same bytes, which equals
            // the number of UTF-16 chars that GetChars writes.
            char[] chars = new char[Encoding.UTF8.GetCharCount(utf8Bytes, 0, utf8Bytes.Length)];
            Encoding.Unicode.GetChars(unicodeBytes, 0, unicodeBytes.Length, chars, 0);
            return new String(chars);
        }

        /// <summary>
        /// Encodes the text as UTF-8 and carries those bytes in a string of the platform ANSI code
        /// page, so the marshaler hands the native side the UTF-8 bytes. Returns null for null input.
        /// </summary>
        private static String ToNativeEncoding(String text)
        {
            if (text == null) return text;
            // For example, on a Windows-1252 system "é" becomes the bytes C3 A9, carried in the
            // string "Ã©", which LPStr marshaling turns back into C3 A9 for the native side.
            return Encoding.Default.GetString(Encoding.UTF8.GetBytes(text));
        }

        #endregion
    }
}
