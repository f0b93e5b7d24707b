using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.ComponentModel.Design;
using System.Windows.Forms;
using EnvDTE;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using VsUtilities = NationalInstruments.MeasurementStudio.VisualStudio.Shell.VsUtilities;
using ToolWindowBase = NationalInstruments.MeasurementStudio.VisualStudio.Shell.ToolWindow;
using IMsParameterAssistantProvider = NationalInstruments.MeasurementStudio.Interfaces80.IMsParameterAssistantProvider;
using IMsParamterAssistantProviderPropertyDescriptor = NationalInstruments.MeasurementStudio.Interfaces80.IMsParamterAssistantProviderPropertyDescriptor;
using IMsHelp = NationalInstruments.MeasurementStudio.Interfaces80.IMsHelp;
using IMsShell = NationalInstruments.MeasurementStudio.Interfaces80.IMsShell;
using ProjectType = NationalInstruments.MeasurementStudio.Interfaces80.ProjectType;
using ErrorType = NationalInstruments.MeasurementStudio.Interfaces80.ErrorType;
using IMsDotNETProjectHelper = NationalInstruments.MeasurementStudio.Interfaces80.IMsDotNETProjectHelper;
using IMsProjectHelper = NationalInstruments.MeasurementStudio.Interfaces80.IMsProjectHelper;
using IMsVCProjectHelper2008 = NationalInstruments.MeasurementStudio.Interfaces86.IMsVCProjectHelper2008;

namespace NationalInstruments.MeasurementStudio.Tools.ParameterAssistant
{
    /// <summary>
    /// This class implements the tool window exposed by this package and hosts a user control.
    /// </summary>
    /// <remarks>
    /// In VS9 Shell, the toolwindow needs to sink the events.
    /// </remarks>
    [Guid("68da684d-945a-4f3c-9007-aae17d0d07b4")]
    partial class ToolWindow : ToolWindowBase, IVsSelectionEvents, IVsSolutionEvents
    {
        /// <summary>
        /// Represents a combination of a menu item with environment setting.
        /// </summary>
        private class FilterMenuItem
        {
            /// <summary>
            /// The item keeps its own checked state apart from the command's. DisableMenu clears
            /// the command's check mark while providers reload, and EnableMenu restores it from
            /// this value.
            /// </summary>
            private OleMenuCommand _oleMenuCommand;
            private bool _checked = false;
            private List<IMsParameterAssistantProvider> _providers = new List<IMsParameterAssistantProvider>();

            public FilterMenuItem(OleMenuCommand oleMenuCommand)
            {
                ParameterCheck.ValidateNotNull(oleMenuCommand, "oleMenuCommand");

                _oleMenuCommand = oleMenuCommand;
            }

            public bool Checked
            {
                get
                {
                    return _checked;
                }
                set
                {
                    // Writing the field and the command together keeps both in step. Code that
                    // sets only the command's Checked would leave this value stale, and EnableMenu
                    // would later overwrite the command from it.
                    _checked = value;
                    _oleMenuCommand.Checked = value;
                }
            }

            public List<IMsParameterAssistantProvider> Providers
            {
                get { return _providers; }
            }

            public OleMenuCommand OleMenuCommand
            {
                get
                {
                    return _oleMenuCommand;
                }
            }
        }

        #region Member Data

        private const int NumRecentProjectItems = 10;
        private const string WebCommand = "View.ShowWebBrowser";
        private const string ViewCodeCommand = "View.ViewCode";

        private AssistantControl _assistantControl;
        private OleMenuCommand _refreshMenuCmd;
        private OleMenuCommand _writeMenuCmd;
        private OleMenuCommand _helpMenuCmd;
        private Dictionary<String, FilterMenuItem> _filterMenuItems = new Dictionary<String, FilterMenuItem>();
        private uint _selectionEventsCookie;
        private uint _solutionEventsCookie;
        private Project _currentProject;
        private VSLangProj.ReferencesEvents _referencesEvents;
        private bool _refreshMenuCalled;
        private bool _toolWindowCreated;
        private Package _package;
        #endregion

        #region Constructors

        /// <summary>
        /// Standard constructor for the tool window.
        /// </summary>
        public ToolWindow()
        {
            // ProviderLoader.ProvidersLoaded is a static event, so it keeps a reference to this
            // window until Dispose removes the handler.
            ProviderLoader.ProvidersLoaded += new EventHandler<ProviderLoader.ProvidersLoadedEventArgs>(OnProvidersLoaded);

            Caption = Resources.ToolWindowCaption;

            BitmapResourceID = 300;
            BitmapIndex = 1;

            _assistantControl = Control as AssistantControl;
            _assistantControl.Grid.SelectedGridItemChanged += new SelectedGridItemChangedEventHandler(OnParamsGridItemChanged);
            ToolBar = new System.ComponentModel.Design.CommandID(GuidList.cmdSet, 4129);
        }

        #endregion

        #region Properties

        public Package ParameterAssistantPackage
        {
            get
            {
                return _package;
            }
            set
            {
                _package = value;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The flag is set last. Until it is true, DisableMenu and EnableMenu return at once, so
        /// they never touch toolbar commands that CreateToolbarEventHandlers has not yet created.
        /// </summary>
        public override void OnToolWindowCreated()
        {
            try
            {
                base.OnToolWindowCreated();

                CreateToolbarEventHandlers();
                SinkEvents();
                LoadProviders();
                // Any exception before this line leaves the flag false, so the menus are never
                // enabled or disabled by those two methods afterwards.
                _toolWindowCreated = true;
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(this, ex, PublicResources.ContactNationalInstruments, ErrorType.Error);
            }
        }

        private void LoadProviders()
        {
            ThrowIfDisposed();

            this.DisableMenu();

            // The grid stays hidden until OnProvidersLoaded fills it and makes it visible again.
            this._assistantControl.Grid.Visible = false;

            ProviderLoader.LoadProviders(this);
        }

        public override UserControl CreateControl()
        {
            this.ThrowIfDisposed();

            return new AssistantControl();
        }

        private void CreateToolbarEventHandlers()
        {
            IMenuCommandService menuCommandService = ServiceProvider.GetService<IMenuCommandService>(this);
            CommandID refreshToolBarCmdId = new CommandID(GuidList.cmdSet, 258);
            _refreshMenuCmd = new OleMenuCommand(this.RefreshMenuEventHandler, refreshToolBarCmdId);
            menuCommandService.AddCommand(_refreshMenuCmd);

            // Write code into the active document
            CommandID writeCmdId = new CommandID(GuidList.cmdSet, 259);
            _writeMenuCmd = new OleMenuCommand(WriteMenuEventHandler, writeCmdId);
            menuCommandService.AddCommand(_writeMenuCmd);
            _writeMenuCmd.Enabled = false;

            // Open help topic
            CommandID helpCmdId = new CommandID(GuidList.cmdSet, 260);
            _helpMenuCmd = new OleMenuCommand(HelpMenuEventHandler, helpCmdId);
            menuCommandService.AddCommand(_helpMenuCmd);
            _helpMenuCmd.Enabled = false;
        }

        private void CreateFilterMenu(List<IMsParameterAssistantProvider> providers)
        {
            ThrowIfDisposed();

            IMenuCommandService menuCommandService = ServiceProvider.GetService<IMenuCommandService>(this);
            EventHandler filterItemMenuEventHandler = new EventHandler(FilterItemMenuEventHandler);
            int i = _filterMenuItems.Count;

            foreach (IMsParameterAssistantProvider provider in providers)
            {
                string category = provider.Category;
                FilterMenuItem filterMenuItem = null;

                // Create filter menu item if not already exists.
                if (!_filterMenuItems.ContainsKey(category))
                {
                    // Filter command IDs follow the toolbar IDs 258 to 260. The counter advances
                    // only when a category is new in this call, so providers in categories "A",
                    // "A", "B" give "A" the ID 261 and "B" the ID 262.
                    CommandID filterItemMenuCmdId = new CommandID(GuidList.cmdSet, 261 + (i++));
                    OleMenuCommand oleMenuCmd = new OleMenuCommand(filterItemMenuEventHandler, filterItemMenuCmdId, category);

                    menuCommandService.AddCommand(oleMenuCmd);
                    menuCommandService.FindCommand(filterItemMenuCmdId);

                    filterMenuItem = new FilterMenuItem(oleMenuCmd);
                    _filterMenuItems.Add(category, filterMenuItem);
                }
                else
                {
                    filterMenuItem = _filterMenuItems[category];
                }

                filterMenuItem.Providers.Add(provider);
            }
        }

        /// <summary>
        /// Disables PA menu items while tabs are re-populating.
        /// </summary>
        private void DisableMenu()
        {
            ThrowIfDisposed();

            if (!_toolWindowCreated)
            {
                return;
            }

            _writeMenuCmd.Enabled = false;
            _refreshMenuCmd.Enabled = false;
            _helpMenuCmd.Enabled = false;

            // Check marks are cleared here only on the commands. The stored FilterMenuItem.Checked
            // values are left alone so that EnableMenu can restore them.
            foreach (FilterMenuItem filterMenuItem in _filterMenuItems.Values)
            {
                filterMenuItem.OleMenuCommand.Enabled = false;
                filterMenuItem.OleMenuCommand.Checked = false;
            }
        }

        /// <summary>
        /// Restores PA menu items at the end of refresh.
        /// </summary>
        private void EnableMenu()
        {
            ThrowIfDisposed();

            if (!_toolWindowCreated)
            {
                return;
            }

            // Write is enabled whether or not any category is checked. Help becomes enabled only
            // when at least one category is checked.
            _writeMenuCmd.Enabled = true;
            _refreshMenuCmd.Enabled = true;

            foreach (FilterMenuItem filterMenuItem in _filterMenuItems.Values)
            {
                filterMenuItem.OleMenuCommand.Enabled = true;
                // This restores the check mark that DisableMenu cleared while the providers were
                // reloading.
                filterMenuItem.OleMenuCommand.Checked = filterMenuItem.Checked;

                if (filterMenuItem.OleMenuCommand.Checked)
                {
                    _helpMenuCmd.Enabled = true;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            //in my understanding this is the place to do the unsinking of event handlers.
            if (disposing)
            {
                IVsMonitorSelection svcMonitorSelection = ServiceProvider.TryGetService<IVsMonitorSelection>(this);
                if (svcMonitorSelection != null)
                {
                    // The cookies come from SinkEvents. The services are fetched with
                    // TryGetService so that disposing still succeeds when a service can no longer
                    // be obtained.
                    svcMonitorSelection.UnadviseSelectionEvents(_selectionEventsCookie);
                }

                IVsSolution svcSolution = ServiceProvider.TryGetService<IVsSolution>(this);
                if (svcSolution != null)
                {
                    svcSolution.UnadviseSolutionEvents(_solutionEventsCookie);
                }
                // Removal works with a new delegate because delegates compare equal when they have
                // the same target and method.
                ProviderLoader.ProvidersLoaded -= new EventHandler<ProviderLoader.ProvidersLoadedEventArgs>(OnProvidersLoaded);
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// Shows or hides providers according to the filter selection and refreshes the grid.
        /// </summary>
        private void Refresh()
        {
            // Update provider Visible field.
            foreach (FilterMenuItem filterMenuItem in _filterMenuItems.Values)
            {
                // Visibility is decided per category. A provider in an unchecked category is
                // hidden even when the project references one of its assemblies, because it shares
                // the check mark of its category.
                foreach (IMsParameterAssistantProvider provider in filterMenuItem.Providers)
                {
                    provider.Visible = filterMenuItem.Checked;
                }
            }

            _assistantControl.Grid.Refresh();
        }

        /// <summary>
        /// Determines whether a project supports any of the assemblies in a list.
        /// </summary>
        /// <param name="references">List of assembly names.</param>
        /// <param name="projectService">IMsProjectHelper interface</param>
        /// <returns>True if project contains at least one of the references, else false.</returns>
        private bool ReferencesSupported(List<string> references, IMsProjectHelper projectService)
        {
            ParameterCheck.ValidateNotNull(references, "references");
            ParameterCheck.ValidateNotNull(projectService, "projectService");
            ThrowIfDisposed();

            // Only C# and Visual Basic projects are checked. Any other project type returns false
            // before the project object is cast to VSLangProj.VSProject.
            if ((projectService.ProjectType != ProjectType.CSharp) &&
                (projectService.ProjectType != ProjectType.VisualBasic))
            {
                return false;
            }

            // Names are compared with exact, case-sensitive string equality. An empty reference
            // list always returns false.
            foreach (string reference in references)
            {
                foreach (VSLangProj.Reference projectReference in (projectService.Project.Object as VSLangProj.VSProject).References)
                {
                    if (projectReference.Name == reference)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private void SinkEvents()
        {
            ThrowIfDisposed();

            // Sink selection events.
            ServiceProvider.GetService<IVsMonitorSelection>(this, PublicResources.RepairOrReinstallVisualStudio)
                .AdviseSelectionEvents(this, out _selectionEventsCookie);

            // Sink solution events.
            ServiceProvider.GetService<IVsSolution>(this, PublicResources.RepairOrReinstallVisualStudio)
                .AdviseSolutionEvents(this, out _solutionEventsCookie);
        }

        private void OnParamsGridItemChanged(object sender, SelectedGridItemChangedEventArgs e)
        {
            try
            {
                ParameterCheck.ValidateNotNull(sender, "sender");
                ParameterCheck.ValidateNotNull(e, "e");
                if (Disposed)
                {
                    return;
                }

                GridItem selectedGridItem = e.NewSelection;

                // With no selection, there is nothing to write and no topic to show.
                if (selectedGridItem == null)
                {
                    _helpMenuCmd.Enabled = false;
                    _writeMenuCmd.Enabled = false;
                }
                else
                {
                    IMsParamterAssistantProviderPropertyDescriptor property = selectedGridItem.PropertyDescriptor as IMsParamterAssistantProviderPropertyDescriptor;
                    if (property == null)
                    {
                        _writeMenuCmd.Enabled = false;
                        _helpMenuCmd.Enabled = false;
                        return;
                    }

                    // Help needs a non-empty keyword. HelpMenuEventHandler itself checks only for
                    // null.
                    if (string.IsNullOrEmpty(property.HelpKeyword))
                    {
                        _helpMenuCmd.Enabled = false;
                    }
                    else
                    {
                        _helpMenuCmd.Enabled = true;
                    }

                    IMsProjectHelper projectHelper = GetProjectHelper();

                    // When no supported project can be found, the write command keeps whatever
                    // state it had before.
                    if (projectHelper == null)
                    {
                        return;
                    }

                    string expression = null;

                    switch (projectHelper.ProjectType)
                    {
                        case ProjectType.CSharp:
                            expression = property.CSharpExpression;
                            break;

                        case ProjectType.VisualBasic:
                            expression = property.VisualBasicExpression;
                            break;

                        default:
                            break;
                    }

                    // Write is enabled only when the expression for the project's language is
                    // non-empty. Other project types always leave it disabled.
                    if (string.IsNullOrEmpty(expression))
                    {
                        _writeMenuCmd.Enabled = false;
                    }
                    else
                    {
                        _writeMenuCmd.Enabled = true;
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(this, ex, PublicResources.ContactNationalInstruments, ErrorType.Error);
            }
        }

        private IMsProjectHelper GetProjectHelper()
        {
            // When no hierarchy is available, the last tracked project is used instead, so a write
            // command can still target the project of the last active document.
            IVsHierarchy hier = VsUtilities.GetHierarchy(this);

            if (hier != null)
            {
                _currentProject = VsUtilities.GetProject(hier);
            }

            if (_currentProject == null)
            {
                return null;
            }

            return GetProjectHelper(_currentProject);
        }

        private IMsProjectHelper GetProjectHelper(Project project)
        {
            ParameterCheck.ValidateNotNull(project, "project");

            IMsProjectHelper projectService = ServiceProvider.GetService<IMsProjectHelper>(this);

            // A null result means the project is not supported. Every caller checks for null and
            // does nothing in that case.
            if (!(projectService.SupportsProject(project)))
                return null;
            projectService.Initialize(project);
            return projectService;
        }

        /// <summary>
        /// Updates the filtered list of menu items and provider Visible properties accoding to the load and save setting.
        /// </summary>
        /// <param name="project">Project reference that the PA tab is refreashed to</param>
        private void UpdateFilteredItems(Project project)
        {
            ParameterCheck.ValidateNotNull(project, "project");

            ThrowIfDisposed();

            IMsProjectHelper projectService = GetProjectHelper(project);
            if (projectService == null)
                return;//we don't support projects

            // VS2005- doesn't support Visual FoxPro project, which is ProjectType.Unknown.
            if (projectService.ProjectType == ProjectType.CSharp || projectService.ProjectType == ProjectType.VisualBasic)
            {
                UpdateFilteredItemsAccordingToDotNETProject(projectService.SpecificProjectHelper as IMsDotNETProjectHelper);
            }
        }

        /// <summary>
        /// Updates filtered items according to a C++ project.
        /// </summary>
        /// <param name="projectService">C++ project</param>
        /// <remarks>
        /// Not supported since VS2005 doesn't have object model support.
        /// </remarks>
        private void UpdateFilteredItemsAccordingToCppProject(IMsVCProjectHelper2008 projectService)
        {
            throw new InvalidOperationException();
        }

        private void UpdateFilteredItemsAccordingToDotNETProject(IMsDotNETProjectHelper projectService)
        {
            ParameterCheck.ValidateNotNull(projectService, "project");

            foreach (FilterMenuItem filterMenuItem in _filterMenuItems.Values)
            {
                // Each category starts unchecked and becomes checked as soon as one of its
                // providers matches a reference. Once that happens the break stops the search,
                // since further matches cannot change the result.
                filterMenuItem.Checked = false;

                foreach (IMsParameterAssistantProvider provider in filterMenuItem.Providers)
                {
                    // If the project has no references at all, every category ends up unchecked
                    // and Refresh hides every provider.
                    if (ReferencesSupported(provider.SupportedAssemblies, projectService))
                    {
                        filterMenuItem.Checked = true;
                        break;
                    }
                }
            }
        }

        private void HandleProjectUpdate(Project project)
        {
            ParameterCheck.ValidateNotNull(project, "project");
            ThrowIfDisposed();

            // Reference events are handled only for the project the tool window is tracking.
            // Events for other projects, or events that arrive after the solution closes and
            // clears the project, change nothing.
            if (_currentProject == null)
            {
                return;
            }

            if (project != _currentProject)
            {
                return;
            }

            // When automatic updating is off, the user's filter is kept, but Refresh still runs so
            // the grid shows the changed project state.
            if (ParameterAssistantPackage.Options.AutomaticallyUpdateFilter == true)
            {
                UpdateFilteredItems(_currentProject);
            }

            Refresh();
        }

        private void OnReferencesAdded(VSLangProj.Reference r)
        {
            try
            {
                ParameterCheck.ValidateNotNull(r, "r");
                ThrowIfDisposed();

                HandleProjectUpdate(r.ContainingProject);
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(this, ex, PublicResources.ContactNationalInstruments, ErrorType.Error);
            }
        }

        private void OnReferencesRemoved(VSLangProj.Reference r)
        {
            try
            {
                ParameterCheck.ValidateNotNull(r, "r");
                ThrowIfDisposed();

                HandleProjectUpdate(r.ContainingProject);
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(this, ex, PublicResources.ContactNationalInstruments, ErrorType.Error);
            }
        }

        private void OnProjectUpdated(object sender, EventArgs args)
        {
            throw new InvalidOperationException();
        }
        #endregion

        #region IVsSelectionEvents Members

        /// <summary>
        /// The function is called by the Visual Studio IDE when the selected project hierarchy or the 
        /// selected project item, or both, have changed.
        /// </summary>
        /// <param name="pHierOld">The project hierarchy that was previously selected. If nothing was 
        /// selected in the previous selection container, this parameter is NULL.</param>
        /// <param name="itemidOld">The project item that was previously selected. If nothing was selected 
        /// in the previous selection container, then this parameter is VSITEMID.NIL.</param>
        /// <param name="pMISOld">A pointer to an IVsMultiItemSelect interface that specifies the current
        /// multiple selection of multiple project items in a hierarchy. If the current selection is just a
        /// single project item, this parameter is NULL.</param>
        /// <param name="pSCOld">A reference to the ISelectionContainer interface being changed.</param>
        /// <param name="pHierNew">The newly selected project hierarchy. If nothing is selected in the new selection
        /// container, this parameter is NULL.</param>
        /// <param name="itemidNew">The newly selected project item. If nothing is selected in the new selection 
        /// container, then this parameter is VSITEMID.NIL.</param>
        /// <param name="pMISNew">A pointer to an IVsMultiItemSelect interface that specifies the current
        /// multiple selection of multiple project items in a hierarchy. If the current selection is just a
        /// single project item, this parameter is NULL.</param>
        /// <param name="pSCNew">A reference to the ISelectionContainer interface being changed.</param>
        /// <returns>S_OK </returns>
        public int OnSelectionChanged(IVsHierarchy pHierOld, uint itemidOld, IVsMultiItemSelect pMISOld,
            ISelectionContainer pSCOld, IVsHierarchy pHierNew, uint itemidNew, IVsMultiItemSelect pMISNew,
            ISelectionContainer pSCNew)
        {
            ParameterCheck.NoValidation(pHierOld, "pHierOld");
            ParameterCheck.NoValidation(itemidOld, "itemidOld");
            ParameterCheck.NoValidation(pMISOld, "pMISOld");
            ParameterCheck.NoValidation(pSCOld, "pSCOld");
            ParameterCheck.NoValidation(pHierNew, "pHierNew");
            ParameterCheck.NoValidation(itemidNew, "itemidNew");
            ParameterCheck.NoValidation(pMISNew, "pMISNew");
            ParameterCheck.NoValidation(pSCNew, "pSCNew");
            // There is nothing to do here right now.
            return VSConstants.S_OK;
        }


        /// <summary>
        /// The function is called by the Visual Studio IDE when the selection container changes from 
        /// visible to invisible or from invisible to visible.
        /// </summary>
        /// <param name="dwCmdUICookie">The value of the cookie.</param>
        /// <param name="fActive">If TRUE, the cookie is becoming active. If FALSE, the cookie is becoming inactive.</param>
        /// <returns>S_OK </returns>
        public int OnCmdUIContextChanged(uint dwCmdUICookie, int fActive)
        {
            ParameterCheck.NoValidation(dwCmdUICookie, "dwCmdUICookie");
            ParameterCheck.NoValidation(fActive, "fActive");
            // There is nothing to do here right now.
            return VSConstants.S_OK;
        }

        /// <summary>
        /// Called by the shell when an element value changed.
        /// </summary>
        /// <param name="elementid">The VSSELELEMID of the property to change.</param>
        /// <param name="varValueOld">The old value of the environment property to be changed.</param>
        /// <param name="varValueNew">The new value of the environment property to be changed.</param>
        /// <returns>S_OK </returns>
        /// <remarks>Event is triggered when the active document changes.</remarks>
        public int OnElementValueChanged(uint elementid,
            object varValueOld,
            object varValueNew)
        {
            try
            {
                ParameterCheck.NoValidation(elementid, "elementid");
                ParameterCheck.NoValidation(varValueOld, "varValueOld");
                ParameterCheck.NoValidation(varValueNew, "varValueNew");
                ThrowIfDisposed();

                // Only changes to the active document frame matter here. All other selection
                // elements are ignored.
                if (elementid != (uint)VSConstants.VSSELELEMID.SEID_DocumentFrame)
                {
                    return VSConstants.S_OK;
                }

                IVsWindowFrame windowFrame = varValueNew as IVsWindowFrame;

                if (windowFrame == null)
                {
                    return VSConstants.S_OK;
                }

                object value = null;
                IVsHierarchy hierarchy = null;

                windowFrame.GetProperty((int)__VSFPROPID.VSFPROPID_Hierarchy, out value);
                hierarchy = value as IVsHierarchy;

                if (hierarchy == null)
                {
                    return VSConstants.S_OK;
                }

                // The tracked project follows the active document. Later calls to
                // HandleProjectUpdate and GetProjectHelper depend on this value.
                _currentProject = VsUtilities.GetProject(hierarchy);

                if (_currentProject == null)
                {
                    return VSConstants.S_OK;
                }

                // sink automation events for the project
                UpdateReferenceEvents(_currentProject);

                if (ParameterAssistantPackage.Options.AutomaticallyUpdateFilter == true)
                {
                    UpdateFilteredItems(_currentProject);
                }
                Refresh();
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(this, ex, PublicResources.ContactNationalInstruments, ErrorType.Error);
            }

            return VSConstants.S_OK;
        }

        void FilterItemMenuEventHandler(object source, EventArgs args)
        {
            try
            {
                ParameterCheck.ValidateNotNull(source, "source");
                ParameterCheck.ValidateNotNull(args, "args");
                ThrowIfDisposed();

                OleMenuCommand filterOleMenuCommand = source as OleMenuCommand;
                if (filterOleMenuCommand == null)
                {
                    return;
                }

                // The command is toggled first and then copied into the matching item. Without the
                // copy, the next DisableMenu and EnableMenu cycle would undo the user's click.
                filterOleMenuCommand.Checked = !filterOleMenuCommand.Checked;

                // Update filter settings.
                foreach (FilterMenuItem filterMenuItem in _filterMenuItems.Values)
                {
                    if (filterMenuItem.OleMenuCommand == filterOleMenuCommand)
                    {
                        filterMenuItem.Checked = filterOleMenuCommand.Checked;
                    }
                }

                // The current grid selection may belong to a category that is now hidden. Both
                // commands stay off until OnParamsGridItemChanged sees a new selection and enables
                // them again.
                _helpMenuCmd.Enabled = false;
                _writeMenuCmd.Enabled = false;

                Refresh();
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(this, ex, PublicResources.ContactNationalInstruments, ErrorType.Warning);
            }
        }

        void RefreshMenuEventHandler(object source, EventArgs args)
        {
            try
            {
                ParameterCheck.ValidateNotNull(source, "source");
                ParameterCheck.ValidateNotNull(args, "args");
                ThrowIfDisposed();

                _refreshMenuCalled = true;
                LoadProviders();
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(this, ex, PublicResources.ContactNationalInstruments, ErrorType.Warning);
            }
        }

        private void OnProvidersLoaded(object sender, ProviderLoader.ProvidersLoadedEventArgs args)
        {
            try
            {
                ParameterCheck.NoValidation(sender, "sender");
                ParameterCheck.ValidateNotNull(args, "args");

                // The filter menu is built from the new providers before EnableMenu runs, so the
                // newly added categories become enabled as well.
                CreateFilterMenu(args.Providers);

                // The list is cleared first so that a repeated load replaces the providers instead
                // of adding them a second time.
                _assistantControl.ParameterProvider.Providers.Clear();
                _assistantControl.ParameterProvider.Providers.AddRange(args.Providers);
                _assistantControl.Grid.Visible = true;

                EnableMenu();

                // A window opened before any document was activated has no tracked project yet.
                // The current hierarchy fills it in so that the first load can apply the filter.
                if (_currentProject == null)
                {
                    IVsHierarchy hier = VsUtilities.GetHierarchy(this);
                    if (hier != null)
                    {
                        _currentProject = VsUtilities.GetProject(hier);
                    }
                }

                // A load started from the Refresh button keeps the user's own filter choices
                // instead of recomputing them from project references. The flag is cleared right
                // after, so later loads update the filter automatically again.
                if (!_refreshMenuCalled && _currentProject != null && ParameterAssistantPackage.Options.AutomaticallyUpdateFilter == true)
                {
                    UpdateFilteredItems(_currentProject);
                }

                // This must be reset on every load, including loads that return early from the
                // update, or the next automatic load would also skip the filter update.
                _refreshMenuCalled = false;
                Refresh();
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(this, ex, PublicResources.ContactNationalInstruments, ErrorType.Error);
            }
        }

        void HelpMenuEventHandler(object source, EventArgs args)
        {
            try
            {
                ParameterCheck.ValidateNotNull(source, "source");
                ParameterCheck.ValidateNotNull(args, "args");
                ThrowIfDisposed();

                // Provider help is relatively static. We can just trigger help route here.
                IMsParamterAssistantProviderPropertyDescriptor selectedItem = _assistantControl.Grid.SelectedGridItem.PropertyDescriptor as IMsParamterAssistantProviderPropertyDescriptor;

                // Only a null keyword is rejected here. The help command is enabled only for
                // non-empty keywords.
                if (selectedItem != null && selectedItem.HelpKeyword != null)
                {
                    ServiceProvider.GetService<IMsHelp>(this).DisplayTopicFromF1Keyword(selectedItem.HelpKeyword);
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(this, ex, PublicResources.ContactNationalInstruments, ErrorType.Warning);
            }
        }

        void WriteMenuEventHandler(object source, EventArgs args)
        {
            try
            {
                ParameterCheck.ValidateNotNull(source, "source");
                ParameterCheck.ValidateNotNull(args, "args");
                ThrowIfDisposed();

                IMsParamterAssistantProviderPropertyDescriptor codeProvider = _assistantControl.Grid.SelectedGridItem.PropertyDescriptor as IMsParamterAssistantProviderPropertyDescriptor;

                // Nothing is written when the selected grid item is not a provider property, or
                // when the project is neither C# nor Visual Basic.
                if (codeProvider != null)
                {
                    IMsProjectHelper projectService = GetProjectHelper();
                    if (projectService == null)
                        return;
                    switch (projectService.ProjectType)
                    {
                        case ProjectType.CSharp:
                            InsertCode(codeProvider.CSharpExpression);
                            break;

                        case ProjectType.VisualBasic:
                            InsertCode(codeProvider.VisualBasicExpression);
                            break;

                        default:
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(this, ex, PublicResources.ContactNationalInstruments, ErrorType.Warning);
            }
        }

        private void InsertCode(string code)
        {
            // A null code string throws, while an empty one returns without doing anything.
            ParameterCheck.ValidateNotNull(code, "code");

            this.ThrowIfDisposed();

            if (string.IsNullOrEmpty(code))
            {
                return;
            }

            IMsShell msShell = ServiceProvider.GetService<IMsShell>(this);

            if (msShell.ActiveDocument == null)
            {
                return;
            }

            TextSelection textSelection = msShell.ActiveDocument.Selection as TextSelection;

            if (textSelection == null)
            {
                return;
            }

            // The code is inserted at the anchor point of the selection. Any selected text is
            // kept, not replaced.
            EditPoint editPoint = textSelection.AnchorPoint.CreateEditPoint();

            if (editPoint == null)
            {
                return;
            }

            //Insert and format the code.
            editPoint.Insert(code);
        }

        /// <summary>
        /// Called by the shell when a solution close occurs.
        /// </summary>
        /// <param name="pUnkReserved">Unknown. Not used.</param>
        /// <returns>S_OK </returns>
        public int OnAfterCloseSolution(object pUnkReserved)
        {
            ParameterCheck.NoValidation(pUnkReserved, "pUnkReserved");

            // Clearing the tracked project makes reference events and write commands ignore the
            // closed solution until another document is activated.
            if (_currentProject != null)
            {
                _currentProject = null;
            }

            return VSConstants.S_OK;
        }

        /// <summary>
        /// Called by the shell when a project finished loading.
        /// </summary>
        /// <param name="pStubHierarchy">Pointer to an IVsHierarchy interface of the stub project.</param>
        /// <param name="pRealHierarchy">Pointer to an IVsHierarchy interface of the real project.</param>
        /// <returns>S_OK </returns>
        public int OnAfterLoadProject(IVsHierarchy pStubHierarchy,
            IVsHierarchy pRealHierarchy)
        {
            ParameterCheck.NoValidation(pStubHierarchy, "pStubHierarchy");
            ParameterCheck.NoValidation(pRealHierarchy, "pRealHierarchy");

            // Project is already loaded so we do nothing here
            return VSConstants.S_OK;
        }

        /// <summary>
        /// Called by the shell when a project hierarchy is opened.
        /// </summary>
        /// <param name="pHierarchy">A reference to the project's IVsHierarchy interface, if it was opened.</param>
        /// <param name="fAdded">If TRUE, the project was added to the solution, if FALSE it was opened as part of opening a solution.</param>
        /// <returns>S_OK </returns>
        public int OnAfterOpenProject(IVsHierarchy pHierarchy, int fAdded)
        {
            try
            {
                ParameterCheck.ValidateNotNull(pHierarchy, "pHierarchy");
                ParameterCheck.NoValidation(fAdded, "fAdded");
                ThrowIfDisposed();

                // The newly opened project updates the filter but does not become the tracked
                // project. Only the active document sets that.
                Project project = VsUtilities.GetProject(pHierarchy);

                if (project == null)
                {
                    return VSConstants.S_OK;
                }

                // With automatic updating off, only Refresh runs, and the user's filter choices
                // are kept.
                if (ParameterAssistantPackage.Options.AutomaticallyUpdateFilter == true)
                {
                    UpdateFilteredItems(project);
                }

                Refresh();
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(this, ex, PublicResources.ContactNationalInstruments, ErrorType.Error);
            }

            return VSConstants.S_OK;
        }

        /// <summary>
        /// Called by the shell when opening a solution completes.
        /// </summary>
        /// <param name="pUnkReserved">Unknown. Not used.</param>
        /// <param name="fNewSolution">If TRUE, the solution has just been created.</param>
        /// <returns>S_OK </returns>
        public int OnAfterOpenSolution(object pUnkReserved,
            int fNewSolution)
        {
            ParameterCheck.NoValidation(pUnkReserved, "pUnkReserved");
            ParameterCheck.NoValidation(fNewSolution, "fNewSolution");

            //We do nothing here
            return VSConstants.S_OK;
        }

        /// <summary>
        /// Called by the shell just before closing a project hierarchy.
        /// </summary>
        /// <param name="pHierarchy">A reference to the project's IVsHierarchy interface, if it was opened.</param>
        /// <param name="fRemoved">If TRUE, the project is in the process of being removed from the solution, if FALSE it is simply being closed as part of solution closing.</param>
        /// <returns>S_OK </returns>
        public int OnBeforeCloseProject(IVsHierarchy pHierarchy,
            int fRemoved)
        {
            ParameterCheck.NoValidation(pHierarchy, "pUnkReserved");
            ParameterCheck.NoValidation(fRemoved, "pUnkReserved");

            //We do nothing here;
            return VSConstants.S_OK;
        }

        /// <summary>
        /// Called by the shell just before closing a solution.
        /// </summary>
        /// <param name="pUnkReserved">Unknown. For future use.</param>
        /// <returns>S_OK </returns>
        public int OnBeforeCloseSolution(object pUnkReserved)
        {
            ParameterCheck.NoValidation(pUnkReserved, "pUnkReserved");

            // We do nothing here.
            return VSConstants.S_OK;
        }

        /// <summary>
        /// Called by the shell just before a project is unloaded.
        /// </summary>
        /// <param name="pRealHierarchy">Pointer to the IVsHierarchy interface of the real project being unloaded.</param>
        /// <param name="pStubHierarchy">Pointer to the IVsHierarchy interface of the stub project.</param>
        /// <returns>S_OK </returns>
        public int OnBeforeUnloadProject(IVsHierarchy pRealHierarchy,
            IVsHierarchy pStubHierarchy)
        {
            ParameterCheck.NoValidation(pRealHierarchy, "pRealHierarchy");
            ParameterCheck.NoValidation(pStubHierarchy, "pStubHierarchy");

            // We do nothing here.
            return VSConstants.S_OK;
        }

        /// <summary>
        /// Called by the shell to determine if a project can be closed.
        /// </summary>
        /// <param name="pHierarchy">A reference to the project's IVsHierarchy interface.</param>
        /// <param name="fRemoving">If TRUE, the project is in the process of being removed from the solution, if FALSE it is simply being closed as part of solution closing.</param>
        /// <param name="pfCancel">A value indicating if the project can be closed. If TRUE, the call will continue and there will be no more notifications. If FALSE, the project close will be canceled and notification will be sent to projects.</param>
        /// <returns>S_OK </returns>
        public int OnQueryCloseProject(IVsHierarchy pHierarchy,
            int fRemoving,
            ref int pfCancel)
        {
            ParameterCheck.NoValidation(pHierarchy, "pHierarchy");
            ParameterCheck.NoValidation(fRemoving, "fRemoving");
            ParameterCheck.NoValidation(pfCancel, "pfCancel");

            // We do nothing here.
            return VSConstants.S_OK;
        }

        /// <summary>
        /// Called by the shell to determine if a solution can be closed.
        /// </summary>
        /// <param name="pUnkReserved">Unknown. Not used.</param>
        /// <param name="pfCancel">A value indicating if the project can be closed. If TRUE, the call will continue and there will be no more notifications. If FALSE, the project close will be canceled and notification will be sent to projects.</param>
        /// <returns>S_OK </returns>
        public int OnQueryCloseSolution(object pUnkReserved,
            ref int pfCancel)
        {
            ParameterCheck.NoValidation(pUnkReserved, "pUnkReserved");
            ParameterCheck.NoValidation(pfCancel, "pfCancel");

            //We do nothing here.
            return VSConstants.S_OK;
        }

        /// <summary>
        /// Called by the shell to determine if a project can be unloaded. 
        /// </summary>
        /// <param name="pRealHierarchy">Pointer to the project being unloaded.</param>
        /// <param name="pfCancel">Zero if unloading project can proceed, otherwise drops through to subsequent notifications cancel query unload project. To cancel the unload, OnQueryCloseSolution must return TRUE to cancel the query. </param>
        /// <returns>S_OK </returns>
        public int OnQueryUnloadProject(IVsHierarchy pRealHierarchy,
            ref int pfCancel)
        {
            ParameterCheck.NoValidation(pRealHierarchy, "pRealHierarchy");
            ParameterCheck.NoValidation(pfCancel, "pfCancel");

            // We do nothing here.
            return VSConstants.S_OK;
        }
        #endregion
    }
}
