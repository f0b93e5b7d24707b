using System;
using System.Runtime.InteropServices;

namespace NationalInstruments.Mdf.Internal
{
    /// <summary>
    /// Provides the Win32 API functions required by the MDF SupportDotnetInterop.
    /// </summary>
    class Win32
    {
        /// <summary>
        /// Calls the Win32 API function LoadLibrary.
        /// </summary>
        /// <param name="libName">The name of the library to load.</param>
        [DllImport("kernel32.dll")]
        internal static extern IntPtr LoadLibrary(string libName);

        /// <summary>
        /// Private so Win32 cannot be instantiated from outside; the class only groups static
        /// platform invoke declarations such as LoadLibrary, which need no instance.
        /// </summary>
        private Win32()
        {
        }
    }

    /// <summary>
    /// Defines product and assembly version info.
    /// </summary>
    internal class MdfAssemblyInfo
    {
        /// <summary>
        /// The AssemblyProduct string representation.
        /// </summary>
        public const string ProductName = "National Instruments MDF Support";
    }
}
