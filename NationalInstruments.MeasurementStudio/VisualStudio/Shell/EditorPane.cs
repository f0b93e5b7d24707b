/*
 * Acts as both the view and the document data that the host gets from the editor factory: the host
 * shows the wrapped EditorControl as the pane's window and drives opening, saving, reloading and
 * renaming through the persistence interfaces. Every IVsPersistDocData call that touches the file
 * is routed to the matching IPersistFileFormat method, which calls the control's Load or Save and
 * keeps the current file name in one field. Saves go through the host's UI shell, which calls
 * IPersistFileFormat.Save back.
 */
using System;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;
using NationalInstruments.MeasurementStudio.Interfaces80;

namespace NationalInstruments.MeasurementStudio.VisualStudio.Shell
{
    /// <summary>
    /// The window pane an editor factory hands to the host: it shows the editor control and is the
    /// document's data, loading and saving the file through the control.
    /// </summary>
    internal sealed class EditorPane : Microsoft.VisualStudio.Shell.WindowPane, IVsPersistDocData, IPersistFileFormat
    {
        /// <summary>
        /// Only one file format is offered; InitNew rejects any other index and GetCurFile always
        /// reports this one.
        /// </summary>
        private const uint FormatIndex = 0;

        private readonly EditorControl _control;
        /// <summary>
        /// The current document path; set by Load, RenameDocData and remembered saves, and used by
        /// reload and by saves that give no name.
        /// </summary>
        private string _fileName;

        public EditorPane(IServiceProvider serviceProvider, EditorControl control)
            : base(serviceProvider)
        {
            _control = control;
        }

        public override System.Windows.Forms.IWin32Window Window
        {
            get { return _control; }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The pane owns the control it was given, so disposing the pane disposes the
                // control too.
                _control.Dispose();
            }
            base.Dispose(disposing);
        }

        #region IVsPersistDocData

        int IVsPersistDocData.GetGuidEditorType(out Guid pClassID)
        {
            pClassID = _control.ClassId;
            return VSConstants.S_OK;
        }

        int IVsPersistDocData.IsDocDataDirty(out int pfDirty)
        {
            return ((IPersistFileFormat)this).IsDirty(out pfDirty);
        }

        int IVsPersistDocData.SetUntitledDocPath(string pszDocDataPath)
        {
            return ((IPersistFileFormat)this).InitNew(FormatIndex);
        }

        int IVsPersistDocData.LoadDocData(string pszMkDocument)
        {
            return ((IPersistFileFormat)this).Load(pszMkDocument, 0, 0);
        }

        /// <summary>
        /// Lets the host's shell run the save (prompts, Save As), which calls back Save below.
        /// </summary>
        int IVsPersistDocData.SaveDocData(VSSAVEFLAGS dwSave, out string pbstrMkDocumentNew, out int pfSaveCanceled)
        {
            pbstrMkDocumentNew = null;
            pfSaveCanceled = 0;
            IVsUIShell uiShell = GetService(typeof(SVsUIShell)) as IVsUIShell;
            if (uiShell == null)
            {
                // Without the UI shell service the save cannot run, so the call fails.
                return VSConstants.E_FAIL;
            }
            // The shell handles prompts and Save As, then calls IPersistFileFormat.Save on this
            // pane with the chosen name; _fileName is passed as the document's current name.
            return uiShell.SaveDocDataToFile(dwSave, this, _fileName, out pbstrMkDocumentNew, out pfSaveCanceled);
        }

        int IVsPersistDocData.Close()
        {
            return VSConstants.S_OK;
        }

        int IVsPersistDocData.OnRegisterDocData(uint docCookie, IVsHierarchy pHierNew, uint itemidNew)
        {
            return VSConstants.S_OK;
        }

        int IVsPersistDocData.RenameDocData(uint grfAttribs, IVsHierarchy pHierNew, uint itemidNew, string pszMkDocumentNew)
        {
            _fileName = pszMkDocumentNew;
            return VSConstants.S_OK;
        }

        int IVsPersistDocData.IsDocDataReloadable(out int pfReloadable)
        {
            // Reloading is always allowed; ReloadDocData loads the current file again through
            // Load.
            pfReloadable = 1;
            return VSConstants.S_OK;
        }

        int IVsPersistDocData.ReloadDocData(uint grfFlags)
        {
            return ((IPersistFileFormat)this).Load(_fileName, grfFlags, 0);
        }

        #endregion

        #region IPersistFileFormat

        int IPersistFileFormat.GetClassID(out Guid pClassID)
        {
            pClassID = _control.ClassId;
            return VSConstants.S_OK;
        }

        int Microsoft.VisualStudio.OLE.Interop.IPersist.GetClassID(out Guid pClassID)
        {
            pClassID = _control.ClassId;
            return VSConstants.S_OK;
        }

        int IPersistFileFormat.IsDirty(out int pfIsDirty)
        {
            pfIsDirty = _control.IsDirty ? 1 : 0;
            return VSConstants.S_OK;
        }

        int IPersistFileFormat.InitNew(uint nFormatIndex)
        {
            return nFormatIndex == FormatIndex ? VSConstants.S_OK : VSConstants.E_INVALIDARG;
        }

        /// <summary>
        /// A file that fails to load leaves the editor open, showing that it failed.
        /// </summary>
        int IPersistFileFormat.Load(string pszFilename, uint grfMode, int fReadOnly)
        {
            if (pszFilename == null)
            {
                return VSConstants.E_INVALIDARG;
            }
            // The name is stored before the control loads, so a failed load still leaves the pane
            // tied to the file; the failure is kept by the control and the result stays S_OK.
            _fileName = pszFilename;
            _control.Load(pszFilename);
            return VSConstants.S_OK;
        }

        /// <summary>
        /// Saves to the given file, or to the current one when none is given; a save the control
        /// refuses is aborted.
        /// </summary>
        int IPersistFileFormat.Save(string pszFilename, int fRemember, uint nFormatIndex)
        {
            // A null name means save in place: after editing a.x, Save(null, ...) writes a.x.
            string fileName = pszFilename ?? _fileName;
            if (!_control.Save(fileName))
            {
                return VSConstants.E_ABORT;
            }
            // Save("b.x", 0, ...) while editing a.x writes a copy to b.x and keeps a.x current;
            // with fRemember set, b.x becomes current. A refused or failed save has already
            // returned E_ABORT and left the name unchanged.
            if (fRemember != 0 || pszFilename == null)
            {
                _fileName = fileName;
            }
            return VSConstants.S_OK;
        }

        int IPersistFileFormat.SaveCompleted(string pszFilename)
        {
            return VSConstants.S_OK;
        }

        int IPersistFileFormat.GetCurFile(out string ppszFilename, out uint pnFormatIndex)
        {
            ppszFilename = _fileName;
            pnFormatIndex = FormatIndex;
            return VSConstants.S_OK;
        }

        int IPersistFileFormat.GetFormatList(out string ppszFormatList)
        {
            ppszFormatList = _control.FormatList;
            return VSConstants.S_OK;
        }

        #endregion
    }
}
