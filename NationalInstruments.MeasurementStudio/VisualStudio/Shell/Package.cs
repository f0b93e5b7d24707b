using System;
using System.ComponentModel.Design;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.OLE.Interop;

namespace NationalInstruments.MeasurementStudio.VisualStudio.Shell
{
    /// <summary>
    /// Base of the product's packages: opens the host package's service lookup, dialog pages and
    /// disposal to the package's own commands and services, and shares its services with the
    /// sibling packages.
    /// </summary>
    public abstract class Package : Microsoft.VisualStudio.Shell.Package, IOleCommandTarget
    {
        /// <summary>
        /// Gets a service of the package or of the host.
        /// </summary>
        public new object GetService(Type serviceType)
        {
            return base.GetService(serviceType);
        }

        /// <summary>
        /// Gets the package's options page of the given type.
        /// </summary>
        public new Microsoft.VisualStudio.Shell.DialogPage GetDialogPage(Type dialogPageType)
        {
            return base.GetDialogPage(dialogPageType);
        }

        /// <summary>
        /// Adds a service that the callback creates on its first request; the service is promoted
        /// to the host, so the other packages get it too.
        /// </summary>
        public void AddService(Type serviceType, ServiceCreatorCallback callback)
        {
            ParameterCheck.ValidateNotNull(serviceType, "serviceType");
            ParameterCheck.ValidateNotNull(callback, "callback");
            ((IServiceContainer)this).AddService(serviceType, callback, true);
        }

        /// <summary>
        /// Releases the package.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs a command through the package's menu command service.
        /// </summary>
        public virtual int Exec(ref Guid pguidCmdGroup, uint nCmdID, uint nCmdexecopt, IntPtr pvaIn, IntPtr pvaOut)
        {
            IOleCommandTarget target = base.GetService(typeof(IMenuCommandService)) as IOleCommandTarget;
            return target == null ? (int)Microsoft.VisualStudio.OLE.Interop.Constants.OLECMDERR_E_NOTSUPPORTED : target.Exec(ref pguidCmdGroup, nCmdID, nCmdexecopt, pvaIn, pvaOut);
        }

        /// <summary>
        /// Asks the package's menu command service for the state of commands.
        /// </summary>
        public virtual int QueryStatus(ref Guid pguidCmdGroup, uint cCmds, OLECMD[] prgCmds, IntPtr pCmdText)
        {
            IOleCommandTarget target = base.GetService(typeof(IMenuCommandService)) as IOleCommandTarget;
            return target == null ? (int)Microsoft.VisualStudio.OLE.Interop.Constants.OLECMDERR_E_NOTSUPPORTED : target.QueryStatus(ref pguidCmdGroup, cCmds, prgCmds, pCmdText);
        }
    }
}
