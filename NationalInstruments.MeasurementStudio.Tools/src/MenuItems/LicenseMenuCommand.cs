/*
 * Builds and shows an HTML license report from a menu command registered under ID 0x0503. The
 * first click reads the license items from the package and caches them in _licenseItems. Each
 * click turns the items into HTML table rows. It passes those rows, a version string and this
 * assembly's folder as parameters to an XSL transform of Data.xml through Licenses.xsl. The
 * transform writes Licenses.html to the application data folder, and the page then opens in a new
 * Visual Studio window. Any failure along the way is reported as a critical error and is not
 * thrown.
 */
using System.IO;
using System.Reflection;
using System.Text;
using Microsoft.VisualStudio.Shell;
using NationalInstruments.MeasurementStudio.Interfaces80;
using NationalInstruments.MeasurementStudio.Text;
using NationalInstruments.MeasurementStudio.VisualStudio.Shell;
using NationalInstruments.MeasurementStudio.Xml;
using EnvDTE;
using NationalInstruments.MeasurementStudio.Tools;
using NationalInstruments.MeasurementStudio.Tools.Services;
using System.ComponentModel.Design;
using System;
using System.Collections.Generic;

namespace NationalInstruments.MeasurementStudio.Tools.MenuItems
{
    /// <summary>
    /// Command handler
    /// </summary>
    internal sealed class LicenseMenuCommand
    {
        /// <summary>
        /// The generated HTML goes to the user's application data folder, while the XSL template
        /// and the XML data are read from the common directory.
        /// </summary>
        private const string LicensesHTMLFile = "Licenses.html";
        private const string LicensesXSLFile = "Licenses.xsl";
        private const string DataXMLFile = "Data.xml";
        /// <summary>
        /// Names under which values are handed to the XSL processor in MenuItemCallback.
        /// </summary>
        private const string LicenseItemsParameter = "LicenseItems";
        private const string InstallationPathParameter = "InstallationPath";
        private const string MStudioVersionParameter = "MStudioVersion";
        /// <summary>
        /// Null until the first click, then reused on every later click, so the license list is
        /// read only once per instance.
        /// </summary>
        private List<LicenseItem> _licenseItems;

        /// <summary>
        /// VS package that provides this command, not null.
        /// </summary>
        private readonly Package _toolsPackage;

        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseMenuCommand"/> class.
        /// Adds our command handlers for menu (commands must exist in the command table file)
        /// </summary>
        /// <param name="package">Owner package, not null.</param>
        private LicenseMenuCommand(Package package)
        {
            ParameterCheck.ValidateNotNull(package as Package, "package");
            _toolsPackage = package;

            // The command is registered only when the service is an OleMenuCommandService;
            // otherwise no menu item is added and MenuItemCallback is never wired.
            if (((IServiceProvider)_toolsPackage).GetService(typeof(IMenuCommandService)) is OleMenuCommandService commandService)
            {
                CommandID menuCommandID = new CommandID(Constants.MStudioMainMenuCommandSetGuid, 0x0503);
                MenuCommand menuItem = new MenuCommand(MenuItemCallback, menuCommandID);
                commandService.AddCommand(menuItem);
            }
        }

        // Public methods:
        /// <summary>
        /// Gets the instance of the command.
        /// </summary>
        public static LicenseMenuCommand Instance { get; private set; }

        /// <summary>
        /// Initializes the singleton instance of the command.
        /// </summary>
        /// <param name="package">Owner package, not null.</param>
        public static void Initialize(Package package)
        {
            // Replaces any earlier Instance; this must run with the package before the menu item
            // can call MenuItemCallback.
            Instance = new LicenseMenuCommand(package);
        }

        /// <summary>
        /// This function is the callback used to execute a command when the a menu item is clicked.
        /// See the Initialize method to see how the menu item is associated to this function using
        /// the OleMenuCommandService service and the MenuCommand class.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The event arguments.</param>
        private void MenuItemCallback(object sender, EventArgs e)
        {
            try
            {
                // Lazy load: only the first click pays for reading the license items.
                if (_licenseItems == null)
                {
                    _licenseItems = LicenseItem.GetLicenseItems(_toolsPackage);
                }

                // dte is used only at the end, to open the generated page.
                var dte = ServiceProvider.GetService<DTE>(_toolsPackage, PublicResources.RepairOrReinstallVisualStudio);
                var msDirectories = ServiceProvider.GetService<IMsDirectories>(_toolsPackage);
                var msProduct = ServiceProvider.GetService<IMsProduct>(_toolsPackage);

                // The folder of this assembly, with a trailing backslash added; for example, an
                // assembly at Tools\x.dll gives Tools\. It is passed as the InstallationPath
                // parameter.
                string toolHome = new FileInfo(Assembly.GetExecutingAssembly().Location).DirectoryName + "\\";
                string licensesHTML = Path.Combine(msDirectories.ApplicationData, LicensesHTMLFile);

                // Creates the output folder, so that the transform has somewhere to write
                // Licenses.html.
                if (!Directory.Exists(msDirectories.ApplicationData))
                {
                    Directory.CreateDirectory(msDirectories.ApplicationData);
                }

                string licensesXSL = Path.Combine(msDirectories.CommonDirectory, LicensesXSLFile);
                string dataXML = Path.Combine(msDirectories.CommonDirectory, DataXMLFile);

                // Deletes the previous report before generating a new one; if the file is locked,
                // the exception reaches the catch and no page opens.
                if (File.Exists(licensesHTML))
                {
                    File.Delete(licensesHTML);
                }

                var licenseItemsHTML = new StringBuilder();
                // With no items, this writes one row with the message in the first cell and an
                // empty second cell. The table keeps its two-column shape, and the loop below adds
                // nothing.
                if (_licenseItems.Count == 0)
                {
                    licenseItemsHTML.AppendLine("<tr>");
                    licenseItemsHTML.Append("<td style=\"background-color: #82AFD1\" nowrap=\"true\" width=\"200\">");
                    licenseItemsHTML.AppendLine("<span>");
                    licenseItemsHTML.AppendLine("<b>");
                    licenseItemsHTML.AppendLine(Resources.NoLicenseItemsFound);
                    licenseItemsHTML.AppendLine("</b>");
                    licenseItemsHTML.AppendLine("</span>");
                    licenseItemsHTML.AppendLine("</td>");
                    licenseItemsHTML.Append("<td style=\"background-color: #82AFD1\" nowrap=\"true\" width=\"200\">");
                    licenseItemsHTML.AppendLine("</td>");
                    licenseItemsHTML.AppendLine("</tr>");
                }

                foreach (var item in _licenseItems)
                {
                    string expiredConditionStyle = string.Empty;
                    // Status is compared with the localized Expired text; on a match, red text is
                    // prefixed to the style of both cells in the row.
                    if (item.Status == Resources.Expired)
                    {
                        expiredConditionStyle = "color: red; ";
                    }

                    licenseItemsHTML.AppendLine("<tr>");
                    licenseItemsHTML.Append("<td style=\"");
                    licenseItemsHTML.Append(expiredConditionStyle);
                    licenseItemsHTML.AppendLine("background-color: #82AFD1\" nowrap=\"true\" width=\"400\">");
                    licenseItemsHTML.AppendLine("<span>");
                    licenseItemsHTML.AppendLine(item.Name);
                    licenseItemsHTML.AppendLine("</span>");
                    licenseItemsHTML.AppendLine("</td>");
                    licenseItemsHTML.Append("<td style=\"");
                    licenseItemsHTML.Append(expiredConditionStyle);
                    licenseItemsHTML.AppendLine("background-color: #82AFD1\" nowrap=\"true\" width=\"200\">");
                    licenseItemsHTML.AppendLine("<span>");
                    licenseItemsHTML.AppendLine(item.Status);
                    licenseItemsHTML.AppendLine("</span>");
                    licenseItemsHTML.AppendLine("</td>");
                    licenseItemsHTML.AppendLine("</tr>");
                }

                // The transform gets three parameters: a fixed version string, the row markup
                // built above, and the assembly folder.
                var xslTransform = new XslProcessor();
                string mStudioVersion = "2019";
                xslTransform.AddParam(MStudioVersionParameter, mStudioVersion);
                xslTransform.AddParam(LicenseItemsParameter, licenseItemsHTML.ToString());
                xslTransform.AddParam(InstallationPathParameter, toolHome);

                // Reads dataXML, applies the licensesXSL template and writes the result to
                // licensesHTML.
                xslTransform.GenerateFileFromTemplate(dataXML, licensesXSL, licensesHTML);

                dte.ItemOperations.Navigate(licensesHTML, vsNavigateOptions.vsNavigateOptionsNewWindow);
            }
            catch (Exception ex)
            {
                // Every failure in the click handler, from the service lookups through file access
                // to navigation, ends here as a Critical error.
                ExceptionHandler.HandleException(_toolsPackage, ex, PublicResources.ContactNationalInstruments, ErrorType.Critical);
            }
        }
    }
}
