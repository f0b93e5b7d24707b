/*
 * Wraps a native handle to the symbols that the header file parser reads from a C header file. The
 * constructor parses the file using the given search paths. The getters then look up symbols by
 * name and return null when a symbol has no value. Dispose releases the handle and unloads the
 * parser DLL, and any later lookup throws ObjectDisposedException.
 */
using System;
using System.Runtime.InteropServices;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard
{
    internal class HeaderFile : IDisposable
    {
        private IntPtr symbols;

        private bool _disposed;

        /// <summary>
        /// Leaves the handle zero, so Dispose has nothing to release.
        /// </summary>
        public HeaderFile()
        {
            symbols = IntPtr.Zero;
        }

        /// <summary>
        /// The chained this() zeroes the handle before the native parser fills it through ref.
        /// </summary>
        public HeaderFile(string filename, string[] paths) : this()
        {
            ParameterCheck.ValidateNotEmpty(filename, "filename");
            ParameterCheck.ValidateNotNull(paths, "paths");

            Attempt(NativeMethods.wParseHeaderFile(filename, paths, paths.Length, ref symbols));
        }

        /// <summary>
        /// Layers on GetIntValue, which layers on GetDoubleValue, so all three read the same native
        /// numeric value. For example, 2.7 truncates to 2 and gives true, while 0.4 truncates to 0
        /// and gives false.
        /// </summary>
        public bool? GetBoolValue(string name)
        {
            ParameterCheck.ValidateNotEmpty(name,"name");
            ThrowIfDisposed();

            var result = GetIntValue(name);
            if (result == null)
                return null;

            return result != 0;
        }

        public int? GetIntValue(string name)
        {
            ParameterCheck.ValidateNotEmpty(name, "name");
            ThrowIfDisposed();

            var result = GetDoubleValue(name);
            if (result == null)
                return null;

            // The cast truncates toward zero, so -1.9 becomes -1.
            return (int)result.Value;
        }

        public double? GetDoubleValue(string name)
        {
            ParameterCheck.ValidateNotEmpty(name, "name");
             ThrowIfDisposed();

             double result;
             if (!NativeMethods.wGetCVISymValue(symbols, name, out result))
                return null;

            return result;
        }

        public string GetStringValue(string name)
        {
            ParameterCheck.ValidateNotEmpty(name, "name");
            ThrowIfDisposed();

            int length = 0;
            string result = NativeMethods.wGetCVISymStringValue(symbols, name, out length);

            // Cuts the string to the length that the native call reports.
            return (result == null) ? null : result.Substring(0, length);
        }

        public bool SymbolExists(string name)
        {
            ParameterCheck.ValidateNotEmpty(name, "name");
            ThrowIfDisposed();

            return NativeMethods.wCVISymbolExists(symbols, name);
        }

        /// <summary>
        /// A negative native return code becomes an ExternalException that carries that code as its
        /// error code.
        /// </summary>
        private static void Attempt(int result)
        {
            ParameterCheck.ValidateRange(result, int.MinValue, int.MaxValue, "result");

            if (result < 0)
                throw new ExternalException(Resources.ParseHeaderFileFalure, result);
        }

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The native handle is freed and the parser DLL unloaded only on an explicit Dispose, and
        /// only when a handle was obtained. The flag is set in every case, so repeated calls do
        /// nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            if (disposing && (symbols != IntPtr.Zero))
            {
                NativeMethods.wDisposeSymbols(ref symbols);
                symbols = IntPtr.Zero;
                NativeMethods.UnloadHeaderFileParserDll();
            }

            _disposed = true;
        }

        ~HeaderFile()
        {
            Dispose(false);
        }

        protected void ThrowIfDisposed()
        {
            if (_disposed)
                throw new ObjectDisposedException(ToString());
        }
        #endregion
    }
}
