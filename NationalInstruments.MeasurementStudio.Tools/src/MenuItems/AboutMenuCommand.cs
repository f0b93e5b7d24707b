/*
 * Builds and opens the About page. The constructor registers a menu command. Its handler collects
 * several values and passes each as a named parameter to an XSL transform: the license edition, a
 * fixed integration version, the install folder, a product year and, when the registry service
 * offers them, installed class library versions. The transform turns Data.xml from the assembly's
 * folder into About.html in the application data folder. That page is then opened in a new window
 * through the DTE automation object. Library rows come from GetLibraryVersions and are rendered by
 * GetHtmlForClassLibraries.
 */
using System;
using System.ComponentModel.Design;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using EnvDTE;
using Microsoft.Win32;
using NationalInstruments.MeasurementStudio.Interfaces80;
using NationalInstruments.MeasurementStudio.Tools.Services;
using NationalInstruments.MeasurementStudio.Xml;
using Version = System.Version;

namespace NationalInstruments.MeasurementStudio.Tools.MenuItems
{
    internal sealed class AboutMenuCommand
    {
        private const string AboutHTMLFile = "About.html";
        private const string AboutXSLFile = "About.xsl";
        private const string DataXMLFile = "Data.xml";

        private const string UserNameParameter = "UserName";
        private const string SerialNumberParameter = "SerialNumber";
        private const string CompanyNameParameter = "CompanyName";
        private const string EditionParameter = "Edition";
        private const string InstallationPathParameter = "InstallationPath";
        private const string MStudioVersionParameter = "MStudioVersion";
        private const string IntegrationRegValueName = "VersionIntegration";
        private const string CoreRegValueName = "ClassLibraries";

        private const string ComponentNameRegexName = "ComponentName";
        private const string ComponentVersionRegexName = "ComponentVersion";
        /// <summary>
        /// Matches a subkey name ending in whitespace followed by a dotted version. The greedy name
        /// group keeps inner spaces, so "Common Core 19.0" gives the name "Common Core". "Common
        /// 19" and "Common" do not match, because at least one dot is required.
        /// </summary>
        private static readonly string ComponentRegistryKeyFormat = string.Format(@"^(?<{0}>.+)\s(?<{1}>\d+(\.\d+)+)$", ComponentNameRegexName, ComponentVersionRegexName);
        private static readonly Regex ComponentRegistryKeyRegex = new Regex(ComponentRegistryKeyFormat);
        /// <summary>
        /// Row template for the library table: {0} is the library name and {1} the version text.
        /// The concatenated rows are passed as a single string parameter of the transform.
        /// </summary>
        private const string CoreLibraryHtmlTableRowFormat = @"<tr><td nowrap="""" style=""background-color: #82AFD1"" width=""200""><span>{0}</span></td><td style = ""background-color: #82AFD1"" width=""100%""><span>{1}</span> </td></tr>";

        private readonly Package _toolsPackage;

        /// <summary>
        /// Gets the singleton instance of the command.
        /// </summary>
        public static AboutMenuCommand Instance { get; private set; }

        /// <summary>
        /// Initializes the singleton instance of the command.
        /// </summary>
        /// <param name="package">A Visual Studio package from which the command's service can be retrieved.</param>
        public static void Initialize(Microsoft.VisualStudio.Shell.Package package)
        {
            Instance = new AboutMenuCommand(package);
        }

        /// <summary>
        /// The null check runs on the result of the as cast, which is null both for a null argument
        /// and for a package of another type. If no menu command service is found, the constructor
        /// returns without registering anything.
        /// </summary>
        private AboutMenuCommand(Microsoft.VisualStudio.Shell.Package package)
        {
            ParameterCheck.ValidateNotNull(package as Package, "package");
            _toolsPackage = (Package) package;
            var commandService = _toolsPackage.GetService(typeof(IMenuCommandService)) as Microsoft.VisualStudio.Shell.OleMenuCommandService;
            if (commandService != null)
            {
                var commandIdAbout = new CommandID(Constants.MStudioMainMenuCommandSetGuid, Constants.AboutMenuCommandId);
                var command = new MenuCommand(MenuItemCallback, commandIdAbout);
                commandService.AddCommand(command);
            }
        }

        private void MenuItemCallback(object sender, EventArgs e)
        {
            try
            {
                var dte = ServiceProvider.GetService<DTE>(_toolsPackage, PublicResources.RepairOrReinstallVisualStudio);
                var msDirectories = ServiceProvider.GetService<IMsDirectories>(_toolsPackage);
                var msProduct = ServiceProvider.GetService<IMsProduct>(_toolsPackage);

                // The install folder is passed with a trailing backslash. Data.xml and About.xsl
                // are both read from this same folder.
                string toolsDirectory = new FileInfo(Assembly.GetExecutingAssembly().Location).DirectoryName + @"\";
                string aboutHtmlFilePath = Path.Combine(msDirectories.ApplicationData, AboutHTMLFile);
                // The output folder is created on first use so the transform has somewhere to
                // write About.html.
                if (!Directory.Exists(msDirectories.ApplicationData))
                {
                    Directory.CreateDirectory(msDirectories.ApplicationData);
                }

                string xsltFile = Path.Combine(toolsDirectory, AboutXSLFile);
                string dataXmlFile = Path.Combine(toolsDirectory, DataXMLFile);
                // Any About.html from an earlier run is deleted before the page is regenerated.
                if (File.Exists(aboutHtmlFilePath))
                {
                    File.Delete(aboutHtmlFilePath);
                }

                XslProcessor processor = new XslProcessor();

                // The license manager is kept open only long enough to read the edition text.
                using (LicenseManager licMgr = new LicenseManager(_toolsPackage, true))
                {
                    string edition = licMgr.EditionString;
                    if (edition != null)
                    {
                        processor.AddParam(EditionParameter, edition);
                    }
                    else
                    {
                        // Avoid TransformException with null in XsltArgumentList.AddParam
                        processor.AddParam(EditionParameter, string.Empty);
                    }
                }
                // The integration version is a fixed string passed under the name
                // VersionIntegration; it is not read from the registry.
                processor.AddParam(IntegrationRegValueName, "19.0.1.49152");
                processor.AddParam(InstallationPathParameter, toolsDirectory);

                // The library table is added only when the registry service is the concrete
                // RegistryKeys type and at least one library version is found. Otherwise the
                // ClassLibraries parameter is never set.
                IMsRegistryKeys itr = ServiceProvider.GetService<IMsRegistryKeys>(_toolsPackage);
                if (itr != null)
                {
                    RegistryKeys rk = itr as RegistryKeys;
                    if (rk != null)
                    {
                        var classLibraryVersions = GetLibraryVersions(rk.ClassLibraries);
                        if (classLibraryVersions != null && classLibraryVersions.Count > 0)
                        {
                            processor.AddParam(CoreRegValueName, GetHtmlForClassLibraries(classLibraryVersions));
                        }
                    }
                }

                var mstudioVersion = "2019";
                processor.AddParam(MStudioVersionParameter, mstudioVersion);

                processor.GenerateFileFromTemplate(dataXmlFile, xsltFile, aboutHtmlFilePath);

                dte.ItemOperations.Navigate(aboutHtmlFilePath, vsNavigateOptions.vsNavigateOptionsNewWindow);
            }
            catch (Exception ex)
            {
                // Any failure in getting services, writing the file or opening it is reported
                // through the shared handler instead of escaping the command.
                ExceptionHandler.HandleException(_toolsPackage, ex, PublicResources.ContactNationalInstruments);
            }
        }

        /// <summary>
        /// Appends one table row per entry, in the dictionary's enumeration order, formatting the
        /// Version with its ToString. The name "Analysis" with version 19.0.1 yields a row showing
        /// Analysis and 19.0.1. A null or empty dictionary yields an empty string.
        /// </summary>
        private string GetHtmlForClassLibraries(System.Collections.Generic.Dictionary<string, Version> classLibraries)
        {
            StringBuilder stringBuilder = new StringBuilder();
            if (classLibraries != null && classLibraries.Count > 0)
            {
                foreach (string key in classLibraries.Keys)
                {
                    Version version = classLibraries[key];
                    stringBuilder.Append(string.Format(CoreLibraryHtmlTableRowFormat, key, version));
                }
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Reads each subkey of the given key and keeps those whose name fits the component pattern
        /// and which hold a non-blank string value named Version. It returns name-to-version pairs;
        /// a null key gives an empty dictionary.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, Version> GetLibraryVersions(RegistryKey mstudioRegistryKey)
        {
            var mstudioComponentVersions = new System.Collections.Generic.Dictionary<string, Version>();
            if (mstudioRegistryKey != null)
            {
                var lclSubKeys = mstudioRegistryKey.GetSubKeyNames();
                foreach (var subkeyString in lclSubKeys)
                {
                    bool regexMatch = false;
                    var subkey = mstudioRegistryKey.OpenSubKey(subkeyString);
                    // A subkey that cannot be opened, or whose Version value is missing, blank or
                    // not a string, skips the match and falls through to the warning below.
                    var versionString = (subkey != null ? subkey.GetValue("Version") : null) as string;
                    if (!string.IsNullOrWhiteSpace(versionString))
                    {
                        // Match never returns null. On a failed match the named group's Value is
                        // empty, which the next check treats as no match.
                        var regexName = ComponentRegistryKeyRegex.Match(subkeyString)?.Groups[ComponentNameRegexName]?.Value;
                        if (!string.IsNullOrWhiteSpace(regexName))
                        {
                            // When two subkeys give the same name the higher version is kept; new
                            // Version throws on a malformed string, which ends the whole About
                            // command through its handler.
                            var componentVersion = new Version(versionString);
                            Version existingVersion;
                            if (!mstudioComponentVersions.TryGetValue(regexName, out existingVersion) || existingVersion < componentVersion)
                            {
                                mstudioComponentVersions[regexName] = componentVersion;
                            }
                            regexMatch = true;
                        }
                    }
                    // Skipped subkeys are written to the event log as warnings and otherwise
                    // ignored. A subkey that could not be opened is named "null" in the message.
                    if (!regexMatch)
                    {
                        string regKeyName = string.Format("\"{0}\"", subkey == null ? "null" : subkey.Name);
                        string errMsg = string.Format(Resources.ComponentRegistryKeyNameInvalidFormatErrorMessage, regKeyName);
                        Win32.EventLog.Write(errMsg, System.Diagnostics.EventLogEntryType.Warning);
                    }
                }
            }
            return mstudioComponentVersions;
        }
    }
}
