/*
 * Declares a COM interface, based on IUnknown, through which solution load events are delivered.
 * ComImport with the Guid attribute binds the type to its COM identity, and TypeIdentifier lets it
 * match other declarations of the same interface by type equivalence. Each method is PreserveSig,
 * so it returns the HRESULT as an int instead of throwing, and declaration order sets the vtable
 * slots, so the methods must not be reordered.
 */
namespace Microsoft.VisualStudio.Shell.Interop {
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    
    
    /// <summary>
    /// Allows clients to receive notification of solution events.
    /// </summary>
    [ComImport]
    [Guid("6ACFF38A-0D6C-4792-B9D2-9469D60A2AD7")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [TypeIdentifier]
    public interface IVsSolutionLoadEvents {

        [PreserveSig()]
        [MethodImpl(MethodImplOptions.InternalCall)]
        int OnBeforeOpenSolution([In] [MarshalAs(UnmanagedType.LPWStr)] string pszSolutionFilename);

        [PreserveSig()]
        [MethodImpl(MethodImplOptions.InternalCall)]
        int OnBeforeBackgroundSolutionLoadBegins();
        
        [PreserveSig()]
        [MethodImpl(MethodImplOptions.InternalCall)]
        int OnQueryBackgroundLoadProjectBatch(
            out bool pfShouldDelayLoadToNextIdle);

        [PreserveSig()]
        [MethodImpl(MethodImplOptions.InternalCall)]
        int OnBeforeLoadProjectBatch([In] bool fIsBackgroundIdleBatch);

        [PreserveSig()]
        [MethodImpl(MethodImplOptions.InternalCall)]
        int OnAfterLoadProjectBatch([In] bool fIsBackgroundIdleBatch);

        [PreserveSig()]
        [MethodImpl(MethodImplOptions.InternalCall)]
        int OnAfterBackgroundSolutionLoadComplete();
    }
}
