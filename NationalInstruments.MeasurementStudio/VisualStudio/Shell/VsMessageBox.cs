using System;
using System.Windows.Forms;
using Microsoft.VisualStudio.Shell.Interop;

namespace NationalInstruments.MeasurementStudio.VisualStudio.Shell
{
    /// <summary>
    /// Shows a message box owned by the host's main window.
    /// </summary>
    public static class VsMessageBox
    {
        public static DialogResult Show(IServiceProvider serviceProvider, string message)
        {
            // Defaults to an OK button and the information icon.
            return Show(serviceProvider, message, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        public static DialogResult Show(IServiceProvider serviceProvider, string message, MessageBoxIcon icon)
        {
            return Show(serviceProvider, message, MessageBoxButtons.OK, icon);
        }

        public static DialogResult Show(IServiceProvider serviceProvider, string message, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            // Stays null when there is no provider, no shell or no owner window; the box is then
            // shown without an explicit owner.
            IWin32Window owner = null;
            IVsUIShell uiShell = serviceProvider == null ? null : serviceProvider.GetService(typeof(SVsUIShell)) as IVsUIShell;
            IntPtr ownerHandle;
            // 0 is S_OK. A zero handle is treated the same as no owner.
            if (uiShell != null && uiShell.GetDialogOwnerHwnd(out ownerHandle) == 0 && ownerHandle != IntPtr.Zero)
            {
                // Only wraps the raw handle; the window is neither created nor destroyed here.
                owner = new NativeWindowOwner(ownerHandle);
            }
            // The caption is always the MeasurementStudio text.
            return MessageBox.Show(owner, message, PublicResources.MeasurementStudio, buttons, icon);
        }

        private sealed class NativeWindowOwner : IWin32Window
        {
            private readonly IntPtr _handle;

            public NativeWindowOwner(IntPtr handle)
            {
                _handle = handle;
            }

            public IntPtr Handle
            {
                get { return _handle; }
            }
        }
    }
}
