using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.ComponentModel.Design;
using System.Windows.Forms;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.Win32;

using EnvDTE;

namespace NationalInstruments.MeasurementStudio.Tools
{
    // These attributes tell the registration utility (regpkg.exe) that this class needs to be registered as package.
	[PackageRegistration(UseManagedResourcesOnly = true)]

    // Register this package to 'auto' load when someone selects Help->About
    [InstalledProductRegistration ("#110", "#112", "19.0.1.49152", IconResourceID = 400)]

    [Microsoft.VisualStudio.Shell.ProvideAutoLoadAttribute("{48EA4A80-F14E-4107-88FA-8D0016F30B9C}")] 

    // A Visual Studio component can be registered under different regitry roots; for instance
    // when you debug your package you want to register it in the experimental hive. This
    // attribute specifies the registry root to use if no one is provided to regpkg.exe with
    // the /root switch.
    [DefaultRegistryRoot("Software\\Microsoft\\VisualStudio\\14.0")]

    // This attribute is needed to let the shell know that this package exposes some menus.
    [ProvideMenuResource("Menus.ctmenu", 1)]
    [Guid(GuidList.packageString)]
    [ProvideOptionPage(typeof(Options),
    Options.OptionsMainCategoryMStudio, Options.OptionsMainPageName, 0, 0, true)]
    internal partial class Package : NationalInstruments.MeasurementStudio.VisualStudio.Shell.Package, IVsInstalledProduct, IVsShellPropertyEvents
    {
        #region Constants/Fields/Properties

        /// <summary>
        /// Must match IconResourceID in the InstalledProductRegistration attribute so the splash
        /// and About box show the same icon.
        /// </summary>
        private const uint IconID = 400;  /* Refer to resources\MstudioParkBzScr.ico */

        /// <summary>
        /// Needed to unadvise the shell property events later.
        /// </summary>
        private uint _shellPropertyChangesCookie;

        /// <summary>
        /// Gets a DTE instance.
        /// </summary>
        private DTE DTE
        {
            // Resolved on first use and cached; a missing DTE is treated as a broken installation.
            get
            {
                if (_dte == null)
                {
                    _dte = this.GetService(typeof(DTE)) as DTE;
                    if (_dte == null)
                    {
                        throw new ServiceException(typeof(DTE), PublicResources.RepairOrReinstallVisualStudio, NationalInstruments.MeasurementStudio.Interfaces80.ErrorType.VisualStudio);
                    }
                }
                return _dte;
            }
        }

        private DTE _dte;

        private DTEEvents _dteEvents;
        internal const string MStudioProductName = "Measurement Studio";

        /// <summary>
        /// Gets our dialog page (wrapper class for our .NET settings).
        /// </summary>
        public new Options Options
        {
            get
            {
                // Returns the Options page instance, created and loaded with settings by the
                // DialogPage base class.
                return GetDialogPage(typeof(Options)) as Options;
            }
        }
        #endregion

        #region Constructor / Destructor

        /// <summary>
        /// Default constructor of the package.
        /// Inside this method you can place any initialization code that does not require
        /// any Visual Studio service because at this point the package object is created but
        /// not sited yet inside Visual Studio environment. The place to do all the other
        /// initialization is the Initialize method.
        /// </summary>
        public Package()
        {
        }
        #endregion

        #region IVsPackage implementation

        /////////////////////////////////////////////////////////////////////////////
        // Overriden Package Implementation

        #region Initialization

        /// <summary>
        /// Initialization of the package; this method is called right after the package is
        /// sited, so this is the place where you can put all the initialization code that
        /// relies on services provided by Visual Studio.
        /// </summary>
        protected override void Initialize()
        {
            // Any failure below is reported, and the package then disposes itself instead of
            // staying half set up.
            try
            {
                // Zombied packages only have a few active methods (Dispose, QueryClose and IOleComponent methods) and we
                // should not expect that we will be able to use services, since they are already shut down.
                if (Zombied)
                {
                    return;
                }

                // Must come first, because the service lookups and AddService calls below need the
                // sited package.
                base.Initialize();

                IVsShell shellService = GetService(typeof(SVsShell)) as IVsShell;
                if (null == shellService)
                {
                    throw new ServiceException(typeof(SVsShell), PublicResources.RepairOrReinstallVisualStudio, NationalInstruments.MeasurementStudio.Interfaces80.ErrorType.VisualStudio);
                }

                // Registers for shell property changes; the cookie is kept so the subscription can
                // be removed later.
                shellService.AdviseShellPropertyChanges(this, out _shellPropertyChangesCookie);

                // Ask the service manager to create these services using the CreateService Delegate
                ServiceCreatorCallback creator = new ServiceCreatorCallback(OnCreateService);

                // Each service is created only on its first request, through OnCreateService.
                AddService(typeof(NationalInstruments.MeasurementStudio.Interfaces80.IMsRegistryKeys), creator);
                AddService(typeof(NationalInstruments.MeasurementStudio.Interfaces80.IMsInstall), creator);
                AddService(typeof(NationalInstruments.MeasurementStudio.Interfaces80.IMsDirectories), creator);
                AddService(typeof(NationalInstruments.MeasurementStudio.Interfaces80.IMsError), creator);
                AddService(typeof(NationalInstruments.MeasurementStudio.Interfaces80.IMsHelp), creator);
                AddService(typeof(NationalInstruments.MeasurementStudio.Interfaces80.IMsProduct), creator);
                AddService(typeof(NationalInstruments.MeasurementStudio.Interfaces85.IMsProduct2), creator);
                AddService(typeof(NationalInstruments.MeasurementStudio.Interfaces80.IMsProjectHelper), creator);
                AddService(typeof(NationalInstruments.MeasurementStudio.Interfaces80.IMsShell), creator);
                AddService(typeof(NationalInstruments.MeasurementStudio.Interfaces80.IMsAspCodeGeneratorManager), creator);
                AddService(typeof(NationalInstruments.MeasurementStudio.Interfaces80.IMsInstrumentDriverHelper), creator);
                AddService(typeof(NationalInstruments.MeasurementStudio.Interfaces80.IMsGlobalDictionary), creator);


                // Order here sets only the order of registration; each command wires itself to
                // this package.
                MenuItems.EvaluationHomePageMenuCommand.Initialize(this);
                MenuItems.BetaHomePageMenuCommand.Initialize(this);
                MenuItems.MaxMenuCommand.Initialize(this);
                MenuItems.IOTraceMenuCommand.Initialize(this);
                MenuItems.DsmMenuCommand.Initialize(this);
                MenuItems.MibMenuCommand.Initialize(this);
                MenuItems.ExamplesMenuCommand.Initialize(this);
                MenuItems.MStudioHelpMenuCommand.Initialize(this);
                MenuItems.GettingStartedGuideMenuCommand.Initialize(this);
                MenuItems.MStudioHomePageMenuCommand.Initialize(this);
                MenuItems.IDNMenuCommand.Initialize(this);
                MenuItems.NIDiscussionForumsMenuCommand.Initialize(this);
                MenuItems.TechSupportMenuCommand.Initialize(this);
                MenuItems.CheckInLicensesMenuCommand.Initialize(this);
                MenuItems.PatentsMenuCommand.Initialize(this);
                MenuItems.AboutMenuCommand.Initialize(this);
                MenuItems.LicenseMenuCommand.Initialize(this);
                MenuItems.CheckForUpdatesMenuCommand.Initialize(this);
                MenuItems.ActivateMenuCommand.Initialize(this);
                MenuItems.PurchaseMenuCommand.Initialize(this);
            }
            catch (Exception exception)
            {
                ExceptionHandler.HandleException(this, exception, PublicResources.RepairOrReinstallMeasurementStudio, NationalInstruments.MeasurementStudio.Interfaces80.ErrorType.MeasurementStudio);
                // Disposes the package after a failed Initialize, so it does not run with only
                // some services and menu commands set up.
                Dispose();
            }
        }
        #endregion
        #endregion

        #region Service callback

        /// <summary>
        /// Create (and cache) the service that was requested
        /// </summary>
        /// <param name="container"></param>
        /// <param name="serviceType"></param>
        /// <returns></returns>
        private object OnCreateService(System.ComponentModel.Design.IServiceContainer container, Type serviceType)
        {

            // Every type registered in Initialize needs a branch here, or a request for it gets
            // null.
            if (serviceType == typeof(NationalInstruments.MeasurementStudio.Interfaces80.IMsRegistryKeys))
            {
                return new Services.RegistryKeys(this);
            }

            if (serviceType == typeof(NationalInstruments.MeasurementStudio.Interfaces80.IMsInstall))
            {
                return new Services.InstallService(this);
            }

            if (serviceType == typeof(NationalInstruments.MeasurementStudio.Interfaces80.IMsDirectories))
            {
                return new Services.DirectoriesService(this);
            }

            if (serviceType == typeof(NationalInstruments.MeasurementStudio.Interfaces80.IMsError))
            {
                return new Services.ErrorService(this);
            }

            if (serviceType == typeof(NationalInstruments.MeasurementStudio.Interfaces80.IMsHelp))
            {
                return new Services.HelpService(this);
            }

            if (serviceType == typeof(NationalInstruments.MeasurementStudio.Interfaces80.IMsProduct))
            {
                return new Services.ProductService(this);
            }

            // IMsProduct and IMsProduct2 are both served by ProductService, but each request gets
            // its own instance.
            if (serviceType == typeof(NationalInstruments.MeasurementStudio.Interfaces85.IMsProduct2))
            {
                return new Services.ProductService(this);
            }

            if (serviceType == typeof(NationalInstruments.MeasurementStudio.Interfaces80.IMsProjectHelper))
            {
                return new Services.ProjectHelperService(this);
            }

            if (serviceType == typeof(NationalInstruments.MeasurementStudio.Interfaces80.IMsShell))
            {
                return new Services.ShellService(this);
            }

            if (serviceType == typeof(NationalInstruments.MeasurementStudio.Interfaces80.IMsAspCodeGeneratorManager))
            {
                return new Services.AspCodeGeneratorManager(this);
            }

            if (serviceType == typeof(NationalInstruments.MeasurementStudio.Interfaces80.IMsInstrumentDriverHelper))
            {
                return new Services.InstrumentDriverHelperService(this);
            }

            if (serviceType == typeof(NationalInstruments.MeasurementStudio.Interfaces80.IMsGlobalDictionary))
            {
                return new Services.GlobalDictionaryService(this);
            }

            return null;
        }
        #endregion

        #region VS Events

        private void OnBeginShutdown()
        {
            // Checks all licences back in as the environment shuts down; the using block releases
            // the manager afterwards.
            using (LicenseManager licenseManager = new LicenseManager(this, true))
            {
                licenseManager.CheckInAllLicenses();
            }
        }

        private void OnStartupComplete()
        {
            // Nothing is shown when the option is off or the main window is hidden, for example
            // when the environment runs without a user interface.
            if (null != Options && Options.ShowActivationStartupDialog && DTE.MainWindow.Visible)
            {
                using (LicenseManager licenseManager = new LicenseManager(this, true))
                {
                    // For beta and next release editions, show that edition's process.
                    if (licenseManager.DisplayedEdition == NationalInstruments.MeasurementStudio.Interfaces90.LicensedEdition.Beta ||
                        licenseManager.DisplayedEdition == NationalInstruments.MeasurementStudio.Interfaces90.LicensedEdition.NextRelease)
                    {
                        // Beta and next-release editions show their own startup dialog; every
                        // other edition shows the evaluation one.
                        licenseManager.ShowStartupDialog(licenseManager.DisplayedEdition);
                    }
                    else // Defaults to the evaluation process 
                    {
                        licenseManager.ShowStartupDialog(NationalInstruments.MeasurementStudio.Interfaces90.LicensedEdition.Evaluation);
                    }
                }
            }
        }
		#endregion
		
		#region IVsInstalledProduct implementation

    /// <summary>Returns the resource ID of the icon to use in the splash screen.</summary>
    /// <param name="bmp">The icon in the splash screen.</param>
    int IVsInstalledProduct.IdBmpSplash(out uint bmp)
    {
      bmp = IconID;
      return VSConstants.S_OK;
    }

    /// <summary>Returns the icon to use in the About box for this product.</summary>
    /// <param name="icon">The icon to use in the About box for this product.</param>
    int IVsInstalledProduct.IdIcoLogoForAboutbox(out uint icon)
    {
      icon = IconID;
      return VSConstants.S_OK;
    }
    /// <summary>Returns an official name for this product.</summary>
    /// <param name="officalName">The official name for this product.</param>
    int IVsInstalledProduct.OfficialName(out string officalName)
    {
      officalName = String.Format(Resources.OfficialName, NationalInstruments.Internal.MStudioAssemblyInfo.VersionYear);
      return VSConstants.S_OK;
    }

    /// <summary>Returns a description of the product, used textually in the About box.</summary>
    /// <param name="productDetails"> Copyright licensing strignand such in the about box.</param>
    int IVsInstalledProduct.ProductDetails(out string productDetails)
    {
      System.IO.FileInfo executingFile = new System.IO.FileInfo(System.Reflection.Assembly.GetExecutingAssembly().Location);
      // Uses the creation time of the assembly file on disk, so the year follows the install or
      // copy, not the build.
      productDetails = String.Format(Resources.ProductDetails, executingFile.CreationTime.Year);
      return VSConstants.S_OK;
    }

    /// <summary>Returns the registry product ID for the current installed product.</summary>
    /// <param name="productID"> Registry Key whether it is Beta, Evaluation, Licensed.</param>
    int IVsInstalledProduct.ProductID(out string productID)
    {
      // An empty product ID is returned for every edition.
      productID = string.Empty;      
      return VSConstants.S_OK;
    }
		#endregion
    }
}
