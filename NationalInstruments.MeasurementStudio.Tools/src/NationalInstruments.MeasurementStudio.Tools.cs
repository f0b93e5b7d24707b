/*
 * Holds a strongly typed lookup of the assembly's embedded strings and one icon, and several
 * services built on ServiceProvider. The services shown cover ASP.NET template code generation,
 * install and Visual Studio directory lookup, error reporting by dialog or event log, a shared
 * key/value store, and F1-style help. Each service takes an IServiceProvider in its constructor
 * and gets other services, such as IMsRegistryKeys, IMsShell or the Visual Studio Package, through
 * it when a member is called. Errors found in the services are thrown as MStudioException or
 * ServiceException with a suggestion string and an ErrorType, which ErrorService turns into either
 * an ErrorDialog or an event log entry.
 */
namespace NationalInstruments.MeasurementStudio.Tools
{
    using System;


    /// <summary>
    /// Every member is static, so the instance constructor is never needed to read a resource. Each
    /// property asks the shared ResourceManager for one key in the Culture set here, and returns
    /// null when the key is missing from the embedded resources.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0"), global::System.Diagnostics.DebuggerNonUserCodeAttribute(), global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources
    {

        /// <summary>
        /// Created on first read of ResourceManager and reused by every property after that.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// Passed to each GetString and GetObject call. While it stays null, ResourceManager uses
        /// the thread's current UI culture.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                // The manager is built only once, on first use, and every later property read
                // reuses the same instance.
                if ((resourceMan == null))
                {
                    // The base name must match the embedded .resources name in this assembly, or
                    // every lookup fails with MissingManifestResourceException.
                    resourceMan = new global::System.Resources.ResourceManager("NationalInstruments.MeasurementStudio.Tools.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            // Changing this affects every later lookup through this class, on all threads, because
            // the field is static.
            set
            {
                resourceCulture = value;
            }
        }

        /// <summary>
        /// Keys that start with a digit get an underscore prefix here so that they form legal C#
        /// property names.
        /// </summary>
        internal static string _110
        {
            get
            {
                return ResourceManager.GetString("110", resourceCulture);
            }
        }

        internal static string _112
        {
            get
            {
                return ResourceManager.GetString("112", resourceCulture);
            }
        }

        /// <summary>
        /// The stored object is cast to Icon, so a resource of another type under key "400" throws
        /// InvalidCastException; a missing key gives null.
        /// </summary>
        internal static global::System.Drawing.Icon _400
        {
            get
            {
                return ((global::System.Drawing.Icon)(ResourceManager.GetObject("400", resourceCulture)));
            }
        }

        internal static string AboutDialog_CloseWindow
        {
            get
            {
                return ResourceManager.GetString("AboutDialog_CloseWindow", resourceCulture);
            }
        }

        internal static string AboutDialog_CloseWindowLink
        {
            get
            {
                return ResourceManager.GetString("AboutDialog_CloseWindowLink", resourceCulture);
            }
        }

        internal static string AboutDialog_Edition
        {
            get
            {
                return ResourceManager.GetString("AboutDialog_Edition", resourceCulture);
            }
        }

        internal static string AboutDialog_Organization
        {
            get
            {
                return ResourceManager.GetString("AboutDialog_Organization", resourceCulture);
            }
        }

        internal static string AboutDialog_PatentInformation
        {
            get
            {
                return ResourceManager.GetString("AboutDialog_PatentInformation", resourceCulture);
            }
        }

        internal static string AboutDialog_SerialNumber
        {
            get
            {
                return ResourceManager.GetString("AboutDialog_SerialNumber", resourceCulture);
            }
        }

        internal static string AboutDialog_Title
        {
            get
            {
                return ResourceManager.GetString("AboutDialog_Title", resourceCulture);
            }
        }

        internal static string AboutDialog_UserName
        {
            get
            {
                return ResourceManager.GetString("AboutDialog_UserName", resourceCulture);
            }
        }

        internal static string AboutDialog_Version
        {
            get
            {
                return ResourceManager.GetString("AboutDialog_Version", resourceCulture);
            }
        }

        internal static string AddIn_AboutMStudioText
        {
            get
            {
                return ResourceManager.GetString("AddIn_AboutMStudioText", resourceCulture);
            }
        }

        internal static string Beta
        {
            get
            {
                return ResourceManager.GetString("Beta", resourceCulture);
            }
        }

        internal static string CannotCallIsBetaExpiredMethod
        {
            get
            {
                return ResourceManager.GetString("CannotCallIsBetaExpiredMethod", resourceCulture);
            }
        }

        internal static string CannotCreateLicensedObject
        {
            get
            {
                return ResourceManager.GetString("CannotCreateLicensedObject", resourceCulture);
            }
        }

        internal static string CannotCreateLicenseObject
        {
            get
            {
                return ResourceManager.GetString("CannotCreateLicenseObject", resourceCulture);
            }
        }

        internal static string CannotGetExpireDateField
        {
            get
            {
                return ResourceManager.GetString("CannotGetExpireDateField", resourceCulture);
            }
        }

        internal static string CannotGetExpireDateValue
        {
            get
            {
                return ResourceManager.GetString("CannotGetExpireDateValue", resourceCulture);
            }
        }

        internal static string CannotGetGetUnencryptedLicenseContentsMethod
        {
            get
            {
                return ResourceManager.GetString("CannotGetGetUnencryptedLicenseContentsMethod", resourceCulture);
            }
        }

        internal static string CannotGetIsBetaExpiredMethod
        {
            get
            {
                return ResourceManager.GetString("CannotGetIsBetaExpiredMethod", resourceCulture);
            }
        }

        internal static string CannotGetLicenseProperty
        {
            get
            {
                return ResourceManager.GetString("CannotGetLicenseProperty", resourceCulture);
            }
        }

        internal static string CannotGetLicenseTypeProperty
        {
            get
            {
                return ResourceManager.GetString("CannotGetLicenseTypeProperty", resourceCulture);
            }
        }

        internal static string CannotGetMStudioAssemblyInfoClass
        {
            get
            {
                return ResourceManager.GetString("CannotGetMStudioAssemblyInfoClass", resourceCulture);
            }
        }

        internal static string CheckInLicensesDialog_Content
        {
            get
            {
                return ResourceManager.GetString("CheckInLicensesDialog_Content", resourceCulture);
            }
        }

        internal static string CheckInLicensesDialog_HelpEnd
        {
            get
            {
                return ResourceManager.GetString("CheckInLicensesDialog_HelpEnd", resourceCulture);
            }
        }

        internal static string CheckInLicensesDialog_HelpLink
        {
            get
            {
                return ResourceManager.GetString("CheckInLicensesDialog_HelpLink", resourceCulture);
            }
        }

        internal static string CheckInLicensesDialog_HelpStart
        {
            get
            {
                return ResourceManager.GetString("CheckInLicensesDialog_HelpStart", resourceCulture);
            }
        }

        internal static string ComponentRegistryKeyNameInvalidFormatErrorMessage
        {
            get
            {
                return ResourceManager.GetString("ComponentRegistryKeyNameInvalidFormatErrorMessage", resourceCulture);
            }
        }

        internal static string DsmNotInstalled
        {
            get
            {
                return ResourceManager.GetString("DsmNotInstalled", resourceCulture);
            }
        }

        internal static string Evaluation
        {
            get
            {
                return ResourceManager.GetString("Evaluation", resourceCulture);
            }
        }

        internal static string ExamplesPathNotFound
        {
            get
            {
                return ResourceManager.GetString("ExamplesPathNotFound", resourceCulture);
            }
        }

        internal static string Expired
        {
            get
            {
                return ResourceManager.GetString("Expired", resourceCulture);
            }
        }

        internal static string Expires
        {
            get
            {
                return ResourceManager.GetString("Expires", resourceCulture);
            }
        }

        internal static string FindingLicenseItemsAction
        {
            get
            {
                return ResourceManager.GetString("FindingLicenseItemsAction", resourceCulture);
            }
        }

        internal static string IOTraceNotInstalled
        {
            get
            {
                return ResourceManager.GetString("IOTraceNotInstalled", resourceCulture);
            }
        }

        internal static string Licensed
        {
            get
            {
                return ResourceManager.GetString("Licensed", resourceCulture);
            }
        }

        /// <summary>
        /// Returns a composite format string meant for string.Format; the number of placeholders it
        /// expects is set in the resource, not here.
        /// </summary>
        internal static string LicenseErrorFormat
        {
            get
            {
                return ResourceManager.GetString("LicenseErrorFormat", resourceCulture);
            }
        }

        internal static string MaxNotInstalled
        {
            get
            {
                return ResourceManager.GetString("MaxNotInstalled", resourceCulture);
            }
        }

        internal static string MibNotInstalled
        {
            get
            {
                return ResourceManager.GetString("MibNotInstalled", resourceCulture);
            }
        }

        internal static string NIIOTraceInstallDirNotFound
        {
            get
            {
                return ResourceManager.GetString("NIIOTraceInstallDirNotFound", resourceCulture);
            }
        }

        internal static string NIIOTraceRegistryKeyNotFound
        {
            get
            {
                return ResourceManager.GetString("NIIOTraceRegistryKeyNotFound", resourceCulture);
            }
        }

        internal static string NoLicense
        {
            get
            {
                return ResourceManager.GetString("NoLicense", resourceCulture);
            }
        }

        internal static string NoLicenseItemsFound
        {
            get
            {
                return ResourceManager.GetString("NoLicenseItemsFound", resourceCulture);
            }
        }

        internal static string OfficialName
        {
            get
            {
                return ResourceManager.GetString("OfficialName", resourceCulture);
            }
        }

        internal static string OpeningPatentsFileFailed
        {
            get
            {
                return ResourceManager.GetString("OpeningPatentsFileFailed", resourceCulture);
            }
        }

        internal static string PackageInitializationAction
        {
            get
            {
                return ResourceManager.GetString("PackageInitializationAction", resourceCulture);
            }
        }

        internal static string PackageManagerNotInstalled
        {
            get
            {
                return ResourceManager.GetString("PackageManagerNotInstalled", resourceCulture);
            }
        }

        internal static string PatentDialog_Title
        {
            get
            {
                return ResourceManager.GetString("PatentDialog_Title", resourceCulture);
            }
        }

        internal static string ProductDetails
        {
            get
            {
                return ResourceManager.GetString("ProductDetails", resourceCulture);
            }
        }

        /// <summary>
        /// DirectoriesService passes this to string.Format with a single argument, the directory
        /// path that was not found, so it should hold only a {0} placeholder.
        /// </summary>
        internal static string DirectoryNotFoundFormat
        {
            get
            {
                return ResourceManager.GetString("DirectoryNotFoundFormat", resourceCulture);
            }
        }

        internal static string IviRegistryKeyNotFoundFormat
        {
            get
            {
                return ResourceManager.GetString("IviRegistryKeyNotFoundFormat", resourceCulture);
            }
        }

        internal static string IviRegistryValueNotFoundFormat
        {
            get
            {
                return ResourceManager.GetString("IviRegistryValueNotFoundFormat", resourceCulture);
            }
        }

        internal static string VxiPnpRegistryKeyNotFoundFormat
        {
            get
            {
                return ResourceManager.GetString("VxiPnpRegistryKeyNotFoundFormat", resourceCulture);
            }
        }

        internal static string VxiPnpRegistryValueNotFoundFormat
        {
            get
            {
                return ResourceManager.GetString("VxiPnpRegistryValueNotFoundFormat", resourceCulture);
            }
        }
    }
}

namespace NationalInstruments.MeasurementStudio.Tools.Services
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Web.Hosting;

    /// <summary>
    /// Turns ASP.NET template files into text by running them in hosted ASP.NET domains. Callers
    /// first put values into the cache with AddToCache and then call Generate, which passes the
    /// cache to the template and empties it afterwards.
    /// </summary>
    internal class AspCodeGeneratorManager : ServiceProvider, global::NationalInstruments.MeasurementStudio.Interfaces80.IMsAspCodeGeneratorManager
    {
        /// <summary>
        /// Each host maps this virtual root onto the template's physical directory.
        /// </summary>
        private const string VirtualDirectory = "/";

        /// <summary>
        /// Per-instance values handed to the next template run; Generate clears it every time, even
        /// when no host could be made.
        /// </summary>
        private Dictionary<string, object> _cache = new Dictionary<string, object>();

        public AspCodeGeneratorManager(global::System.IServiceProvider serviceProvider) : base(serviceProvider)
        {
            // The base constructor already receives the provider before this check runs.
            ParameterCheck.ValidateNotNull(serviceProvider, "serviceProvider");
        }

        /// <summary>
        /// On a duplicate key the first value is kept and the new one is dropped without any error.
        /// </summary>
        public void AddToCache(string key, object value)
        {
            ParameterCheck.ValidateNotEmpty(key, "key");

            // An IntPtr must not be zero; other value types skip the null check, because a boxed
            // value type can never be null.
            if (value is IntPtr)
            {
                ParameterCheck.ValidateNotZero((IntPtr)value, "value");
            }
            else if (!(value is ValueType))
            {
                ParameterCheck.ValidateNotNull(value, "value");
            }

            if (!_cache.ContainsKey(key))
            {
                _cache.Add(key, value);
            }
        }

        /// <summary>
        /// Example: "C:\T\page.aspx" splits into host directory "C:\T" and file "page.aspx"; any
        /// later template in "C:\T" reuses the same host. Returns an empty string when no host can
        /// be created.
        /// </summary>
        public string Generate(string templatePath)
        {
            // The file must exist before any host is created or looked up.
            ParameterCheck.ValidateFileExists(templatePath, "templatePath");

            string data = string.Empty;
            global::NationalInstruments.MeasurementStudio.CodeGeneration.AspCodeGenerator host = null;

            string directoryName = Path.GetDirectoryName(templatePath);
            string fileToGenerate = Path.GetFileName(templatePath);

            // Hosts are cached per directory in a static dictionary, so all manager instances
            // share them.
            if (_applicationHosts.ContainsKey(directoryName))
            {
                host = _applicationHosts[directoryName];
            }
            else
            {
                // The as-cast yields null if the created object is not an AspCodeGenerator, and
                // then nothing is cached or run.
                host = ApplicationHost.CreateApplicationHost(typeof(global::NationalInstruments.MeasurementStudio.CodeGeneration.AspCodeGenerator), VirtualDirectory, directoryName) as global::NationalInstruments.MeasurementStudio.CodeGeneration.AspCodeGenerator;
                if (host != null)
                {
                    _applicationHosts.Add(directoryName, host);
                }
            }

            if (host != null)
            {
                try
                {
                    // The template reads the values added through AddToCache; the cache is passed
                    // in and not copied here.
                    data = host.Execute(fileToGenerate, _cache);
                }
                catch (AppDomainUnloadedException)
                {
                    //remove from list
                    _applicationHosts.Remove(directoryName);
                    //call again to generate a new app domain
                    data = Generate(templatePath);
                }
            }

            // Clearing after each run keeps values from one template from reaching the next, so
            // callers must refill the cache before every Generate.
            _cache.Clear();

            return data;
        }

        //Key value is directory path
        private static Dictionary<string, global::NationalInstruments.MeasurementStudio.CodeGeneration.AspCodeGenerator> _applicationHosts = new Dictionary<string, global::NationalInstruments.MeasurementStudio.CodeGeneration.AspCodeGenerator>();
    }

    /// <summary>
    /// Resolves the directories the tools need from the registry, the Visual Studio package, the
    /// running assembly and the user profile. Lookups that find a directory missing throw a silent
    /// MStudioException with a repair suggestion.
    /// </summary>
    internal class DirectoriesService : ServiceProvider, global::NationalInstruments.MeasurementStudio.Interfaces80.IMsDirectories
    {
        //registry Path value.
        internal const string PathRegistryValueName = "Path";
        //Visual Studio registry value name.
        private const string INTALLDIR_VALUE_NAME = "InstallDir";

        public DirectoriesService(global::System.IServiceProvider serviceProvider) : base(serviceProvider)
        {
            ParameterCheck.ValidateNotNull(serviceProvider, "serviceProvider");
        }

        /// <summary>
        /// Reads the "Path" value from the key given by the IMsRegistryKeys service. When the
        /// service lookup yields null, the existence check is skipped and an empty string is
        /// returned.
        /// </summary>
        public string InstallationDirectory
        {
            get
            {
                global::NationalInstruments.MeasurementStudio.Interfaces80.IMsRegistryKeys keys = base.GetService<global::NationalInstruments.MeasurementStudio.Interfaces80.IMsRegistryKeys>();
                string installationDir = string.Empty;
                if (keys != null)
                {
                    installationDir = global::NationalInstruments.MeasurementStudio.Win32.RegistryUtility.GetStringValue(keys.RegistryKey, PathRegistryValueName);
                    if (!System.IO.Directory.Exists(installationDir))
                    {
                        // The message names the missing path, and ErrorType.Silent marks it for
                        // the event log rather than a dialog when it reaches ErrorService.
                        throw new MStudioException(string.Format(global::System.Globalization.CultureInfo.CurrentCulture, Resources.DirectoryNotFoundFormat, installationDir), PublicResources.RepairOrReinstallMeasurementStudio, global::NationalInstruments.MeasurementStudio.Interfaces80.ErrorType.Silent);
                    }
                }
                return installationDir;
            }
        }

        public string CommonDirectory
        {
            get
            {
                // This is the folder holding this assembly's file, found from its load location,
                // whatever the working directory is.
                return new System.IO.FileInfo(System.Reflection.Assembly.GetExecutingAssembly().Location).DirectoryName;
            }
        }

        /// <summary>
        /// Needs the Visual Studio Package service and throws a ServiceException if it cannot be
        /// found.
        /// </summary>
        public string VisualStudioEnvironmentDirectory
        {
            get
            {
                Microsoft.VisualStudio.Shell.Package package = GetService(typeof(Microsoft.VisualStudio.Shell.Package)) as Microsoft.VisualStudio.Shell.Package;
                if (package == null)
                {
                    throw new ServiceException(typeof(Microsoft.VisualStudio.Shell.Package), PublicResources.RepairOrReinstallMeasurementStudio, global::NationalInstruments.MeasurementStudio.Interfaces80.ErrorType.Silent);
                }
                // InstallDir is read from the Visual Studio application registry root. The
                // backslash is added before the existence check, so the returned path always ends
                // with one.
                string directoryPath = package.ApplicationRegistryRoot.GetValue(INTALLDIR_VALUE_NAME) as string;
                directoryPath = global::NationalInstruments.MeasurementStudio.Text.StringUtility.EnsureTrailingBackslash(directoryPath);
                if (!System.IO.Directory.Exists(directoryPath))
                {
                    throw new MStudioException(string.Format(global::System.Globalization.CultureInfo.CurrentCulture, Resources.DirectoryNotFoundFormat, directoryPath), PublicResources.RepairOrReinstallVisualStudio, global::NationalInstruments.MeasurementStudio.Interfaces80.ErrorType.Silent);
                }
                return directoryPath;
            }
        }

        public string VisualStudioProductDirectory
        {
            get
            {
                // Every read of this property throws, so callers must not use it.
                throw new InvalidOperationException();
            }
        }

        public string ApplicationData
        {
            get
            {
                // Example: an AppData folder of "D:\Roaming" becomes "D:\Roaming\Measurement
                // Studio". The result has no trailing backslash, and the folder is not created or
                // checked.
                return global::NationalInstruments.MeasurementStudio.Text.StringUtility.EnsureTrailingBackslash(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)) + "Measurement Studio";
            }
        }
    }

    /// <summary>
    /// Opens short, showing only the message, the suggestion and a Details link. Clicking the link
    /// grows the form to show the exception name and the stack trace below the separator.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
    internal class ErrorDialog : global::System.Windows.Forms.Form
    {
        /// <summary>
        /// Stays null in this form because InitializeComponent never assigns it, so the null check
        /// in Dispose guards it.
        /// </summary>
        private System.ComponentModel.Container components;
        private global::System.Windows.Forms.Button buttonOK;
        private global::System.Windows.Forms.RichTextBox textBoxStackTrace;
        private global::System.Windows.Forms.RichTextBox textBoxErrorMessage;
        private global::System.Windows.Forms.Label labelStackTrace;
        private global::System.Windows.Forms.Label labelErrorMessage;
        private global::System.Windows.Forms.Label labelExceptionName;
        private global::System.Windows.Forms.Label labelSuggestion;
        private global::System.Windows.Forms.GroupBox groupBox1;
        private global::System.Windows.Forms.LinkLabel linkLabelDetails;
        private global::System.Windows.Forms.TextBox textBoxExceptionName;
        private global::System.Windows.Forms.RichTextBox textBoxSuggestion;

        /// <summary>
        /// Empty suggestions are rejected here, but one from an IMsException replaces whatever was
        /// passed.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        public ErrorDialog(Exception exception, string suggestion)
        {
            ParameterCheck.ValidateNotNull(exception, "exception");
            ParameterCheck.ValidateNotEmpty(suggestion, "suggestion");

            // Must run before the resize below, because the resize reads the designer positions of
            // groupBox1 and buttonOK.
            this.InitializeComponent();

            // Collapses the form to the separator's top edge. With the designer values, height 441
            // becomes 190, hiding the exception name and the stack trace.
            this.ClientSize = new global::System.Drawing.Size(this.ClientSize.Width, this.groupBox1.Location.Y);
            // Puts the OK button 10 pixels above the separator: 190 - 23 - 10 = 157. Since the
            // button sits at X 311, it does not cover the Details link at Y 162.
            this.buttonOK.Location = new global::System.Drawing.Point(this.buttonOK.Location.X, this.groupBox1.Location.Y - this.buttonOK.Height - 10);

            this.textBoxErrorMessage.Text = (exception == null) ? PublicResources.UnExpectedError : exception.Message;

            if ((exception != null) && (exception is global::NationalInstruments.MeasurementStudio.Interfaces80.IMsException))
            {
                global::NationalInstruments.MeasurementStudio.Interfaces80.IMsException msException = exception as global::NationalInstruments.MeasurementStudio.Interfaces80.IMsException;
                // An IMsException carries its own suggestion, and that takes priority over the
                // argument.
                this.textBoxSuggestion.Text = msException.Suggestion;
            }
            else
            {
                this.textBoxSuggestion.Text = (suggestion == null) ? PublicResources.ContactNationalInstruments : suggestion;
            }

            if (exception == null)
            {
                this.textBoxExceptionName.Text = PublicResources.UnknownExceptionName;
            }

            // Shows the runtime type's short name, without namespace, such as "ArgumentException".
            this.textBoxExceptionName.Text = exception.GetType().Name;

            this.textBoxStackTrace.Text = (exception == null) ? string.Empty : exception.StackTrace;
        }

        /// <summary>
        /// Child controls are disposed by the base Form; this override only handles the optional
        /// components container.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-generated layout. The constructor and the Details handler depend on positions
        /// here: groupBox1 at Y 190 is the fold line, textBoxStackTrace spans Y 254 to 398, and the
        /// full form is 398 by 441.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Designer complexity.")]
        private void InitializeComponent()
        {
            global::System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(ErrorDialog));
            this.labelStackTrace = new global::System.Windows.Forms.Label();
            this.textBoxStackTrace = new global::System.Windows.Forms.RichTextBox();
            this.buttonOK = new global::System.Windows.Forms.Button();
            this.textBoxErrorMessage = new global::System.Windows.Forms.RichTextBox();
            this.labelErrorMessage = new global::System.Windows.Forms.Label();
            this.labelExceptionName = new global::System.Windows.Forms.Label();
            this.labelSuggestion = new global::System.Windows.Forms.Label();
            this.textBoxSuggestion = new global::System.Windows.Forms.RichTextBox();
            this.groupBox1 = new global::System.Windows.Forms.GroupBox();
            this.linkLabelDetails = new global::System.Windows.Forms.LinkLabel();
            this.textBoxExceptionName = new global::System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // labelStackTrace
            // 
            this.labelStackTrace.Font = new global::System.Drawing.Font("Microsoft Sans Serif", 8.25F, global::System.Drawing.FontStyle.Bold, global::System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelStackTrace.Location = new global::System.Drawing.Point(11, 235);
            this.labelStackTrace.Name = "labelStackTrace";
            this.labelStackTrace.Size = new global::System.Drawing.Size(81, 16);
            this.labelStackTrace.TabIndex = 4;
            this.labelStackTrace.Text = "Stack Trace:";
            // 
            // textBoxStackTrace
            // 
            this.textBoxStackTrace.Location = new global::System.Drawing.Point(12, 254);
            this.textBoxStackTrace.Name = "textBoxStackTrace";
            this.textBoxStackTrace.ReadOnly = true;
            this.textBoxStackTrace.Size = new global::System.Drawing.Size(373, 144);
            this.textBoxStackTrace.TabIndex = 2;
            this.textBoxStackTrace.Text = "";
            this.textBoxStackTrace.WordWrap = false;
            // 
            // buttonOK
            // 
            this.buttonOK.DialogResult = global::System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new global::System.Drawing.Point(311, 409);
            this.buttonOK.Margin = new global::System.Windows.Forms.Padding(1, 3, 3, 3);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new global::System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 1;
            this.buttonOK.Text = "OK";
            // 
            // textBoxErrorMessage
            // 
            this.textBoxErrorMessage.BorderStyle = global::System.Windows.Forms.BorderStyle.None;
            this.textBoxErrorMessage.Location = new global::System.Drawing.Point(14, 29);
            this.textBoxErrorMessage.Name = "textBoxErrorMessage";
            this.textBoxErrorMessage.ReadOnly = true;
            this.textBoxErrorMessage.Size = new global::System.Drawing.Size(372, 64);
            this.textBoxErrorMessage.TabIndex = 4;
            this.textBoxErrorMessage.Text = "";
            // 
            // labelErrorMessage
            // 
            this.labelErrorMessage.Font = new global::System.Drawing.Font("Microsoft Sans Serif", 8.25F, global::System.Drawing.FontStyle.Bold, global::System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelErrorMessage.Location = new global::System.Drawing.Point(11, 13);
            this.labelErrorMessage.Name = "labelErrorMessage";
            this.labelErrorMessage.Size = new global::System.Drawing.Size(351, 13);
            this.labelErrorMessage.TabIndex = 5;
            this.labelErrorMessage.Text = "The following error occurred:";
            // 
            // labelExceptionName
            // 
            this.labelExceptionName.Font = new global::System.Drawing.Font("Microsoft Sans Serif", 8.25F, global::System.Drawing.FontStyle.Bold, global::System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelExceptionName.Location = new global::System.Drawing.Point(10, 196);
            this.labelExceptionName.Name = "labelExceptionName";
            this.labelExceptionName.Size = new global::System.Drawing.Size(107, 13);
            this.labelExceptionName.TabIndex = 6;
            this.labelExceptionName.Text = "Exception Name:";
            // 
            // labelSuggestion
            // 
            this.labelSuggestion.Font = new global::System.Drawing.Font("Microsoft Sans Serif", 8.25F, global::System.Drawing.FontStyle.Bold, global::System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelSuggestion.Location = new global::System.Drawing.Point(11, 96);
            this.labelSuggestion.Name = "labelSuggestion";
            this.labelSuggestion.Size = new global::System.Drawing.Size(351, 13);
            this.labelSuggestion.TabIndex = 8;
            this.labelSuggestion.Text = "Try the following to fix the problem:";
            // 
            // textBoxSuggestion
            // 
            this.textBoxSuggestion.BorderStyle = global::System.Windows.Forms.BorderStyle.None;
            this.textBoxSuggestion.Location = new global::System.Drawing.Point(14, 112);
            this.textBoxSuggestion.Name = "textBoxSuggestion";
            this.textBoxSuggestion.ReadOnly = true;
            this.textBoxSuggestion.Size = new global::System.Drawing.Size(371, 37);
            this.textBoxSuggestion.TabIndex = 9;
            this.textBoxSuggestion.Text = "";
            // 
            // groupBox1
            // 
            this.groupBox1.Location = new global::System.Drawing.Point(14, 190);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new global::System.Drawing.Size(371, 3);
            this.groupBox1.TabIndex = 11;
            this.groupBox1.TabStop = false;
            // 
            // linkLabelDetails
            // 
            this.linkLabelDetails.AutoSize = true;
            this.linkLabelDetails.Location = new global::System.Drawing.Point(11, 162);
            this.linkLabelDetails.Name = "linkLabelDetails";
            this.linkLabelDetails.Size = new global::System.Drawing.Size(39, 13);
            this.linkLabelDetails.TabIndex = 12;
            this.linkLabelDetails.TabStop = true;
            this.linkLabelDetails.Text = "Details";
            this.linkLabelDetails.LinkClicked += new global::System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelDetails_LinkClicked);
            // 
            // textBoxExceptionName
            // 
            this.textBoxExceptionName.BackColor = global::System.Drawing.SystemColors.Control;
            this.textBoxExceptionName.BorderStyle = global::System.Windows.Forms.BorderStyle.None;
            this.textBoxExceptionName.Location = new global::System.Drawing.Point(14, 212);
            this.textBoxExceptionName.Name = "textBoxExceptionName";
            this.textBoxExceptionName.Size = new global::System.Drawing.Size(371, 13);
            this.textBoxExceptionName.TabIndex = 13;
            // 
            // ErrorDialog
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new global::System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new global::System.Drawing.Size(398, 441);
            this.Controls.Add(this.textBoxExceptionName);
            this.Controls.Add(this.linkLabelDetails);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.textBoxStackTrace);
            this.Controls.Add(this.labelStackTrace);
            this.Controls.Add(this.labelSuggestion);
            this.Controls.Add(this.labelExceptionName);
            this.Controls.Add(this.labelErrorMessage);
            this.Controls.Add(this.textBoxErrorMessage);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.textBoxSuggestion);
            this.FormBorderStyle = global::System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((global::System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ErrorDialog";
            this.StartPosition = global::System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "National Instruments";
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Event Handler")]
        private void linkLabelDetails_LinkClicked(object sender, global::System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            // Grows the form to fit the stack trace plus the button with 10-pixel gaps: 254 + 144
            // + 10 + 23 + 10 = 441, the full designer height.
            this.ClientSize = new global::System.Drawing.Size(this.ClientSize.Width, this.textBoxStackTrace.Location.Y + this.textBoxStackTrace.Height + 10 + this.buttonOK.Height + 10);
            // Keeps the OK button 10 pixels above the new bottom edge: 441 - 23 - 10 = 408.
            this.buttonOK.Location = new global::System.Drawing.Point(this.buttonOK.Location.X, this.ClientSize.Height - this.buttonOK.Height - 10);
        }
    }

    /// <summary>
    /// Reports an exception either in a modal ErrorDialog or as one event log entry, depending on
    /// the ErrorType passed.
    /// </summary>
    internal class ErrorService : ServiceProvider, global::NationalInstruments.MeasurementStudio.Interfaces80.IMsError
    {
        public ErrorService(global::System.IServiceProvider serviceProvider) : base(serviceProvider)
        {
            ParameterCheck.ValidateNotNull(serviceProvider, "serviceProvider");
        }

        /// <summary>
        /// Only ErrorType.Dialog shows a dialog; every other ErrorType, Silent included, goes to
        /// the event log.
        /// </summary>
        public void HandleException(Exception exception, string suggestion, global::NationalInstruments.MeasurementStudio.Interfaces80.ErrorType errorType)
        {
            ParameterCheck.NoValidation(exception, "exception");
            ParameterCheck.NoValidation(suggestion, "suggestion");
            ParameterCheck.NoValidation(errorType, "errorType");

            try
            {
                if (errorType == global::NationalInstruments.MeasurementStudio.Interfaces80.ErrorType.Dialog)
                {
                    DisplayDialog(exception, suggestion);
                }
                else
                {
                    EnterInEventLog(exception, suggestion);
                }
            }
            catch (System.ComponentModel.Win32Exception win32Exception)
            {
                global::NationalInstruments.MeasurementStudio.VisualStudio.Shell.VsMessageBox.Show(this, win32Exception.Message);
            }
        }

        [SuppressMessage("Microsoft.Usage", "CA2202:DoNotDisposeObjectsMultipleTimes")]
        private static void DisplayDialog(Exception exception, string suggestion)
        {
            // ShowDialog blocks until the user closes the form, and the using block then disposes
            // it.
            using (ErrorDialog dialog = new ErrorDialog(exception, suggestion))
            {
                dialog.ShowDialog();
            }
        }

        /// <summary>
        /// Builds the event log text. The format gets {0} message, {1} type name, {2} suggestion,
        /// {3} stack trace. A null exception gives the "unknown" name, the unexpected-error message
        /// and an empty trace.
        /// </summary>
        private static string GetErrorMessage(Exception exception, string suggestion)
        {
            string exceptionName = (exception == null) ? PublicResources.Unknown : exception.GetType().Name;
            string errorMessage = (exception == null) ? PublicResources.UnExpectedError : exception.Message;
            // A null or whitespace suggestion falls back to the contact text, but an
            // IMsException's own suggestion still overrides it below.
            suggestion = string.IsNullOrWhiteSpace(suggestion) ? PublicResources.ContactNationalInstruments : suggestion;

            if ((exception != null) && (exception is global::NationalInstruments.MeasurementStudio.Interfaces80.IMsException))
            {
                suggestion = (exception as global::NationalInstruments.MeasurementStudio.Interfaces80.IMsException).Suggestion;
            }

            string stackTrace = (exception == null) ? string.Empty : exception.StackTrace;

            return string.Format(global::System.Globalization.CultureInfo.CurrentCulture, PublicResources.ErrorMessageFormat, errorMessage, exceptionName, suggestion, stackTrace);
        }

        /// <summary>
        /// Any failure to write the log entry is ignored, so reporting an error never raises a
        /// second one.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "We do not need to handle exceptions which occur while creating an event log.")]
        private static void EnterInEventLog(Exception exception, string suggestion)
        {
            ParameterCheck.NoValidation(exception, "exception");
            ParameterCheck.NoValidation(suggestion, "suggestion");

            try
            {
                global::NationalInstruments.MeasurementStudio.Win32.EventLog.Write(GetErrorMessage(exception, suggestion));
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// One Hashtable shared by every caller that gets this service. It follows Hashtable rules: Add
    /// throws on a duplicate or null key, and the indexer returns null for a missing key.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
    internal class GlobalDictionaryService : ServiceProvider, global::NationalInstruments.MeasurementStudio.Interfaces80.IMsGlobalDictionary
    {
        private System.Collections.IDictionary _dictionary;

        public GlobalDictionaryService(global::System.IServiceProvider provider) : base(provider)
        {
            ParameterCheck.ValidateNotNull(provider, "provider");
            _dictionary = new System.Collections.Hashtable();
        }

        public void Add(object key, object value)
        {
            // Throws ArgumentException if the key is already present; use the indexer setter to
            // replace a value.
            _dictionary.Add(key, value);
        }

        public void Clear()
        {
            _dictionary.Clear();
        }

        public bool Contains(object key)
        {
            return _dictionary.Contains(key);
        }

        public void Remove(object key)
        {
            // Removing a key that is not present does nothing.
            _dictionary.Remove(key);
        }

        public object this[object key]
        {
            get
            {
                return _dictionary[key];
            }
            set
            {
                // Adds the key if it is absent, otherwise replaces the stored value.
                _dictionary[key] = value;
            }
        }

        public System.Collections.ICollection Keys
        {
            get
            {
                return _dictionary.Keys;
            }
        }

        public System.Collections.ICollection Values
        {
            get
            {
                return _dictionary.Values;
            }
        }
    }

    /// <summary>
    /// Opens the Measurement Studio .chm file at an index keyword, taken from the word at the
    /// editor caret or a fixed default topic.
    /// </summary>
    internal class HelpService : ServiceProvider, global::NationalInstruments.MeasurementStudio.Interfaces80.IMsHelp
    {
        //Path from Program Files
        private static readonly string MStudioPath = "National Instruments\\Measurement Studio";
        /// <summary>
        /// On a 64-bit OS this picks the x86 Program Files folder, so the default help path always
        /// points at the 32-bit install location.
        /// </summary>
        private static readonly string ProgramFiles32Bit = Environment.Is64BitOperatingSystem ? Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86) : Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);

        //Files containing the help documentation
        private static readonly string DefaultPath = System.IO.Path.Combine(ProgramFiles32Bit, MStudioPath);

        //Chm containing the help
        private const string MStudioHelpCHM = @"Help\MeasurementStudio.chm";

        /// <summary>
        /// Index keyword used when no document or text selection is active.
        /// </summary>
        private const string MeasurementStudio = "FUsingNIMStudioHelp";

        public HelpService(global::System.IServiceProvider serviceProvider) : base(serviceProvider)
        {
            ParameterCheck.ValidateNotNull(serviceProvider, "serviceProvider");
        }

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public void DisplayTopicFromF1Keyword(string keyword)
        {
            // Starts from the Program Files default and switches to the registered install path
            // when one is found.
            ParameterCheck.ValidateNotEmpty(keyword, "keyword");
            string helpFile = System.IO.Path.Combine(DefaultPath, MStudioHelpCHM);

            try
            {
                // Any failure in this chain, including a null service or key, falls into the empty
                // catch and leaves the default path in place. A missing value yields an empty
                // string.
                string installationPath = ServiceProvider.GetService<global::NationalInstruments.MeasurementStudio.Interfaces80.IMsRegistryKeys>(this).RegistryKey.GetValue("Path", string.Empty).ToString();
                if (!string.IsNullOrWhiteSpace(installationPath))
                {
                    helpFile = System.IO.Path.Combine(installationPath, MStudioHelpCHM);
                }
            }
            catch
            {
                //do nothing
            }
            // The .chm file is opened in the HTML Help viewer at the index entry for the keyword,
            // and the call does not wait for the viewer to close.
            global::System.Windows.Forms.Help.ShowHelp(null, helpFile, global::System.Windows.Forms.HelpNavigator.KeywordIndex, keyword);
        }

        /// <summary>
        /// Throws a ServiceException when no IMsShell is available; otherwise it always opens help,
        /// with the default keyword when no text editor is active.
        /// </summary>
        public void Show()
        {
            global::NationalInstruments.MeasurementStudio.Interfaces80.IMsShell shell = base.GetService(typeof(global::NationalInstruments.MeasurementStudio.Interfaces80.IMsShell)) as global::NationalInstruments.MeasurementStudio.Interfaces80.IMsShell;
            if (shell == null)
            {
                throw new ServiceException(typeof(global::NationalInstruments.MeasurementStudio.Interfaces80.IMsShell), PublicResources.RepairOrReinstallMeasurementStudio, global::NationalInstruments.MeasurementStudio.Interfaces80.ErrorType.Silent);
            }
            EnvDTE.Document activeDocument = shell.ActiveDocument;
            if (activeDocument == null)
            {
                this.DisplayTopicFromF1Keyword(HelpService.MeasurementStudio);
            }
            else
            {
                // Non-text documents such as designers give no TextSelection and fall back to the
                // default topic.
                EnvDTE.TextSelection activeSelection = activeDocument.Selection as EnvDTE.TextSelection;
                if (activeSelection == null)
                {
                    this.DisplayTopicFromF1Keyword(HelpService.MeasurementStudio);
                }
                else
                {
                    this.DisplayTopicFromF1Keyword(GetCurrentEditorWord(activeSelection));
                }
            }
        }

        /// <summary>
        /// Selects the word at the caret and returns it trimmed. Example: with the caret in "foo"
        /// in "foo bar", WordRight moves to the start of "bar", WordLeft with extend selects "foo
        /// ", and Trim gives "foo".
        /// </summary>
        private static string GetCurrentEditorWord(EnvDTE.TextSelection activeSel)
        {
            ParameterCheck.ValidateNotNull(activeSel, "activeSel");

            activeSel.WordRight(false, 1);
            activeSel.WordLeft(true, 1);

            string currentWord = activeSel.Text.Trim();

            // Moves without extending, so the editor is not left with the word highlighted.
            activeSel.CharLeft(false, 1);

            return currentWord;
        }
    }
}
