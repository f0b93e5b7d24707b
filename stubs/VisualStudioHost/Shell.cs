// Stand-in for the IDE's shell services (its local registry, IVsShell, IVsUIShell, IVsRegisterEditors,
// IVsMonitorSelection, IVsSolution, IVsActivityLog, the task scheduler and the asynchronous service
// provider) and its window frames. Only the members the packages and their framework call do work;
// the others throw NotImplementedException.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell.Interop;
using IOleServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;

namespace VisualStudioHost
{
    public sealed partial class Host : ILocalRegistry4, IVsShell, IVsUIShell, IVsRegisterEditors, IVsMonitorSelection, IVsSolution, IVsActivityLog, IVsTaskSchedulerService, IVsTaskSchedulerService2,
        Microsoft.VisualStudio.Shell.IAsyncServiceProvider, Microsoft.VisualStudio.Shell.Interop.COMAsyncServiceProvider.IAsyncServiceProvider
    {
        private readonly Dictionary<uint, IVsShellPropertyEvents> _shellPropertySinks = new Dictionary<uint, IVsShellPropertyEvents>();
        private readonly Dictionary<int, object> _shellProperties = new Dictionary<int, object> { { (int)__VSSPROPID.VSSPROPID_Zombie, true } };
        private readonly Dictionary<uint, KeyValuePair<Guid, IVsEditorFactory>> _editors = new Dictionary<uint, KeyValuePair<Guid, IVsEditorFactory>>();
        private readonly Dictionary<uint, IVsSelectionEvents> _selectionSinks = new Dictionary<uint, IVsSelectionEvents>();
        private readonly Dictionary<uint, IVsSolutionEvents> _solutionSinks = new Dictionary<uint, IVsSolutionEvents>();

        /// <summary>
        /// The panes of the tool windows made so far; a command of a window's toolbar goes to its
        /// pane.
        /// </summary>
        private readonly List<Microsoft.VisualStudio.Shell.WindowPane> _toolWindows = new List<Microsoft.VisualStudio.Shell.WindowPane>();

        /// <summary>
        /// Gets or sets the pane of the tool window shown last.
        /// </summary>
        internal Microsoft.VisualStudio.Shell.WindowPane ActiveToolWindow { get; set; }

        /// <summary>
        /// The IDE's joinable task context, made on its user interface thread; the package framework
        /// keeps the first it gets for the life of the process.
        /// </summary>
        private static Microsoft.VisualStudio.Threading.JoinableTaskContext _joinableTaskContext;

        /// <summary>
        /// Sets a shell property and tells the packages listening for its changes.
        /// </summary>
        private void SetShellProperty(int propid, object value)
        {
            _shellProperties[propid] = value;
            foreach (IVsShellPropertyEvents sink in _shellPropertySinks.Values.ToList())
            {
                sink.OnShellPropertyChange(propid, value);
            }
        }

        #region ILocalRegistry

        /// <summary>
        /// Gets the key of the IDE's configuration in the machine's registry (see Machine.IdeKey).
        /// </summary>
        int ILocalRegistry4.GetLocalRegistryRootEx(uint dwRegType, out uint pdwRegRootHandle, out string pbstrRoot)
        {
            // The registry type is ignored here, so every kind of root comes back as the machine's
            // IDE key under the local machine handle. The IDE itself gives a current-user root
            // when user settings are asked for.
            pdwRegRootHandle = unchecked((uint)__VsLocalRegistryRootHandle.RegHandle_LocalMachine);
            pbstrRoot = Machine.IdeKey;
            return VSConstants.S_OK;
        }

        int ILocalRegistry4.RegisterClassObject(ref Guid rclsid, out uint pdwCookie) => throw new NotImplementedException();
        int ILocalRegistry4.RevokeClassObject(uint dwCookie) => throw new NotImplementedException();
        int ILocalRegistry4.RegisterInterface(ref Guid riid) => throw new NotImplementedException();

        #endregion

        #region IVsShell

        int IVsShell.GetProperty(int propid, out object pvar)
        {
            // Only properties stored through SetShellProperty or set up in the field's initializer
            // are answered here. Any other property gives E_NOTIMPL, while the IDE's shell answers
            // many more, such as its install directory. The zombie flag starts out true and
            // changes only when SetShellProperty is called for it.
            return _shellProperties.TryGetValue(propid, out pvar) ? VSConstants.S_OK : VSConstants.E_NOTIMPL;
        }

        int IVsShell.AdviseShellPropertyChanges(IVsShellPropertyEvents pSink, out uint pdwCookie)
        {
            pdwCookie = ++_nextCookie;
            _shellPropertySinks[pdwCookie] = pSink;
            return VSConstants.S_OK;
        }

        int IVsShell.UnadviseShellPropertyChanges(uint dwCookie)
        {
            return _shellPropertySinks.Remove(dwCookie) ? VSConstants.S_OK : VSConstants.E_INVALIDARG;
        }

        int IVsShell.GetPackageEnum(out IEnumPackages ppenum) => throw new NotImplementedException();
        int IVsShell.SetProperty(int propid, object var) => throw new NotImplementedException();
        int IVsShell.AdviseBroadcastMessages(IVsBroadcastMessageEvents pSink, out uint pdwCookie) => throw new NotImplementedException();
        int IVsShell.UnadviseBroadcastMessages(uint dwCookie) => throw new NotImplementedException();
        int IVsShell.LoadPackage(ref Guid guidPackage, out IVsPackage ppPackage) => throw new NotImplementedException();
        int IVsShell.LoadPackageString(ref Guid guidPackage, uint resid, out string pbstrOut) => throw new NotImplementedException();
        int IVsShell.LoadUILibrary(ref Guid guidPackage, uint dwExFlags, out IntPtr phinstOut) => throw new NotImplementedException();
        int IVsShell.IsPackageInstalled(ref Guid guidPackage, out int pfInstalled) => throw new NotImplementedException();
        int IVsShell.IsPackageLoaded(ref Guid guidPackage, out IVsPackage ppPackage) => throw new NotImplementedException();

        #endregion

        #region IVsUIShell

        /// <summary>
        /// The dialogs the packages show are owned by the main window.
        /// </summary>
        int IVsUIShell.GetDialogOwnerHwnd(out IntPtr phwnd)
        {
            phwnd = MainWindow.Handle;
            return VSConstants.S_OK;
        }

        int IVsUIShell.CreateToolWindow(uint grfCTW, uint dwToolWindowId, object punkTool, ref Guid rclsidTool, ref Guid rguidPersistenceSlot, ref Guid rguidAutoActivate, IOleServiceProvider psp, string pszCaption, int[] pfDefaultPosition, out IVsWindowFrame ppWindowFrame)
        {
            // The frame ignores the creation flags, the tool window id, the persistence slot and
            // the default position. Its window is made only when Show is first called, and it is a
            // separate form owned by the main window rather than a window docked in the IDE.
            ppWindowFrame = new WindowFrame(this, (Microsoft.VisualStudio.Shell.WindowPane)punkTool, pszCaption);
            _toolWindows.Add((Microsoft.VisualStudio.Shell.WindowPane)punkTool);
            return ((IVsWindowPane)punkTool).SetSite(this);
        }

        int IVsUIShell.GetToolWindowEnum(out IEnumWindowFrames ppenum) => throw new NotImplementedException();
        int IVsUIShell.GetDocumentWindowEnum(out IEnumWindowFrames ppenum) => throw new NotImplementedException();
        int IVsUIShell.FindToolWindow(uint grfFTW, ref Guid rguidPersistenceSlot, out IVsWindowFrame ppWindowFrame) => throw new NotImplementedException();
        int IVsUIShell.CreateDocumentWindow(uint grfCDW, string pszMkDocument, IVsUIHierarchy pUIH, uint itemid, IntPtr punkDocView, IntPtr punkDocData, ref Guid rguidEditorType, string pszPhysicalView, ref Guid rguidCmdUI, IOleServiceProvider psp, string pszOwnerCaption, string pszEditorCaption, int[] pfDefaultPosition, out IVsWindowFrame ppWindowFrame) => throw new NotImplementedException();
        int IVsUIShell.SetErrorInfo(int hr, string pszDescription, uint dwReserved, string pszHelpKeyword, string pszSource) => throw new NotImplementedException();
        int IVsUIShell.ReportErrorInfo(int hr) => throw new NotImplementedException();
        int IVsUIShell.EnableModeless(int fEnable) => throw new NotImplementedException();
        int IVsUIShell.SaveDocDataToFile(VSSAVEFLAGS grfSave, object pPersistFile, string pszUntitledPath, out string pbstrDocumentNew, out int pfCanceled) => throw new NotImplementedException();
        int IVsUIShell.SetupToolbar(IntPtr hwnd, IVsToolWindowToolbar ptwt, out IVsToolWindowToolbarHost pptwth) => throw new NotImplementedException();
        int IVsUIShell.SetForegroundWindow() => throw new NotImplementedException();
        int IVsUIShell.TranslateAcceleratorAsACmd(MSG[] pMsg) => throw new NotImplementedException();
        int IVsUIShell.UpdateCommandUI(int fImmediateUpdate) => throw new NotImplementedException();
        int IVsUIShell.UpdateDocDataIsDirtyFeedback(uint docCookie, int fDirty) => throw new NotImplementedException();
        int IVsUIShell.RefreshPropertyBrowser(int dispid) => throw new NotImplementedException();
        int IVsUIShell.SetWaitCursor() => throw new NotImplementedException();
        int IVsUIShell.PostExecCommand(ref Guid pguidCmdGroup, uint nCmdID, uint nCmdexecopt, ref object pvaIn) => throw new NotImplementedException();
        int IVsUIShell.ShowContextMenu(uint dwCompRole, ref Guid rclsidActive, int nMenuId, POINTS[] pos, IOleCommandTarget pCmdTrgtActive) => throw new NotImplementedException();
        int IVsUIShell.ShowMessageBox(uint dwCompRole, ref Guid rclsidComp, string pszTitle, string pszText, string pszHelpFile, uint dwHelpContextID, OLEMSGBUTTON msgbtn, OLEMSGDEFBUTTON msgdefbtn, OLEMSGICON msgicon, int fSysAlert, out int pnResult) => throw new NotImplementedException();
        int IVsUIShell.SetMRUComboText(ref Guid pguidCmdGroup, uint dwCmdID, string lpszText, int fAddToList) => throw new NotImplementedException();
        int IVsUIShell.SetToolbarVisibleInFullScreen(Guid[] pguidCmdGroup, uint dwToolbarId, int fVisibleInFullScreen) => throw new NotImplementedException();
        int IVsUIShell.FindToolWindowEx(uint grfFTW, ref Guid rguidPersistenceSlot, uint dwToolWinId, out IVsWindowFrame ppWindowFrame) => throw new NotImplementedException();
        int IVsUIShell.GetAppName(out string pbstrAppName) => throw new NotImplementedException();
        int IVsUIShell.GetVSSysColor(VSSYSCOLOR dwSysColIndex, out uint pdwRGBval) => throw new NotImplementedException();
        int IVsUIShell.SetMRUComboTextW(Guid[] pguidCmdGroup, uint dwCmdID, string pwszText, int fAddToList) => throw new NotImplementedException();
        int IVsUIShell.PostSetFocusMenuCommand(ref Guid pguidCmdGroup, uint nCmdID) => throw new NotImplementedException();
        int IVsUIShell.GetCurrentBFNavigationItem(out IVsWindowFrame ppWindowFrame, out string pbstrData, out object ppunk) => throw new NotImplementedException();
        int IVsUIShell.AddNewBFNavigationItem(IVsWindowFrame pWindowFrame, string bstrData, object punk, int fReplaceCurrent) => throw new NotImplementedException();
        int IVsUIShell.OnModeChange(DBGMODE dbgmodeNew) => throw new NotImplementedException();
        int IVsUIShell.GetErrorInfo(out string pbstrErrText) => throw new NotImplementedException();
        int IVsUIShell.GetOpenFileNameViaDlg(VSOPENFILENAMEW[] pOpenFileName) => throw new NotImplementedException();
        int IVsUIShell.GetSaveFileNameViaDlg(VSSAVEFILENAMEW[] pSaveFileName) => throw new NotImplementedException();
        int IVsUIShell.GetDirectoryViaBrowseDlg(VSBROWSEINFOW[] pBrowse) => throw new NotImplementedException();
        int IVsUIShell.CenterDialogOnWindow(IntPtr hwndDialog, IntPtr hwndParent) => throw new NotImplementedException();
        int IVsUIShell.GetPreviousBFNavigationItem(out IVsWindowFrame ppWindowFrame, out string pbstrData, out object ppunk) => throw new NotImplementedException();
        int IVsUIShell.GetNextBFNavigationItem(out IVsWindowFrame ppWindowFrame, out string pbstrData, out object ppunk) => throw new NotImplementedException();
        int IVsUIShell.GetURLViaDlg(string pszDlgTitle, string pszStaticLabel, string pszHelpTopic, out string pbstrURL) => throw new NotImplementedException();
        int IVsUIShell.RemoveAdjacentBFNavigationItem(RemoveBFDirection rdDir) => throw new NotImplementedException();
        int IVsUIShell.RemoveCurrentNavigationDupes(RemoveBFDirection rdDir) => throw new NotImplementedException();

        #endregion

        #region IVsRegisterEditors

        /// <summary>
        /// Keeps the editor factory and sites it on the IDE.
        /// </summary>
        int IVsRegisterEditors.RegisterEditor(ref Guid rguidEditor, IVsEditorFactory pVsPF, out uint pdwCookie)
        {
            pdwCookie = ++_nextCookie;
            _editors[pdwCookie] = new KeyValuePair<Guid, IVsEditorFactory>(rguidEditor, pVsPF);
            return pVsPF.SetSite(this);
        }

        int IVsRegisterEditors.UnregisterEditor(uint dwCookie)
        {
            KeyValuePair<Guid, IVsEditorFactory> editor;
            if (!_editors.TryGetValue(dwCookie, out editor))
            {
                return VSConstants.E_INVALIDARG;
            }
            _editors.Remove(dwCookie);
            return editor.Value.Close();
        }

        #endregion

        #region IVsMonitorSelection

        /// <summary>
        /// Gets the hierarchy and item of the solution explorer's selection, or none.
        /// </summary>
        int IVsMonitorSelection.GetCurrentSelection(out IntPtr ppHier, out uint pitemid, out IVsMultiItemSelect ppMIS, out IntPtr ppSC)
        {
            IVsHierarchy hierarchy;
            SelectedHierarchy(out hierarchy, out pitemid);
            // Only a single hierarchy and item are reported. The multi-item selection is always
            // null and the selection container is always zero, whereas the IDE can hand back both
            // for the active window.
            ppHier = hierarchy == null ? IntPtr.Zero : System.Runtime.InteropServices.Marshal.GetIUnknownForObject(hierarchy);
            ppMIS = null;
            ppSC = IntPtr.Zero;
            return VSConstants.S_OK;
        }

        /// <summary>
        /// Gets the project hierarchy and item of the solution explorer's selection, or none.
        /// </summary>
        private void SelectedHierarchy(out IVsHierarchy hierarchy, out uint itemid)
        {
            ExplorerNode selected = ((Explorer)Dte.ToolWindows).Selected;
            ProjectItemModel item = selected == null ? null : selected.Object as ProjectItemModel;
            IVsHierarchy project = item != null ? (ProjectFile)item.ContainingProject : selected == null ? null : selected.Object as IVsHierarchy;
            hierarchy = project;
            itemid = item != null ? item.Id : project != null ? VSConstants.VSITEMID_ROOT : VSConstants.VSITEMID_NIL;
        }

        int IVsMonitorSelection.AdviseSelectionEvents(IVsSelectionEvents pSink, out uint pdwCookie)
        {
            pdwCookie = ++_nextCookie;
            _selectionSinks[pdwCookie] = pSink;
            return VSConstants.S_OK;
        }

        int IVsMonitorSelection.UnadviseSelectionEvents(uint dwCookie)
        {
            return _selectionSinks.Remove(dwCookie) ? VSConstants.S_OK : VSConstants.E_INVALIDARG;
        }

        int IVsMonitorSelection.GetCurrentElementValue(uint elementid, out object pvarValue) => throw new NotImplementedException();
        int IVsMonitorSelection.GetCmdUIContextCookie(ref Guid rguidCmdUI, out uint pdwCmdUICookie) => throw new NotImplementedException();
        int IVsMonitorSelection.IsCmdUIContextActive(uint dwCmdUICookie, out int pfActive) => throw new NotImplementedException();
        int IVsMonitorSelection.SetCmdUIContext(uint dwCmdUICookie, int fActive) => throw new NotImplementedException();

        #endregion

        #region IVsSolution

        int IVsSolution.GetProjectEnum(uint grfEnumFlags, ref Guid rguidEnumOnlyThisType, out IEnumHierarchies ppenum) => throw new NotImplementedException();
        int IVsSolution.CreateProject(ref Guid rguidProjectType, string lpszMoniker, string lpszLocation, string lpszName, uint grfCreateFlags, ref Guid iidProject, out IntPtr ppProject) => throw new NotImplementedException();
        int IVsSolution.GenerateUniqueProjectName(string lpszRoot, out string pbstrProjectName) => throw new NotImplementedException();
        int IVsSolution.GetProjectOfGuid(ref Guid rguidProjectID, out IVsHierarchy ppHierarchy) => throw new NotImplementedException();
        int IVsSolution.GetGuidOfProject(IVsHierarchy pHierarchy, out Guid pguidProjectID) => throw new NotImplementedException();
        int IVsSolution.GetSolutionInfo(out string pbstrSolutionDirectory, out string pbstrSolutionFile, out string pbstrUserOptsFile) => throw new NotImplementedException();
        int IVsSolution.AdviseSolutionEvents(IVsSolutionEvents pSink, out uint pdwCookie)
        {
            pdwCookie = ++_nextCookie;
            _solutionSinks[pdwCookie] = pSink;
            return VSConstants.S_OK;
        }

        int IVsSolution.UnadviseSolutionEvents(uint dwCookie)
        {
            return _solutionSinks.Remove(dwCookie) ? VSConstants.S_OK : VSConstants.E_INVALIDARG;
        }

        int IVsSolution.SaveSolutionElement(uint grfSaveOpts, IVsHierarchy pHier, uint docCookie) => throw new NotImplementedException();
        int IVsSolution.CloseSolutionElement(uint grfCloseOpts, IVsHierarchy pHier, uint docCookie) => throw new NotImplementedException();
        int IVsSolution.GetProjectOfProjref(string pszProjref, out IVsHierarchy ppHierarchy, out string pbstrUpdatedProjref, VSUPDATEPROJREFREASON[] puprUpdateReason) => throw new NotImplementedException();
        int IVsSolution.GetProjrefOfProject(IVsHierarchy pHierarchy, out string pbstrProjref) => throw new NotImplementedException();
        int IVsSolution.GetProjectInfoOfProjref(string pszProjref, int propid, out object pvar) => throw new NotImplementedException();
        int IVsSolution.AddVirtualProject(IVsHierarchy pHierarchy, uint grfAddVPFlags) => throw new NotImplementedException();
        int IVsSolution.GetItemOfProjref(string pszProjref, out IVsHierarchy ppHierarchy, out uint pitemid, out string pbstrUpdatedProjref, VSUPDATEPROJREFREASON[] puprUpdateReason) => throw new NotImplementedException();
        int IVsSolution.GetProjrefOfItem(IVsHierarchy pHierarchy, uint itemid, out string pbstrProjref) => throw new NotImplementedException();
        int IVsSolution.GetItemInfoOfProjref(string pszProjref, int propid, out object pvar) => throw new NotImplementedException();
        /// <summary>
        /// Opens the solution as the IDE does: each project is opened, then the solution's
        /// background load completes; the solution's listeners hear of each.
        /// </summary>
        private void OpenSolution()
        {
            foreach (IVsHierarchy project in Dte.Solution.Projects)
            {
                foreach (IVsSolutionEvents sink in _solutionSinks.Values.ToList())
                {
                    sink.OnAfterOpenProject(project, 0);
                }
            }
            foreach (IVsSolutionLoadEvents sink in _solutionSinks.Values.OfType<IVsSolutionLoadEvents>().ToList())
            {
                sink.OnAfterBackgroundSolutionLoadComplete();
            }
            Transcript.Add("solution loaded: " + Dte.Solution.Count + " projects");
        }

        int IVsSolution.GetProjectOfUniqueName(string pszUniqueName, out IVsHierarchy ppHierarchy)
        {
            ppHierarchy = Dte.Solution.Projects.Cast<EnvDTE.Project>().FirstOrDefault(p => p.UniqueName == pszUniqueName) as IVsHierarchy;
            return ppHierarchy == null ? VSConstants.E_INVALIDARG : VSConstants.S_OK;
        }

        int IVsSolution.GetUniqueNameOfProject(IVsHierarchy pHierarchy, out string pbstrUniqueName) => throw new NotImplementedException();
        int IVsSolution.GetProperty(int propid, out object pvar) => throw new NotImplementedException();
        int IVsSolution.SetProperty(int propid, object var) => throw new NotImplementedException();
        int IVsSolution.OpenSolutionFile(uint grfOpenOpts, string pszFilename) => throw new NotImplementedException();
        int IVsSolution.QueryEditSolutionFile(out uint pdwEditResult) => throw new NotImplementedException();
        int IVsSolution.CreateSolution(string lpszLocation, string lpszName, uint grfCreateFlags) => throw new NotImplementedException();
        int IVsSolution.GetProjectFactory(uint dwReserved, Guid[] pguidProjectType, string pszMkProject, out IVsProjectFactory ppProjectFactory) => throw new NotImplementedException();
        int IVsSolution.GetProjectTypeGuid(uint dwReserved, string pszMkProject, out Guid pguidProjectType) => throw new NotImplementedException();
        int IVsSolution.OpenSolutionViaDlg(string pszStartDirectory, int fDefaultToAllProjectsFilter) => throw new NotImplementedException();
        int IVsSolution.AddVirtualProjectEx(IVsHierarchy pHierarchy, uint grfAddVPFlags, ref Guid rguidProjectID) => throw new NotImplementedException();
        int IVsSolution.QueryRenameProject(IVsProject pProject, string pszMkOldName, string pszMkNewName, uint dwReserved, out int pfRenameCanContinue) => throw new NotImplementedException();
        int IVsSolution.OnAfterRenameProject(IVsProject pProject, string pszMkOldName, string pszMkNewName, uint dwReserved) => throw new NotImplementedException();
        int IVsSolution.RemoveVirtualProject(IVsHierarchy pHierarchy, uint grfRemoveVPFlags) => throw new NotImplementedException();
        int IVsSolution.CreateNewProjectViaDlg(string pszExpand, string pszSelect, uint dwReserved) => throw new NotImplementedException();
        int IVsSolution.GetVirtualProjectFlags(IVsHierarchy pHierarchy, out uint pgrfAddVPFlags) => throw new NotImplementedException();
        int IVsSolution.GenerateNextDefaultProjectName(string pszBaseName, string pszLocation, out string pbstrProjectName) => throw new NotImplementedException();
        int IVsSolution.GetProjectFilesInSolution(uint grfGetOpts, uint cProjects, string[] rgbstrProjectNames, out uint pcProjectsFetched) => throw new NotImplementedException();
        int IVsSolution.CanCreateNewProjectAtLocation(int fCreateNewSolution, string pszFullProjectFilePath, out int pfCanCreate) => throw new NotImplementedException();

        #endregion

        #region IVsActivityLog

        /// <summary>
        /// Writes the entry to the activity log, a file of the machine.
        /// </summary>
        int IVsActivityLog.LogEntry(uint actType, string pszSource, string pszDescription)
        {
            // Every entry type is appended as one line of plain text to a file in the machine
            // folder. The IDE keeps its activity log as XML and writes information entries only
            // when it was started with logging turned on.
            System.IO.File.AppendAllText(System.IO.Path.Combine(Machine.Folder, "ActivityLog.txt"), (__ACTIVITYLOG_ENTRYTYPE)actType + " " + pszSource + ": " + pszDescription + Environment.NewLine);
            return VSConstants.S_OK;
        }

        int IVsActivityLog.LogEntryGuid(uint actType, string pszSource, string pszDescription, Guid guid) => throw new NotImplementedException();
        int IVsActivityLog.LogEntryHr(uint actType, string pszSource, string pszDescription, int hr) => throw new NotImplementedException();
        int IVsActivityLog.LogEntryGuidHr(uint actType, string pszSource, string pszDescription, Guid guid, int hr) => throw new NotImplementedException();
        int IVsActivityLog.LogEntryPath(uint actType, string pszSource, string pszDescription, string pszPath) => throw new NotImplementedException();
        int IVsActivityLog.LogEntryGuidPath(uint actType, string pszSource, string pszDescription, Guid guid, string pszPath) => throw new NotImplementedException();
        int IVsActivityLog.LogEntryHrPath(uint actType, string pszSource, string pszDescription, int hr, string pszPath) => throw new NotImplementedException();
        int IVsActivityLog.LogEntryGuidHrPath(uint actType, string pszSource, string pszDescription, Guid guid, int hr, string pszPath) => throw new NotImplementedException();

        #endregion

        #region IAsyncServiceProvider

        System.Threading.Tasks.Task<object> Microsoft.VisualStudio.Shell.IAsyncServiceProvider.GetServiceAsync(Type serviceType) => throw new NotImplementedException();
        IVsTask Microsoft.VisualStudio.Shell.Interop.COMAsyncServiceProvider.IAsyncServiceProvider.QueryServiceAsync(ref Guid guidService) => throw new NotImplementedException();

        #endregion

        #region IVsTaskSchedulerService

        /// <summary>
        /// Gets the IDE's joinable task context, the singleton that ThreadHelper hands to the packages.
        /// </summary>
        object IVsTaskSchedulerService2.GetAsyncTaskContext()
        {
#pragma warning disable VSSDK005 // The IDE makes the singleton.
            // The context is made lazily on whichever thread first asks for it, and the
            // JoinableTaskContext constructor takes that thread as the main thread. In the IDE,
            // the context already exists on the UI thread before any package asks, so this works
            // the same only if the first call comes from the host's UI thread.
            return _joinableTaskContext ?? (_joinableTaskContext = new Microsoft.VisualStudio.Threading.JoinableTaskContext());
#pragma warning restore VSSDK005
        }

        object IVsTaskSchedulerService2.GetTaskScheduler(uint context) => throw new NotImplementedException();
        IVsTask IVsTaskSchedulerService.CreateTask(uint context, IVsTaskBody pTaskBody) => throw new NotImplementedException();
        IVsTask IVsTaskSchedulerService.CreateTaskEx(uint context, uint options, IVsTaskBody pTaskBody, object pAsyncState) => throw new NotImplementedException();
        IVsTask IVsTaskSchedulerService.ContinueWhenAllCompleted(uint context, uint dwTasks, IVsTask[] pDependentTasks, IVsTaskBody pTaskBody) => throw new NotImplementedException();
        IVsTask IVsTaskSchedulerService.ContinueWhenAllCompletedEx(uint context, uint dwTasks, IVsTask[] pDependentTasks, uint options, IVsTaskBody pTaskBody, object pAsyncState) => throw new NotImplementedException();
        IVsTaskCompletionSource IVsTaskSchedulerService.CreateTaskCompletionSource() => throw new NotImplementedException();
        IVsTaskCompletionSource IVsTaskSchedulerService.CreateTaskCompletionSourceEx(uint options, object AsyncState) => throw new NotImplementedException();

        #endregion
    }

    /// <summary>
    /// The frame of a tool window: showing it shows the window's pane in a window of its own. It
    /// holds the properties set on it and hosts the window's toolbar.
    /// </summary>
    internal sealed class WindowFrame : IVsWindowFrame, IVsWindowFrame2, IVsToolWindowToolbarHost3
    {
        private readonly Host _host;
        private readonly Microsoft.VisualStudio.Shell.WindowPane _pane;
        private readonly Dictionary<int, object> _properties = new Dictionary<int, object>();
        private readonly Dictionary<uint, IVsWindowFrameNotify> _notifySinks = new Dictionary<uint, IVsWindowFrameNotify>();
        private uint _nextCookie;
        private Form _window;

        public WindowFrame(Host host, Microsoft.VisualStudio.Shell.WindowPane pane, string caption)
        {
            _host = host;
            _pane = pane;
            _properties[(int)__VSFPROPID.VSFPROPID_Caption] = caption;
        }

        private string Caption
        {
            get { return (string)_properties[(int)__VSFPROPID.VSFPROPID_Caption]; }
        }

        public int Show()
        {
            if (_window == null)
            {
                _window = new Form { Text = Caption, Owner = _host.MainWindow, ShowInTaskbar = false };
                Control content = (Control)_pane.Window;
                content.Dock = DockStyle.Fill;
                _window.Controls.Add(content);
            }
            _window.Show();
            _host.ActiveToolWindow = _pane;
            _host.Transcript.Add("tool window shown: " + Caption);
            foreach (IVsWindowFrameNotify sink in _notifySinks.Values.ToList())
            {
                // Listeners hear only FRAMESHOW_WinShown, and they hear it on every Show,
                // including when the window was already visible. The IDE also reports hiding,
                // closing, docking and other frame changes, which this frame never raises.
                sink.OnShow((int)__FRAMESHOW.FRAMESHOW_WinShown);
            }
            return VSConstants.S_OK;
        }

        public int Advise(IVsWindowFrameNotify pNotify, out uint pdwCookie)
        {
            pdwCookie = ++_nextCookie;
            _notifySinks[pdwCookie] = pNotify;
            return VSConstants.S_OK;
        }

        public int Unadvise(uint dwCookie)
        {
            return _notifySinks.Remove(dwCookie) ? VSConstants.S_OK : VSConstants.E_INVALIDARG;
        }

        int IVsWindowFrame2.ActivateOwnerDockedWindow() => throw new NotImplementedException();

        public int IsVisible()
        {
            return _window != null && _window.Visible ? VSConstants.S_OK : VSConstants.S_FALSE;
        }

        public int SetProperty(int propid, object var)
        {
            _properties[propid] = var;
            return VSConstants.S_OK;
        }

        /// <summary>
        /// Gets a property set on the frame, or its toolbar host (the frame itself).
        /// </summary>
        public int GetProperty(int propid, out object pvar)
        {
            if (propid == (int)__VSFPROPID.VSFPROPID_ToolbarHost)
            {
                pvar = this;
                return VSConstants.S_OK;
            }
            return _properties.TryGetValue(propid, out pvar) ? VSConstants.S_OK : VSConstants.E_NOTIMPL;
        }

        /// <summary>
        /// Shows the window's toolbar, the command bar its package's command table defines.
        /// </summary>
        int IVsToolWindowToolbarHost3.AddToolbar3(VSTWT_LOCATION dwLoc, ref Guid pguid, uint dwId, Microsoft.VisualStudio.OLE.Interop.IDropTarget pDropTarget, IOleCommandTarget pCommandTarget)
        {
            // No toolbar is built or drawn: the call is only written to the transcript, and the
            // command target and drop target are ignored. The IDE would create the toolbar from
            // the package's command table and send its commands to that target.
            _host.Transcript.Add("tool window toolbar: " + pguid + ":" + dwId);
            return VSConstants.S_OK;
        }

        int IVsWindowFrame.Hide() => throw new NotImplementedException();
        int IVsWindowFrame.ShowNoActivate() => throw new NotImplementedException();
        int IVsWindowFrame.CloseFrame(uint grfSaveOptions) => throw new NotImplementedException();
        int IVsWindowFrame.SetFramePos(VSSETFRAMEPOS dwSFP, ref Guid rguidRelativeTo, int x, int y, int cx, int cy) => throw new NotImplementedException();
        int IVsWindowFrame.GetFramePos(VSSETFRAMEPOS[] pdwSFP, out Guid pguidRelativeTo, out int px, out int py, out int pcx, out int pcy) => throw new NotImplementedException();
        int IVsWindowFrame.GetGuidProperty(int propid, out Guid pguid) => throw new NotImplementedException();
        int IVsWindowFrame.SetGuidProperty(int propid, ref Guid rguid) => throw new NotImplementedException();
        int IVsWindowFrame.QueryViewInterface(ref Guid riid, out IntPtr ppv) => throw new NotImplementedException();
        int IVsWindowFrame.IsOnScreen(out int pfOnScreen) => throw new NotImplementedException();
        int IVsToolWindowToolbarHost3.AddToolbar(VSTWT_LOCATION dwLoc, ref Guid pguid, uint dwId) => throw new NotImplementedException();
        int IVsToolWindowToolbarHost3.BorderChanged() => throw new NotImplementedException();
        int IVsToolWindowToolbarHost3.ShowHideToolbar(ref Guid pguid, uint dwId, int fShow) => throw new NotImplementedException();
        int IVsToolWindowToolbarHost3.ProcessMouseActivation(IntPtr hwnd, uint msg, IntPtr wp, IntPtr lp) => throw new NotImplementedException();
        int IVsToolWindowToolbarHost3.ForceUpdateUI() => throw new NotImplementedException();
        int IVsToolWindowToolbarHost3.ProcessMouseActivationModal(IntPtr hwnd, uint msg, IntPtr wp, IntPtr lp, out IntPtr plResult) => throw new NotImplementedException();
        int IVsToolWindowToolbarHost3.Close(uint dwReserved) => throw new NotImplementedException();
        int IVsToolWindowToolbarHost3.Show(uint dwReserved) => throw new NotImplementedException();
        int IVsToolWindowToolbarHost3.Hide(uint dwReserved) => throw new NotImplementedException();
        int IVsToolWindowToolbarHost.AddToolbar(VSTWT_LOCATION dwLoc, ref Guid pguid, uint dwId) => throw new NotImplementedException();
        int IVsToolWindowToolbarHost.BorderChanged() => throw new NotImplementedException();
        int IVsToolWindowToolbarHost.ShowHideToolbar(ref Guid pguid, uint dwId, int fShow) => throw new NotImplementedException();
        int IVsToolWindowToolbarHost.ProcessMouseActivation(IntPtr hwnd, uint msg, IntPtr wp, IntPtr lp) => throw new NotImplementedException();
        int IVsToolWindowToolbarHost.ForceUpdateUI() => throw new NotImplementedException();
        int IVsToolWindowToolbarHost.ProcessMouseActivationModal(IntPtr hwnd, uint msg, IntPtr wp, IntPtr lp, out IntPtr plResult) => throw new NotImplementedException();
        int IVsToolWindowToolbarHost.Close(uint dwReserved) => throw new NotImplementedException();
        int IVsToolWindowToolbarHost.Show(uint dwReserved) => throw new NotImplementedException();
        int IVsToolWindowToolbarHost.Hide(uint dwReserved) => throw new NotImplementedException();
    }
}
