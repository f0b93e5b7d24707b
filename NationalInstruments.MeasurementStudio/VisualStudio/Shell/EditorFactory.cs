using System;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;
using IOleServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;

namespace NationalInstruments.MeasurementStudio.VisualStudio.Shell
{
    /// <summary>
    /// Base of an editor factory: the host asks it for an editor of a file, and it answers with the
    /// derived class's editor control in a window pane that is both the document's view and its data.
    /// </summary>
    public abstract class EditorFactory : IVsEditorFactory, IServiceProvider, IDisposable
    {
        private readonly IServiceProvider _serviceProvider;
        private Microsoft.VisualStudio.Shell.ServiceProvider _siteProvider;

        protected EditorFactory(IServiceProvider serviceProvider)
        {
            ParameterCheck.ValidateNotNull(serviceProvider, "serviceProvider");
            _serviceProvider = serviceProvider;
        }

        /// <summary>
        /// Asks the derived class for a new editor control.
        /// </summary>
        protected abstract EditorControl CreateEditorControl();

        /// <summary>
        /// A short name of the editor.
        /// </summary>
        protected abstract string Name { get; }

        /// <summary>
        /// Gets a service of the package, else of the site the host gave.
        /// </summary>
        public object GetService(Type serviceType)
        {
            object service = _serviceProvider.GetService(serviceType);
            if (service == null && _siteProvider != null)
            {
                service = _siteProvider.GetService(serviceType);
            }
            return service;
        }

        public int SetSite(IOleServiceProvider psp)
        {
            _siteProvider = new Microsoft.VisualStudio.Shell.ServiceProvider(psp);
            return VSConstants.S_OK;
        }

        public int Close()
        {
            return VSConstants.S_OK;
        }

        /// <summary>
        /// Only the primary view is supported.
        /// </summary>
        public int MapLogicalView(ref Guid rguidLogicalView, out string pbstrPhysicalView)
        {
            pbstrPhysicalView = null;
            return rguidLogicalView == VSConstants.LOGVIEWID_Primary ? VSConstants.S_OK : VSConstants.E_NOTIMPL;
        }

        public int CreateEditorInstance(uint grfCreateDoc, string pszMkDocument, string pszPhysicalView, IVsHierarchy pvHier, uint itemid, IntPtr punkDocDataExisting,
            out IntPtr ppunkDocView, out IntPtr ppunkDocData, out string pbstrEditorCaption, out Guid pguidCmdUI, out int pgrfCDW)
        {
            ppunkDocView = IntPtr.Zero;
            ppunkDocData = IntPtr.Zero;
            pbstrEditorCaption = string.Empty;
            pguidCmdUI = GetType().GUID;
            pgrfCDW = 0;

            if ((grfCreateDoc & (VSConstants.CEF_OPENFILE | VSConstants.CEF_SILENT)) == 0)
            {
                return VSConstants.E_INVALIDARG;
            }

            // The pane holds both view and data, so a document already open in another editor
            // cannot be shown here.
            if (punkDocDataExisting != IntPtr.Zero)
            {
                return VSConstants.VS_E_INCOMPATIBLEDOCDATA;
            }

            EditorPane pane = new EditorPane(this, CreateEditorControl());
            ppunkDocView = Marshal.GetIUnknownForObject(pane);
            ppunkDocData = Marshal.GetIUnknownForObject(pane);
            return VSConstants.S_OK;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing && _siteProvider != null)
            {
                _siteProvider.Dispose();
                _siteProvider = null;
            }
        }
    }
}
