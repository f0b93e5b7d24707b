/*
 * Registers a menu command that opens the evaluation web page, visible only while the installed
 * edition maps to the Evaluation license type. Visibility is recomputed on each status query with
 * a fresh LicenseManager, and any failure there hides the item.
 */
using System;
using System.ComponentModel.Design;
using System.Diagnostics;
using Microsoft.VisualStudio.Shell;

namespace NationalInstruments.MeasurementStudio.Tools.MenuItems
{
    internal class EvaluationHomePageMenuCommand
    {
        private const string MStudioEvalHomePageUrl = "http://www.vendor.example/mstudio/try/";

        private readonly Package _toolsPackage;
        private readonly OleMenuCommand _command;

        /// <summary>
        /// The null check runs on the as cast result, so a null argument and a package of another
        /// type are treated alike. With no OLE command service, nothing is registered.
        /// </summary>
        private EvaluationHomePageMenuCommand(Microsoft.VisualStudio.Shell.Package package)
        {
            ParameterCheck.ValidateNotNull(package as Package, "package");
            _toolsPackage = (Package)package;
            var commandService = _toolsPackage.GetService(typeof(IMenuCommandService)) as OleMenuCommandService;
            if (commandService != null)
            {
                var commandIdEntry1205Tools = new CommandID(Constants.MStudioMainMenuCommandSetGuid, Constants.EvaluationHomePageMenuCommandId);
                _command = new OleMenuCommand(MenuItemCallback, commandIdEntry1205Tools);
                _command.BeforeQueryStatus += OnBeforeQueryStatus;
                commandService.AddCommand(_command);
            }
        }

        /// <summary>
        /// Gets the singleton instance of the command.
        /// </summary>
        public static EvaluationHomePageMenuCommand Instance { get; private set; }

        /// <summary>
        /// Initializes the singleton instance of the command.
        /// </summary>
        /// <param name="package">A Visual Studio package from which the command's service can be retrieved.</param>
        public static void Initialize(Microsoft.VisualStudio.Shell.Package package)
        {
            Instance = new EvaluationHomePageMenuCommand(package);
        }

        private void OnBeforeQueryStatus(object sender, EventArgs e)
        {
            try
            {
                using (LicenseManager licMgr = new LicenseManager(_toolsPackage, true))
                {
                    // The edition read from the license manager is passed back into it to get the
                    // license type. Only LicenseType.Evaluation shows the item; every other type
                    // hides it.
                    if (licMgr.GetLicenseType(licMgr.Edition) == LicenseType.Evaluation)
                    {
                        _command.Visible = true;
                    }
                    else
                    {
                        _command.Visible = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are reported at warning level, and the item is hidden so a failed query
                // never leaves it visible.
                ExceptionHandler.HandleException(_toolsPackage, ex, PublicResources.ContactNationalInstruments, Interfaces80.ErrorType.Warning);
                _command.Visible = false;
            }
        }

        private void MenuItemCallback(object sender, EventArgs e)
        {
            try
            {
                // Process.Start with an address opens it in the shell's default handler. The
                // returned Process, which may be null, is disposed immediately.
                using (Process.Start(MStudioEvalHomePageUrl)) { }
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(_toolsPackage, ex, PublicResources.ContactNationalInstruments);
            }
        }
    }
}
