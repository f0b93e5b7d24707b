/*
 * The shared base for both view commands. The constructor registers an OleMenuCommand in the
 * package command set under the derived class's ID. A query-status handler shows the command only
 * while the selected hierarchy item ends in .mxb. The click handler initializes the project helper
 * on the active project and asks the derived class which project item to open. It then opens that
 * item in its primary view and activates the window. Any step that finds nothing ends in an
 * InvalidOperationException, which is logged and reported as recoverable; COM errors are caught,
 * and only the project-not-found one is logged.
 */
using System;
using System.ComponentModel.Design;
using System.Runtime.InteropServices;
using EnvDTE;
using Microsoft.VisualStudio.Shell;
using NationalInstruments.MeasurementStudio.Interfaces80;
using NationalInstruments.MeasurementStudio.Win32;

namespace NationalInstruments.MeasurementStudio.Tools.AssistantEditor.MenuItems
{
    abstract class ViewAssistantMenuCommand
    {
        #region Fields

        /// <summary>
        /// This HRESULT is compared against COMException.ErrorCode. The unchecked cast stores a
        /// value above int.MaxValue as a negative int.
        /// </summary>
        private const int ProjectNotFoundInSolutionHResult = unchecked((int)0x8004000C);

        readonly Package _assistantEditorPackage;
        readonly OleMenuCommand _command;

        #endregion

        #region Abstract members
        /// <summary>
        /// The base constructor calls this, so overrides run before the derived constructor body
        /// and must not rely on its fields.
        /// </summary>
        abstract internal int GetCommandId();

        protected abstract ProjectItem GetProjectItem(IMsProjectHelper projectService, UIHierarchyItem item);
		#endregion
        
        #region Constructors/Destructors

        protected ViewAssistantMenuCommand(Microsoft.VisualStudio.Shell.Package package)
        {
            ParameterCheck.ValidateNotNull(package as Package, "package");

            _assistantEditorPackage = (Package)package;

            // The as-cast leaves commandService null when the service is missing or of another
            // type. In that case no command is registered and _command stays null.
            MenuCommandService commandService = ((IServiceProvider)_assistantEditorPackage).GetService(typeof(IMenuCommandService)) as MenuCommandService;
            if (commandService != null)
            {
                // The command set is shared, and the derived class supplies the ID, for example
                // 0x3101 for the editor command.
                CommandID toolsCommandId = new CommandID(Constants.ToolsAssistantPackageCommandSet, GetCommandId());
                _command = new OleMenuCommand(MenuItemCallback, toolsCommandId);

                // The shell raises BeforeQueryStatus whenever it asks for the command's state, so
                // visibility is recomputed on each query.
                _command.BeforeQueryStatus += OnBeforeQueryStatus;
                commandService.AddCommand(_command);
            }
        }
		#endregion

        /// <summary>
        /// Any failure, including a missing shell service, is reported and then hides the command.
        /// </summary>
        private void OnBeforeQueryStatus(object sender, EventArgs e)
        {
            try
            {
                IMsShell msShell = ServiceProvider.GetService<IMsShell>(_assistantEditorPackage, PublicResources.RepairOrReinstallMeasurementStudio);
                UIHierarchyItem item = msShell.CurrentlySelectedItem;
                // The path stays empty when nothing is selected or Name throws, so the extension
                // test fails and the command is hidden.
                string path = string.Empty;
                try
                {
                    if (item != null)
                    {
                        path = item.Name;
                    }
                }
                catch (Exception)
                {
                    // If the path is not valid (e.g. the user pressed ctrl+alt+F8 in a comment of a .mxb multiple indentation levels deep in an Assistant solution)
                    // then item.Name throws a VBE_E_PATH_TOO_LONG, hence we catch the exception here.
                }

                // The comparison is ordinal and case-sensitive: Task.mxb shows the command, while
                // Task.MXB or Task.cs hides it.
                bool supportedExtension = System.IO.Path.GetExtension(path) == ".mxb";

                if (supportedExtension)
                {
                    _command.Visible = true;
                }
                else
                {
                    _command.Visible = false;
                }
            }
            catch (Exception exception)
            {
                ExceptionHandler.HandleException(_assistantEditorPackage, exception, PublicResources.ContactNationalInstruments, ErrorType.Unexpected);
                _command.Visible = false;
            }
        }

        #region Event Handlers
        /// <summary>
        /// This function is the callback used to execute a command when the a menu item
        /// is clicked.  See the Initialize method to see how the menu item is associated
        /// to this function.
        /// </summary>
        private void MenuItemCallback(object sender, EventArgs e)
		{
            try
            {
                // This flag becomes false only after a window has been opened and activated; every
                // earlier exit leaves it true and leads to the throw below.
                bool shouldThrow = true;
                IMsShell msShell = ServiceProvider.GetService<IMsShell>(_assistantEditorPackage, PublicResources.RepairOrReinstallMeasurementStudio);
                if (msShell != null)
                {
                    Project activeProject = msShell.ActiveProject;
                    if (activeProject != null)
                    {
                        IMsProjectHelper msProjectHelper = ServiceProvider.GetService<IMsProjectHelper>(_assistantEditorPackage, PublicResources.RepairOrReinstallMeasurementStudio);
                        if (msProjectHelper != null)
                        {
                            /* The Assistant Editor cannot be opened through programmatically opening the container .mxb file because Docfiles have to be opened with a fixed type of the root element 'MxbControl'
                             * and the MXA.ocx component is needed in order to open the Assistant .mxb file.*/
                            msProjectHelper.Initialize(activeProject);
                            UIHierarchyItem item = msShell.CurrentlySelectedItem;
                            if (item != null)
                            {
                                // The derived class maps the selection to a project item; null
                                // means there is nothing to open.
                                ProjectItem root = GetProjectItem(msProjectHelper, item);
                                if (root != null)
                                {
                                    // vsViewKindPrimary opens the item in its default view, and
                                    // Open returns the resulting window.
                                    Window window = root.Open(EnvDTE.Constants.vsViewKindPrimary);
                                    if (window != null)
                                    {
                                        window.Activate();
                                        shouldThrow = false;
                                    }
                                }
                            }
                        }
                        else
                        {
                            EventLog.Write(Resources.ProjectIsNotActive);
                        }
                    }
                    else
                    {
                        EventLog.Write(Resources.ProjectIsNotActive);
                    }
                }
                else
                {
                    EventLog.Write(Resources.InvalidIMsShell);
                }

                if (shouldThrow)
                {
                    // The general catch below logs this exception and shows it as recoverable.
                    throw new InvalidOperationException(Resources.AssistantEditorFailed);
                }
            }
            catch (COMException exception)
            {
                // Any other COM error is swallowed, with no log entry and no message.
                if (exception.ErrorCode == ProjectNotFoundInSolutionHResult)
                {
                    EventLog.Write(exception.ToString());
                }
            }
            catch (Exception exception)
            {
                EventLog.Write(exception.ToString());

                ExceptionHandler.HandleException(_assistantEditorPackage, exception, PublicResources.ContactNationalInstruments, ErrorType.Recoverable);
            }
        }
        
        #endregion
    }
}
