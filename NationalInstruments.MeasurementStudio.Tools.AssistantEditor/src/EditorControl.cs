using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.IO;
using System.Windows.Forms;
using System.Globalization;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;

using EnvDTE;
using NationalInstruments.MeasurementStudio.AssistantFramework;
using NationalInstruments.MeasurementStudio.Interfaces80;
using NationalInstruments.MeasurementStudio.Interfaces90;
using NationalInstruments.MeasurementStudio.Tools.AssistantEditor.MenuItems;
using NationalInstruments.MeasurementStudio.VisualStudio.Shell;
using NationalInstruments.MeasurementStudio.Win32;
using System.ComponentModel.Design;
using System.Drawing;
using System.Runtime.CompilerServices;

namespace NationalInstruments.MeasurementStudio.Tools.AssistantEditor
{
    /// <summary>
    /// Provides the user interface that allows you to view and edit Measurement Assistant task files.
    /// </summary>
    internal sealed class EditorControl : NationalInstruments.MeasurementStudio.VisualStudio.Shell.EditorControl
    {
        #region Constants

        private const string VSIPEditorControlPaintFont = "Microsoft Sans Serif";
        private const float VSIPEditorControlPaintFontSize = 12.0F;
        private const string FORCE_SAVE = "FORCE_SAVE";
        private const char EndLine = '\n';

        #endregion Constants
        #region Fields

        private bool _disposed;
        NationalInstruments.MeasurementStudio.AssistantFramework.MxbFile _mxbFile;
        NationalInstruments.MeasurementStudio.AssistantFramework.MxwTask _mxwTask;

        #endregion Fields
        #region Construction

        /// <summary>
        /// Initializes a new instance of the EditorControl class.
        /// </summary>
        /// <param name="serviceProvider">The service provider</param>
        public EditorControl(System.IServiceProvider serviceProvider)
            : base(serviceProvider, ".mxb")
        {
            // Each registered message id is unique per name within the Windows session, so these
            // must be fetched at runtime before WndProc can match them; the fields stay zero until
            // then.
            ParameterCheck.ValidateNotNull(serviceProvider, "serviceProvider");

            _niMaxPretranslateMsg = NativeMethods.RegisterWindowMessage(MAX_PRETRANSLATE_MSG);
            _niMaxAsyncPretranslateMsg = NativeMethods.RegisterWindowMessage(MAX_ASYNC_PRETRANSLATE_MSG);
            _niMaxFrameReadyMsg = NativeMethods.RegisterWindowMessage(MAX_FRAME_READY_MSG);

            // Keeps the hosted task window sized to this control whenever the pane is resized.
            this.SizeChanged += EditorPane_SizeChanged;
            this.Paint += VSIPEditorControl_Paint;
        }

        #endregion Construction
        #region Disposal

        /// <summary>
        /// Releases the unmanaged resources and optionally releases the managed 
        /// resources.
        /// </summary>
        /// <param name="disposing">If true, you are disposing both managed and 
        /// unmanaged resources. If false, you are disposing only unmanaged 
        /// resources.
        /// </param>
        /// <remarks>
        /// For more information about implementing the Dispose-Finalize pattern, 
        /// see the .NET Framework Design Guidelines.
        /// </remarks>
        protected override void Dispose(bool disposing)
        {
            // Dispose can be reached more than once; the flag makes the second call a no-op so the
            // task is not disposed twice.
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                if (_mxwTask != null)
                {
                    _mxwTask.Dispose();
                }
            }

            // Set before calling the base so ThrowIfDisposed already fails during base cleanup.
            _disposed = true;
            base.Dispose(disposing);
        }

        #endregion Disposal
        #region Properties

        /// <summary>
        /// Gets a value indicating if the editor's task has been changed.
        /// </summary>
        /// <value>
        /// <see langword="true"/> if the task is dirty
        /// <see langword="false"/> if the task is not dirty
        /// </value>
        protected override bool IsDirty
        {
            get
            {
                ThrowIfDisposed();

                // Before LoadFile has produced a task there is nothing to save, so the editor
                // reports clean.
                if (_mxwTask == null)
                {
                    return false;
                }

                return !_mxwTask.Clean;
            }
        }

        /// <summary>
        /// Gets the CLSID value that is used for the Visual Studio Registry key.
        /// </summary>
        protected override Guid ClassId
        {
            get
            {
                ThrowIfDisposed();
                return GuidList.editorFactory; 
            }
        }

        /// <summary>
        /// Gets the file format list that this object can save.
        /// </summary>
        /// <remarks>
        /// This is used for populating the save dialog box.
        /// The values should be formatted as follows:
        /// Filter String1 | Extension1 | Filter String2 | Extension2 | etc.
        /// Ex. "Measurement Assistant Task File|*.mxb"
        /// No pipe is required at the end.
        /// </remarks>
        protected override string FormatList
        {
            get
            {
                ThrowIfDisposed();

                // The resource format receives the extension as {0} and a newline character as
                // {1}.
                string filter = string.Format(
                    CultureInfo.InvariantCulture,
                    Resources.AssistantEditorFormatList,
                    ".mxb", EndLine);

                return filter;
            }
        }

        #endregion Properties
        #region Methods

        /// <summary>
        /// Processes the exception caught during the loading, saving, or pre-translating 
        /// processes. You can implement this interface to handle exceptions 
        /// in a generic way for every derived editor by showing a message box 
        /// to the user explaining how to fix the issue or file a bug report on 
        /// the Web.
        /// </summary>
        protected override void HandleException(Exception exception, string suggestion, NationalInstruments.MeasurementStudio.Interfaces80.ErrorType errorType)
        {
            ExceptionHandler.HandleException(this, exception, suggestion, errorType);
        }

        /// <summary>
        /// Called before the editor saves itself.
        /// </summary>
        /// <returns>Returns true if the document is able to be saved.</returns>
        protected override bool CanSave()
        {
            ThrowIfDisposed();

            // Saving is refused when no project is active, so a task file opened outside a project
            // cannot be committed.
            Project activeProject = ServiceProvider.GetService<IMsShell>(this, PublicResources.RepairOrReinstallMeasurementStudio).ActiveProject;
            if (activeProject == null)
            {
                return false;
            }

            IMsProjectHelper helper = ServiceProvider.GetService<IMsProjectHelper>(this, PublicResources.RepairOrReinstallMeasurementStudio);
            helper.Initialize(activeProject);

            // Only these project types require a Full edition licence; any other type skips the
            // licence dialog entirely.
            if ((helper.ProjectType == ProjectType.Json) ||
                (helper.ProjectType == ProjectType.CSharp) ||
                (helper.ProjectType == ProjectType.VisualBasic))
            {
                // The second argument is passed as false; the manager is disposed as soon as the
                // check returns.
                using (LicenseManager licenseManager = new LicenseManager(this, false))
                {
                    if (!licenseManager.CheckLicenseAndShowDialog(LicensedEdition.Full))
                    {
                        return false;
                    }
                }
            }

            if (_mxwTask == null)
            {
                return false;
            }

            // There are cases when the object gets directly saved without us being able to
            // block execution and prompt the user. We delegate to the editor factory to
            // handle this edge case.
            IMsGlobalDictionary globalDictionary = ServiceProvider.GetService<IMsGlobalDictionary>(this);
            // Absent key means a normal, non-forced commit.
            bool forceSave = false;
            if (globalDictionary.Contains(FORCE_SAVE))
            {
                // The stored value must be a bool, or this cast throws.
                forceSave = (bool)globalDictionary[FORCE_SAVE];
            }

            // Waits with no timeout (-1) for any running task execution to finish, so Commit never
            // sees a task mid-run; this can block the UI thread indefinitely.
            _mxwTask.WaitForExecutionComplete(-1);
            if (forceSave)
            {
                return _mxwTask.Commit(true);
            }
            else
            {
                return _mxwTask.Commit(false);
            }
        }

        /// <summary>
        /// Loads data from the specified fileName.
        /// </summary>
        /// <param name="fileName">The name of the file that the editor is opening.</param>
        protected override void LoadFile(string fileName)
        {
            // Validation runs before the disposed check, so a missing file is reported even on a
            // disposed editor.
            ParameterCheck.ValidateFileExists(fileName, "fileName");

            ThrowIfDisposed();

            // The file is read before the old task is disposed, so a read failure leaves the
            // previous task in place.
            _mxbFile = NationalInstruments.MeasurementStudio.AssistantFramework.MxbFile.CreateFromFile(fileName);

            if (_mxwTask != null)
            {
                _mxwTask.Dispose();
            }

            // The new task replaces the previous one, which was disposed just above, so only one
            // hosted task window exists at a time.
            _mxwTask = NationalInstruments.MeasurementStudio.AssistantFramework.MxwTask.CreateFromMxbFile(_mxbFile);
            // The task's editing window is parented to this control's handle; Handle forces the
            // window handle to be created if it does not exist yet.
            _mxwTask.Edit(this.Handle, true, false, false);
            // Sized immediately because SizeChanged may not fire again after load.
            _mxwTask.HostedWindow.Move(this.Top, this.Left, this.Width, this.Height);
        }

        /// <summary>
        /// Saves data to the specified file (fileName).
        /// </summary>
        /// <param name="fileName">The name of the file to which it should save.</param>
        protected override void SaveFile(string fileName)
        {
            ParameterCheck.ValidateNotEmpty(fileName, "fileName");

            ThrowIfDisposed();

            if (_mxwTask == null)
            {
                return;
            }

            // Only localmxb files can be exported to file. Server mxb top level folders 
            // only contain display preferences.
            if (_mxbFile.Type == MxbType.LocalMxb)
            {
                _mxbFile.SetBlob(_mxwTask.GetBlob());
            }

            // The file is written even for non-local types, keeping whatever blob it already
            // holds.
            _mxbFile.WriteFile(fileName);
        }

        #endregion Methods
        #region Event Handlers

        private void EditorPane_SizeChanged(object sender, EventArgs e)
        {
            ParameterCheck.NoValidation(sender, "sender");
            ParameterCheck.NoValidation(e, "e");
            ThrowIfDisposed();

            if (_mxwTask == null)
            {
                return;
            }

            _mxwTask.HostedWindow.Move(this.Top, this.Left, this.Width, this.Height);
            // Invalidating child controls too makes the hosted window repaint at its new size.
            this.Invalidate(true);
        }

        private void VSIPEditorControl_Paint(object sender, PaintEventArgs e)
        {
            // Exceptions must not escape a paint handler, so they are routed to the editor's
            // handler instead.
            try
            {
                ParameterCheck.NoValidation(sender, "sender");
                ParameterCheck.ValidateNotNull(e, "e");

                ThrowIfDisposed();

                // When loading succeeded, nothing is drawn here and the hosted task window covers
                // the control.
                if (this.LoadFailed)
                {
                    // Draw the load failed message if the load fails.
                    using (Brush awsBrush = new SolidBrush(Color.Black))
                    {
                        using (StringFormat stringFormat = new StringFormat())
                        {
                            using (Font awsFont = new Font(VSIPEditorControlPaintFont, VSIPEditorControlPaintFontSize, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0))))
                            {
                                stringFormat.Alignment = StringAlignment.Center;
                                stringFormat.LineAlignment = StringAlignment.Center;

                                e.Graphics.DrawString(Resources.EditorControl_MxbLoadErrorMessage, awsFont, awsBrush, e.ClipRectangle, stringFormat);
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                HandleException(exception, PublicResources.ContactNationalInstruments, ErrorType.Unexpected);
            }
        }

        #endregion Event Handlers
        #region MXA OCX WndProc Overrides

        /// <summary>
        /// Sequential layout so the fields line up with the native structure the sender passes
        /// through LParam.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct NiMaxAsyncPretranslateMsgInfo
        {
            public IntPtr msg;
            public uint result;
            public uint completeEvent;
        }

        private int _niMaxPretranslateMsg;
        private int _niMaxAsyncPretranslateMsg;
        private int _niMaxFrameReadyMsg;

        private const string MAX_PRETRANSLATE_MSG = "NIMaxPretranslateMsg";
        private const string MAX_ASYNC_PRETRANSLATE_MSG = "NIMaxAsyncPretranslateMsg";
        private const string MAX_FRAME_READY_MSG = "NiMaxFrameReady";

        private const uint WM_ACTIVATEAPP = 0x001C;

        /// <summary>
        /// Processes Windows messages.
        /// </summary>
        /// <param name="message"></param>
        protected override unsafe void WndProc(ref Message message)
        {
            ParameterCheck.NoValidation(message, "message");

            // Message processing for VSIP editors

            // NIMaxPretranslateMsg
            if (message.Msg == _niMaxPretranslateMsg)
            {
                // Answers the synchronous pretranslate query with the fixed value 3 and skips base
                // handling.
                message.Result = new IntPtr(3);
                return;
            }

            // NIMaxAsyncPretranslateMsg
            if (message.Msg == _niMaxAsyncPretranslateMsg)
            {
                // Do any necessary pre-translation at this point
                NiMaxAsyncPretranslateMsgInfo* pAsyncInfo = (NiMaxAsyncPretranslateMsgInfo*)message.LParam.ToPointer();
                // A null LParam carries no request, so it returns without signalling any
                // completion event.
                if (pAsyncInfo == null)
                {
                    return;
                }

                MSG* pMsg = (MSG*)(*pAsyncInfo).msg.ToPointer();

                // In the pre-translate event, this control must pretranslate from the
                // active component manager, or JIT accelerators will call queryStatus, which
                // could be catastrophic while loading a task.  Passing this control the heap
                // pointer to a msg struct ensures that it will be preprocessed on the UI 
                // thread; note that the pAsyncInfo is retained until this callback is
                // invoked, so it is safe to access during this pre-translation.
                Guid oleCompMgrClassId = new Guid(787979, 0, 0, 192, 0, 0, 0, 0, 0, 0, 70);
                IOleComponentManager spOleCompMgr = 
                    (IOleComponentManager)GetService(oleCompMgrClassId);

                if (spOleCompMgr == null)
                {
                    return;
                }

                IOleComponent spOleComp;
                // Asks the shell for its active component, whose pretranslation handles
                // accelerators for the message.
                spOleCompMgr.FGetActiveComponent(2, out spOleComp, null, 0);
                // Only an exact 1 from FPreTranslateMessage counts as handled; any other value
                // reports 0 to the sender.
                if (spOleComp.FPreTranslateMessage(new MSG[] { *pMsg }) == 1)
                {
                    (*pAsyncInfo).result = 1;
                }
                else
                {
                    (*pAsyncInfo).result = 0;
                }

                // Signals the sender waiting on this event that result has been filled in; every
                // path after the null checks must reach this call or the sender keeps waiting.
                NativeMethods.SetEvent((*pAsyncInfo).completeEvent);
                message.Result = IntPtr.Zero;

                return;
            }

            // NIMaxFrameReady
            if (message.Msg == _niMaxFrameReadyMsg)
            {
                // Without DTE there is no main window to notify, so the message is dropped.
                EnvDTE.DTE dte = (EnvDTE.DTE)GetService(typeof(EnvDTE.DTE));
                if (dte == null)
                {
                    return;
                }

                IntPtr hwndMainVS = dte.MainWindow.HWnd;
                // Sends WM_ACTIVATEAPP with wParam 1 to the Visual Studio main window, telling it
                // the application is being activated.
                NativeMethods.SendMessage(hwndMainVS, WM_ACTIVATEAPP, 1, 0);
                return;
            }

            // Any message not matched above gets default control processing.
            base.WndProc(ref message);
        }

		#endregion MXA OCX WndProc Overrides
    }
}
