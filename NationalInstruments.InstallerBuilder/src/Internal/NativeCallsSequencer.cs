/*
 * Drives the native installer-building libraries through a fixed order of wrapper calls to turn a
 * Distribution into a built installer. A build opens the shared native session, sets general, UI
 * and launch properties, creates the user installer (files, registry, shortcuts, programs to run,
 * merge modules) and registers the selected products. It then opens the build distribution, copies
 * product installers into it, builds, reads the volumes and closes everything again. Every native
 * call is serialized through one static lock. Static flags record whether the native session and
 * the product info list are open, so that query methods can open them lazily and Uninitialize can
 * close them. Product metadata is enumerated once into a static cache, and static helpers reach
 * the instance they use through the Sequencer property.
 */
#region Using directives

using System;
using System.Windows;
using System.IO;
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows.Interop;
using System.Drawing;
using NationalInstruments.Mdf;
using System.Collections.Generic;
using System.ComponentModel;
using Microsoft.Win32;
using System.Globalization;
using NationalInstruments.InstallerBuilder.Internal;
using NationalInstruments.InstallerBuilder.Internal.Wrappers;
using System.Reflection;
using System.Threading;

#endregion

namespace NationalInstruments.InstallerBuilder.Internal
{
    /// <summary>
    /// Per-instance state is the set of wrapper references plus the user-installer and
    /// progress-callback flags. The native session flag, the product list flags, the product cache
    /// and the lock are static, so they are shared by every instance, including the default one.
    /// </summary>
    internal class NativeCallsSequencer
    {
        /// <summary>
        /// The field initializers use the wrapper singletons, but both constructors overwrite these
        /// fields. The exception is _distBuildListNativeWrapper, which no constructor takes, so it
        /// always holds its singleton.
        /// </summary>
        private BuildDeveloperPartNativeWrapper _devPartNativeWrapper = BuildDeveloperPartNativeWrapper.Instance;
        private MdfCommonNativeWrapper _commonNativeWrapper = MdfCommonNativeWrapper.Instance;
        private MdfConfigNativeWrapper _configNativeWrapper = MdfConfigNativeWrapper.Instance;
        internal BuildDeveloperPartMergerNativeWrapper _buildDeveloperPartMergerNativeWrapper = BuildDeveloperPartMergerNativeWrapper.Instance;
        private BuildDistributionNativeWrapper _buildDistributionNativeWrapper = BuildDistributionNativeWrapper.Instance;
        private DistributionCopyListNativeWrapper _distCopyListNativeWrapper = DistributionCopyListNativeWrapper.Instance;
        private ProductInfoNativeWrapper _productInfoNativeWrapper = ProductInfoNativeWrapper.Instance;
        private ProductInfoListNativeWrapper _productInfoListNativeWrapper = ProductInfoListNativeWrapper.Instance;
        private ProductInfoMaxSupportNativeWrapper _maxSupportNativeWrapper = ProductInfoMaxSupportNativeWrapper.Instance;
        private ProductPreviewNativeWrapper _productPreviewNativeWrapper = ProductPreviewNativeWrapper.Instance;
        private DistributionBuildListNativeWrapper _distBuildListNativeWrapper = DistributionBuildListNativeWrapper.Instance;
        /// <summary>
        /// Built once when the type is initialized.
        /// OverrideExcludeRuntimeBehaviorForSpecificProducts removes each id after handling it, so
        /// each listed product is overridden at most once per process.
        /// </summary>
        private static IList ListOfProductsToOverride = GetListOfProductsToOverride();

        /// <summary>
        /// Chains to the full constructor with the singleton instance of each of the ten wrapper
        /// types it accepts.
        /// </summary>
        public NativeCallsSequencer()
            : this(MdfCommonNativeWrapper.Instance, MdfConfigNativeWrapper.Instance, BuildDeveloperPartNativeWrapper.Instance,
                    BuildDeveloperPartMergerNativeWrapper.Instance, BuildDistributionNativeWrapper.Instance, DistributionCopyListNativeWrapper.Instance,
                    ProductInfoNativeWrapper.Instance, ProductInfoListNativeWrapper.Instance, ProductInfoMaxSupportNativeWrapper.Instance,
                    ProductPreviewNativeWrapper.Instance)
        { }

        /// <summary>
        /// Create a native executor with the instances of passed in native wrappers.
        /// </summary>
        /// <param name="commonNativeWrapper">The instance of <see cref="NationalInstruments.InstallerBuilder.Internal.Wrappers.MdfCommonNativeWrapper"/>, class/>.</param>
        /// <param name="configNativeWrapper">The instance of <see cref=" NationalInstruments.InstallerBuilder.Internal.Wrappers.MdfConfigNativeWrapper"/>, class/>.</param>
        /// <param name="devPartNativeWrapper">The instance of <see cref="NationalInstruments.InstallerBuilder.Internal.Wrappers.BuildDeveloperPartNativeWrapper"/>, class/>.</param>
        /// <param name="buildDeveloperPartMergerNativeWrapper">The instance of <see cref="NationalInstruments.InstallerBuilder.Internal.Wrappers.BuildDeveloperPartMergerNativeWrapper"/>, class/>.</param>
        /// <param name="buildDistributionNativeWrapper">The instance of <see cref="NationalInstruments.InstallerBuilder.Internal.Wrappers.BuildDistributionNativeWrapper"/>, class/>.</param>
        /// <param name="distCopyListNativeWrapper">The instance of <see cref="NationalInstruments.InstallerBuilder.Internal.Wrappers.DistributionCopyListNativeWrapper"/>, class/>.</param>
        /// <param name="productInfoNativeWrapper">The instance of <see cref="NationalInstruments.InstallerBuilder.Internal.Wrappers.ProductInfoNativeWrapper"/>, class/>.</param>
        /// <param name="productInfoListNativeWrapper">The instance of <see cref="NationalInstruments.InstallerBuilder.Internal.Wrappers.ProductInfoListNativeWrapper"/>, class/>.</param>
        /// <param name="maxSupportNativeWrapper">The instance of <see cref="NationalInstruments.InstallerBuilder.Internal.Wrappers.ProductInfoMaxSupportNativeWrapper"/>, class/>.</param>
        /// <param name="productPreviewNativeLayer">The instance of <see cref="NationalInstruments.InstallerBuilder.Internal.Wrappers.ProductPreviewNativeWrapper"/>, class/>.</param>
        public NativeCallsSequencer(MdfCommonNativeWrapper commonNativeWrapper, MdfConfigNativeWrapper configNativeWrapper, BuildDeveloperPartNativeWrapper devPartNativeWrapper, BuildDeveloperPartMergerNativeWrapper buildDeveloperPartMergerNativeWrapper,
            BuildDistributionNativeWrapper buildDistributionNativeWrapper, DistributionCopyListNativeWrapper distCopyListNativeWrapper, ProductInfoNativeWrapper productInfoNativeWrapper,
            ProductInfoListNativeWrapper productInfoListNativeWrapper, ProductInfoMaxSupportNativeWrapper maxSupportNativeWrapper, ProductPreviewNativeWrapper productPreviewNativeLayer)
        {
            // Every wrapper is checked before any field is assigned, so a null argument stops
            // construction before the instance holds a mix of old and new wrappers.
            Validator.ThrowIfNullArgument(commonNativeWrapper, "commonNativeWrapper");
            Validator.ThrowIfNullArgument(configNativeWrapper, "configNativeWrapper");
            Validator.ThrowIfNullArgument(devPartNativeWrapper, "devPartNativeWrapper");
            Validator.ThrowIfNullArgument(buildDeveloperPartMergerNativeWrapper, "buildDeveloperPartMergerNativeWrapper");
            Validator.ThrowIfNullArgument(buildDistributionNativeWrapper, "buildDistributionNativeWrapper");
            Validator.ThrowIfNullArgument(distCopyListNativeWrapper, "distCopyListNativeWrapper");
            Validator.ThrowIfNullArgument(productInfoNativeWrapper, "productInfoNativeWrapper");
            Validator.ThrowIfNullArgument(productInfoListNativeWrapper, "productInfoListNativeWrapper");
            Validator.ThrowIfNullArgument(maxSupportNativeWrapper, "maxSupportNativeWrapper");
            Validator.ThrowIfNullArgument(productPreviewNativeLayer, "productPreviewNativeLayer");
            this._devPartNativeWrapper = devPartNativeWrapper;
            this._commonNativeWrapper = commonNativeWrapper;
            this._configNativeWrapper = configNativeWrapper;
            this._buildDeveloperPartMergerNativeWrapper = buildDeveloperPartMergerNativeWrapper;
            this._buildDistributionNativeWrapper = buildDistributionNativeWrapper;
            this._distCopyListNativeWrapper = distCopyListNativeWrapper;
            this._productInfoNativeWrapper = productInfoNativeWrapper;
            this._productInfoListNativeWrapper = productInfoListNativeWrapper;
            this._maxSupportNativeWrapper = maxSupportNativeWrapper;
            this._productPreviewNativeWrapper = productPreviewNativeLayer;
        }

        /// <summary>
        /// Guards every native call in this class, across all instances, because it is static. C#
        /// lock is reentrant on the same thread. That is why BuildInternal can hold it while
        /// Initialize, CacheNIProducts or OpenProductList lock it again.
        /// </summary>
        private static object _buildInProgressLockObject = new object();
        private static object _initMdfLockObject = new object();
        /// <summary>
        /// Static product cache filled by GetNIProductsInternal the first time it is found empty.
        /// Nothing shown here ever clears it, so later calls return the same entries.
        /// </summary>
        private static List<IProduct> _niProducts = new List<IProduct>();
        /// <summary>
        /// Starts at DataToCache. CacheNIProducts moves it to DataCached after its first full pass,
        /// so later builds skip re-reading the product metadata.
        /// </summary>
        private static DataCacheState _dataCacheState = DataCacheState.DataToCache;
        #region Members

        private const int CorePartUpgradeCodeEnumValue = 1;
        /// <summary>
        /// Used as exception text. BuildInternal recognizes an abort by checking whether the
        /// exception message ends with this value's string form, so DoAbortBuild and
        /// UpdateDistributionCopyList must throw with exactly that text.
        /// </summary>
        private const int BuildAbortedErrorCode = -100;
        /// <summary>
        /// Set by InitializeUserInstaller right after the devpart session opens and cleared by
        /// UninializeUserInstaller. VerifyIfMdfUserInstallerInitialized checks it before any step
        /// that adds content to the user installer.
        /// </summary>
        private bool _mdfUserInstallerInitialized;
        /// <summary>
        /// True while the native product info list is open. OpenProductList and
        /// CloseProductInfoList keep it in step with the wrapper's Open and Close calls.
        /// </summary>
        private static bool _productListOpened = false;
        /// <summary>
        /// Set by CacheNIProducts after its pass and cleared at the start of the next
        /// CacheNIProducts call. While it is true, every OpenProductList call closes and reopens an
        /// already open list.
        /// </summary>
        private static bool _productListCloseRequested = false;
        /// <summary>
        /// Written by the dialog callback on the dispatcher thread and read by the waiting thread
        /// in ShowInstallerMissingMessage after the event is signaled.
        /// </summary>
        private static bool _abortOperation = false;
        /// <summary>
        /// Logging setting used whenever DefaultMdfInitialization opens the session lazily for
        /// queries outside a build.
        /// </summary>
        private const bool DefaultEnableDebugLogging = true;
        
        #region Messages
        private const string AbortBuildMessage = "Click Cancel to abort build.";
        private const string RetryFindingMediaMessage = "Click OK to retry.";

        /// <summary>
        /// Each reason text is paired with one ReasonForMissingInstaller case in
        /// ShowInstallerMissingMessage and prefixed to the retry and cancel prompt there.
        /// </summary>
        private const string InstallerMissingReasonNotDistribution = "The media is present but does not contain a valid NI distribution.";
        private const string InstallerMissingReasonRemovableMediaNotFound = "There is no CD/DVD or other removable media in the drive. ";
        private const string InstallerMissingReasonNetworkLocationNotAccessible = "The network location cannot be accessed.";
        private const string InstallerMissingReasonPathNotFound = "The path to the distribution does not exist. A drive is not present, a network path is no longer valid, or a local directory has been deleted.";
        private const string InstallerMissingReasonIncorrectDistribution = "A valid NI distribution exists at the specified location but it is not the expected one.";
        private const string InstallerMissingReasonDestinationConflict = "The specified location is the same as the build directory, or it is a parent or child of the build directory. This is not allowed.";
        private const string InstallerMissingReasonProductMissing = "The specified location refers to a product that was not installed from a distribution, and that product is not there.";
        private const string InstallerMissingReasonWrongVolume = "For multi-volume distributions, the right distribution was found at the specified location, but it is the wrong volume.";

        /// <summary>
        /// Records whether a progress callback is registered with the native side, so the next
        /// build can unregister it before registering its own.
        /// </summary>
        private bool _isBuildProgressCallBackSet = false;

        /// <summary>
        /// Static, so it describes the single native session shared by every instance. Initialize
        /// sets it and Uninitialize clears it, both under the build lock. DefaultMdfInitialization
        /// and VerifyIfMdfInitialized read it.
        /// </summary>
        internal static bool MdfInitialized = false;
        
        #endregion

        /// <summary>
        /// Global instance of the NativeCallsSequencer.
        /// </summary>
        private static NativeCallsSequencer _sequencer;

        /// <summary>
        /// Built during type initialization from the wrapper singletons. It serves as the fallback
        /// for Sequencer until a different instance is assigned.
        /// </summary>
        private static readonly NativeCallsSequencer _defaultSequencer = new NativeCallsSequencer();

        /// <summary>
        /// Static helpers in this class go through this property, so assigning a test instance
        /// redirects them. The setter rejects null, so once a custom instance is set it cannot be
        /// cleared back to the default through this property.
        /// </summary>
        internal static NativeCallsSequencer Sequencer
        {
            get { return _sequencer ?? DefaultSequencer; }
            set
            {
                Validator.ThrowIfNullArgument(value, "value");
                if (_sequencer != value)
                {
                    _sequencer = value;
                }
            }
        }

        private static NativeCallsSequencer DefaultSequencer
        {
            get { return _defaultSequencer; }
        }

        private enum DataCacheState
        {
            DataToCache = 0, DataCached

        }

        /// <summary>
        /// Returns false whenever no abort is pending. When the common wrapper's abort flag is set,
        /// it marks the wrapper as aborted, calls Abort and throws an exception whose message is
        /// the abort code, so the catch in BuildInternal reports Aborted instead of an error.
        /// </summary>
        internal bool DoAbortBuild()
        {
            if (_commonNativeWrapper._abortBuild == true)
            {
                _commonNativeWrapper._aborted = true;
                _commonNativeWrapper.Abort();
                //We need to throw the exception for the same reason as the call inside build function.
                throw new Exception(BuildAbortedErrorCode.ToString(CultureInfo.CurrentCulture));
            }
            return _commonNativeWrapper._abortBuild;
        }

        /// <summary>
        /// Key values passed to SetDialogEnabled and SetMAXImportOptions. InfoTypeExcludeRuntime is
        /// the info type passed to GetFlavorOtherInfo.
        /// </summary>
        const int DefaultAllowDirectorySelection = 3;
        const int DefaultFeatureTreeDialogKeyValue = 5;
        const int DefaultMAXOptionTypeUIVisibility = 0;
        const int DefaultMAXOptionTypeImportMode = 1;
        const int InfoTypeExcludeRuntime = 1;
        /// <summary>
        /// Appended directly to MdfHelper.TempDirectory with no separator added, so the placeholder
        /// path is formed correctly only when that directory string ends in one.
        /// </summary>
        private const string imageFile = "TempImage.bmp";
        /// <summary>
        /// Holding the delegate in a field keeps it reachable while the native side has it
        /// registered as the progress callback. BuildInternal drops the reference when each build
        /// ends.
        /// </summary>
        BuildProgressStatusChangedCallback _buildStatusChangedCallback;
        private const string InstallerBuilderWarningMessage = "Installer Builder Media Prompt";
        #endregion Members

        #region Native call sequencer handling.


        #region Build NI Installer

        /// <summary>
        /// Property names passed to AddEntryToNiPathsRequested in PreUnInitilizeUserInstaller,
        /// alongside NIDIR and NIDIR64.
        /// </summary>
        internal const string PublicDocuments = "NIPUBDOCSDIR";

        internal const string CommonDocuments = "NICSIDLCOMMONDOCUMENTS";

        /// <summary>
        /// File-name prefix compared case-insensitively. Merge modules whose file names start with
        /// it are never loaded by AddMergeModules or AddAllDependencies.
        /// </summary>
        private const string NIMetaUtilsMsmFile = "nimetautils";
        /// <summary>
        /// Builds the distribution.
        /// </summary>
        /// <param name="dist">The distribution.</param>
        /// <param name="debugLogFile">The debug log file.</param>
        public void Build(Distribution dist, string debugLogFile, bool enableDebugLogFile, Language language)
        {
            // The output is discarded. Passing false for getBuildOutput means no volume list,
            // bad-module list or merge module load results are gathered.
            IBuildOutput buildOutput = BuildOutput.Empty;
            bool getBuildOutput = false;
            Build(dist, debugLogFile, enableDebugLogFile, language, getBuildOutput, out buildOutput);
        }

        public void Build(Distribution dist, string debugLogFile, bool enableDebugLogFile, Language language, bool getBuildOutput, out IBuildOutput buildOutput)
        {
            BuildInternal(dist, debugLogFile, enableDebugLogFile, language, getBuildOutput, out buildOutput);
        }

        /// <summary>
        /// Returns through buildOutput in every case that does not throw. If a BeforeBuild handler
        /// cancels, nothing is built and the output still ends with BuildStatus.BuildCompleted,
        /// because only Aborted is preserved at the end.
        /// </summary>
        private void BuildInternal(Distribution dist, string debugLogFile, bool enableDebugLogFile, Language language, bool getBuildOutput, out IBuildOutput buildOutput)
        {
            // The writer's BeginBuildConfig call and its EndBuildConfig or EndBuildConfigSilent
            // call bracket the build. File and product information is written only after a
            // successful native build.
            BuildOutputConfigFileWriter buildOutputConfigfileWriter = new BuildOutputConfigFileWriter(dist);
            // Always non-null so the catch and the final status step can set BuildStatus. It is
            // also what CreateUserInstaller hands to AddMergeModules, which returns early on a
            // null output.
            BuildOutput tempBuildOutput = new BuildOutput();
            if (BeginBuild(dist))
            {
                buildOutputConfigfileWriter.BeginBuildConfig();
                // Held for the whole build, so no query method on any instance can interleave
                // native calls with the build sequence.
                lock (_buildInProgressLockObject)
                {
                    // Runs before the session is opened for the build. On its first pass it opens
                    // a session with the default caching log. The check below then closes that
                    // session so the build reopens it with its own log file.
                    CacheNIProducts();
                   
                    try
                    {
                        // Initialize does nothing while the session is open, so an open session is
                        // closed first. The previous debug log is then deleted so this build's log
                        // starts empty.
                        if (MdfInitialized)
                        {
                            // Uninitializing this for the case of repeated calls of Build.
                            Uninitialize();
                            if (File.Exists(debugLogFile))
                            {
                                File.Delete(debugLogFile);
                            }
                        }

                        // Setting the initial properties.
                        Initialize(debugLogFile, enableDebugLogFile, language);
                        // The common wrapper keeps a reference to the distribution only for the
                        // duration of the build. It is cleared on both the success path and the
                        // failure path.
                        _commonNativeWrapper._dist = dist;
                        SetBuildProcessStatusCallBack(dist);
                        // Turned off for the build regardless of any value set earlier through
                        // SetMdfOptions.
                        _commonNativeWrapper.SetMDFOptions(MdfOption.IncludePatchTargetsWithPatches, false);
                        dist.BuildStageMdfInitialized();
                        // Previews the selected products and lets the native side show the
                        // unavailable-products dialog before anything is built.
                        InitializePreview(dist, dist.SelectedProducts);
                        // May append products to dist.SelectedProducts. It must stay ahead of
                        // AddNIProductsToDistribution, which reads that list to register products
                        // with the native build list.
                        AddMaxConfigurationRelatedProducts(dist, dist.UserInstaller.MAXConfigurationFile);
                        // Entry 0 comes from the distribution's settings. An X86 build adds one
                        // more entry for the 32-bit directory. Other bitness modes add entries 1
                        // and 2 for the 64-bit and 32-bit directories.
                        _configNativeWrapper.SetDirectoryDlgInfo(dist.InstallationUISettings.DirectoryDialog.Index, dist.InstallationUISettings.DirectoryDialog.DirectoryProperty);
                        _configNativeWrapper.SetDirectoryDlgString(0, "Target directory for application");
                        if (dist.UserInstaller.BitnessMode == BitnessMode.X86)
                        {
                            _configNativeWrapper.SetDirectoryDlgInfo(1, "NIDIR");
                            _configNativeWrapper.SetDirectoryDlgString(1, "Target directory for National Instruments software");
                        }
                        else
                        {
                            _configNativeWrapper.SetDirectoryDlgInfo(1, "NIDIR64");
                            _configNativeWrapper.SetDirectoryDlgString(1, "Target directory for 64-bit National Instruments software");
                            _configNativeWrapper.SetDirectoryDlgInfo(2, "NIDIR");
                            _configNativeWrapper.SetDirectoryDlgString(2, "Target directory for 32-bit National Instruments software");
                        }
                        // Requires the session opened by Initialize above. It throws
                        // InvalidOperationException otherwise.
                        SetGeneralProperties(dist);
                        #region Developer operations
                        dist.BuildStageDeveloperOptionsConfigured();
                        AddNIProductsToDistribution(dist.SelectedProducts);
                        // Build output.
                        if (getBuildOutput)
                        {
                            // Replaced with a fresh output that carries the build directory. The
                            // earlier instance was only a placeholder for the no-output case.
                            tempBuildOutput = new BuildOutput();
                            tempBuildOutput.BuildDirectory = dist.BuildOutputSettings.BuildDirectory;
                        }
                        // Opens, fills and closes the devpart user installer before the build
                        // distribution is opened on the next line.
                        CreateUserInstaller(dist, getBuildOutput, tempBuildOutput);
                        InitializeBuildDistribution(dist);
                        // Copies product installers into the open build distribution. It is
                        // skipped when no products are selected or the output is already marked
                        // Aborted.
                        UpdateDistributionCopyList(dist, tempBuildOutput);
                        _buildDistributionNativeWrapper.Build();
                        if (getBuildOutput)
                        {
                            List<IVolumeInformation> temp = new List<IVolumeInformation>();
                            // Volume count and details are read between Build and Close, while the
                            // build distribution wrapper is still open.
                            int originalBuildVolume = GetVolumesCount();
                            for (uint index = 0; index < originalBuildVolume; index++)
                            {
                                temp.Add(CreateVolumeInformation(index));
                            }
                            tempBuildOutput._volumes = temp;
                        }
                        _buildDistributionNativeWrapper.Close();

                        // Success path cleanup: drop the distribution reference and close the
                        // product list and the session, so the next call starts from a closed
                        // state.
                        _commonNativeWrapper._dist = null;
                        Uninitialize();
                        buildOutputConfigfileWriter.WriteFilesInformation();
                        buildOutputConfigfileWriter.WriteAddedNIProductsInformation();
                        #endregion
                    }
                    catch (Exception exception)
                    {
                        // Best-effort cleanup whose own exceptions are swallowed, so the original
                        // exception alone decides the reported status.
                        try
                        {
                            _commonNativeWrapper._dist = null;
                            UninializeUserInstaller(dist);
                            Uninitialize();
                        }
                        catch
                        {
                        }
                        buildOutputConfigfileWriter.EndBuildConfigSilent();
                        // An exception is treated as an abort when its message ends with the abort
                        // code or when the abort flag was set. Any other exception is wrapped with
                        // a generic message and passed to Validator.ThrowException.
                        if (exception.Message.EndsWith(BuildAbortedErrorCode.ToString(CultureInfo.CurrentCulture))
                            || _commonNativeWrapper._abortBuild == true)
                        {
                            tempBuildOutput.BuildStatus = BuildStatus.Aborted;
                        }
                        else
                        {
                            tempBuildOutput.BuildStatus = BuildStatus.ErrorOccurred;
                            Validator.ThrowException("Error: An internal installer builder error occurred during build.", exception);
                        }
                    }
                }
                // Raised after the lock is released, and also after an abort, since the abort
                // branch does not rethrow.
                dist.RaiseBuildCompleted();
                buildOutputConfigfileWriter.EndBuildConfig();
            }
            // Cleared after every call, including a cancelled BeforeBuild, so the handler delegate
            // is not kept past the build.
            _buildStatusChangedCallback = null;
            // Aborted is the only status kept. Any other value, including the default, ends as
            // BuildCompleted.
            if (tempBuildOutput.BuildStatus != BuildStatus.Aborted)
            {
                tempBuildOutput.BuildStatus = BuildStatus.BuildCompleted;
            }
            buildOutput = tempBuildOutput;
        }

        /// <summary>
        /// Aborts the build.
        /// </summary>
        internal void AbortBuild()
        {
            // Only sets the request on the common wrapper. The running build notices it through
            // DoAbortBuild or through the flag check in BuildInternal's catch.
            _commonNativeWrapper.AbortBuild();
        }
        #endregion

        /// <summary>
        /// Opens the shared session with the default caching log path and English only when it is
        /// closed. Query methods call this under the build lock, so they can run outside a build.
        /// The session stays open until the next Uninitialize.
        /// </summary>
        private void DefaultMdfInitialization()
        {
            if(!(MdfInitialized))
            {
                this.Initialize(MdfHelper.GetDefaultDebugLogPathForCaching(), DefaultEnableDebugLogging);
            }
        }

        /// <summary>
        /// Opens the common wrapper and sets the static flag before the logging setup, so a failure
        /// in the logging steps still leaves the session marked open. The debug log name and the
        /// developer language are sent only when logging is enabled. With logging disabled, the
        /// language argument has no effect.
        /// </summary>
        private void Initialize(string debugLogFile, bool enableDebugLogging, Language language = Language.English)
        {
            lock (_buildInProgressLockObject)
            {
                if (!MdfInitialized)
                {
                    _commonNativeWrapper.Open();
                    MdfInitialized = true;
                    if(enableDebugLogging == true)
                    {
                        #region Initial settings

                        string debugLogFileLocation, debugLogFileName;
                        // Splits the full log path into its directory and file name. Only the
                        // directory is used, to ensure it can be created before the native side
                        // writes the log there.
                        MdfHelper.ExtractLocationAndFileName(debugLogFile, out debugLogFileName, out debugLogFileLocation, "debugLogFile");
                        Validator.ThrowIfDirectoryNotCreatable(debugLogFileLocation);
                        _commonNativeWrapper.SetDebugLogFileName(debugLogFile);
                        _configNativeWrapper.SetDeveloperLanguage(language);
                        _commonNativeWrapper.EnableDebugLog(enableDebugLogging);
                    }
                }
                #endregion
            }
        }
        
        /// <summary>
        /// The flag is tested before taking the lock. The product info list is closed before the
        /// common session. That list is closed through the global Sequencer, not through this
        /// instance.
        /// </summary>
        private void Uninitialize()
        {
            if (MdfInitialized)
            {
                lock (_buildInProgressLockObject)
                {
                    CloseProductInfoList(Sequencer);
                    _commonNativeWrapper.Close();
                    MdfInitialized = false;
                }
            }
        }

        #endregion

        /// <summary>
        /// Skips the assignment when the instance is already current. Through the property setter,
        /// a null argument throws.
        /// </summary>
        internal static void SetSequencer(NativeCallsSequencer sequencer)
        {
            if (Sequencer != sequencer)
            {
                Sequencer = sequencer;
            }
        }

        #region Build Time.
        /// <summary>
        /// Begins the build.
        /// </summary>
        /// <param name="dist">The distribution.</param>
        private bool BeginBuild(Distribution dist)
        {
            CancelEventArgs beforeBuildArgs = new CancelEventArgs();
            dist.RaiseBeforeBuild(beforeBuildArgs);
            if (beforeBuildArgs.Cancel)
            {
                return false;
            }
            
            #region Delete old build directories.
            
            // Actually we don't need to do this always - but we do not know if user is using the same directory for any other purpose.
            if (Directory.Exists(dist.BuildOutputSettings.BuildDirectoryInternal))
            {
                try
                {
                    DirectoryInfo buildDirInfo = new DirectoryInfo(dist.BuildOutputSettings.BuildDirectoryInternal);

                    // Delete only sibling volumes - not the user files/folders.
                    foreach (DirectoryInfo volDir in buildDirInfo.GetDirectories("Volume*"))
                    {
                        Directory.Delete(volDir.FullName, true);
                    }
                }
                catch (IOException e)
                {
                    // Only IOException is wrapped with guidance about open files. Other exceptions
                    // from the deletion propagate unchanged.
                    throw new IOException("Error occured while deleting the build directory. Ensure that file(s) are not open in other programs, and directory is not open in other programs, (e.g. like Explorer).", e);
                }
            }
            // Verify its existence.
            Validator.ThrowIfDirectoryNotCreatable(dist.BuildOutputSettings.BuildDirectoryInternal);
            #endregion
            return true;
        }
        #endregion

        /// <summary>
        /// Requires an open session. Passing checkingOnly true leaves the build directory unset.
        /// The readme and the license are sent only when non-blank. Product activation is always
        /// set to ShowAlwaysOnInstallEnd, and graphics and launch conditions are applied last.
        /// </summary>
        internal void SetGeneralProperties(Distribution dist, bool checkingOnly = false)
        {
            VerifyIfMdfInitialized();
            _configNativeWrapper.SetExeFileName(dist.UserInstaller.InstallerExecutableName);
            _configNativeWrapper.SetDistributionLanguage(dist.GetLanguage(dist.InstallationUISettings.Language));
            if (checkingOnly == false)
            {
                _configNativeWrapper.SetBuildDir(dist.BuildOutputSettings.BuildDirectoryInternal);
            }
            _configNativeWrapper.SetBuildMode(dist.GetBuildMode());
            if (!string.IsNullOrWhiteSpace(dist.InstallationUISettings.ReadMeFile))
            {
                _configNativeWrapper.SetReadme(dist.InstallationUISettings.ReadMeFile);
            }
            if (!string.IsNullOrWhiteSpace(dist.InstallationUISettings.LicenseFile))
            {
                _configNativeWrapper.SetCustomLicense(dist.InstallationUISettings.LicenseFile);
            }
            _configNativeWrapper.SetProductActivation(ActivationMode.ShowAlwaysOnInstallEnd);
            AddCustomGraphics(dist);
            AddInstallerLaunchConditions(dist);
        }

        /// <summary>
        /// Each of the three conditions is independent and is added only when it is not None. A
        /// distribution with only a minimum .NET version set therefore produces exactly one launch
        /// condition.
        /// </summary>
        private void AddInstallerLaunchConditions(Distribution dist)
        {
            if (dist.LaunchCondition.MinimumOperatingSystem != SupportedOperatingSystem.None)
            {
                _configNativeWrapper.AddLaunchCondition(dist.LaunchCondition.MinimumOperatingSystem.MinOSCondition,
                    dist.LaunchCondition.MinimumOperatingSystem.MinOSConditionFailDescription);
            }

            if (dist.LaunchCondition.MaximumOperatingSystem != SupportedOperatingSystem.None)
            {
                _configNativeWrapper.AddLaunchCondition(dist.LaunchCondition.MaximumOperatingSystem.MaxOSCondition,
                    dist.LaunchCondition.MaximumOperatingSystem.MaxOSConditionFailDescription);
            }
            if (dist.LaunchCondition.MinimumDotNetVersion != SupportedDotNetVersion.None)
            {
                _configNativeWrapper.AddLaunchCondition(dist.LaunchCondition.MinimumDotNetVersion.GetDotNetLaunchCondition(),
                    dist.LaunchCondition.MinimumDotNetVersion.GetDotNetLaunchConditionDescription());
            }
        }
        /// <summary>
        /// Sends a banner and a background path only when at least one is configured. A path whose
        /// file is missing is replaced by a 1x1 transparent bitmap written once to the temp
        /// directory and reused afterwards.
        /// </summary>
        private void AddCustomGraphics(Distribution dist)
        {
            string bannerPath = null, backgroundPath = null;
            InstallationUISettings s = dist.InstallationUISettings;
            #region Verifying the availability of the banner and background paths.
            if (File.Exists(s.BannerImagePath))
            {
                bannerPath = s.BannerImagePath;
            }
            if (File.Exists(s.BackgroundImagePath))
            {
                backgroundPath = s.BackgroundImagePath;
            }
            #endregion

            // Tests the configured strings rather than file existence. If both are blank, no
            // graphics call is made at all.
            if (string.IsNullOrWhiteSpace(s.BannerImagePath) && string.IsNullOrWhiteSpace(s.BackgroundImagePath))
            {
                return;
            }

            // We have to create a dummy image.
            if (bannerPath == null || backgroundPath == null)
            {
                string tempFolder = MdfHelper.TempDirectory;
                string tempFilePath = tempFolder + imageFile;

                if(!File.Exists(tempFilePath))
                {
                    // Creating a temp direcotry.
                    if (!Directory.Exists(tempFolder))
                    {
                        Directory.CreateDirectory(tempFolder);
                    }

                    // Creating a single pixcel blank image bitmap image for temporary storage.
                    Bitmap image = new Bitmap(1, 1);
                    image.SetPixel(0, 0, Color.Transparent);
                    image.Save(tempFilePath, System.Drawing.Imaging.ImageFormat.Bmp);
                }
                // The placeholder goes to the banner when no usable banner was found, otherwise to
                // the background. For example, with banner set but missing and background valid,
                // bannerPath becomes the placeholder and backgroundPath keeps its file. If both
                // files are missing, only the banner gets the placeholder.
                if (string.IsNullOrWhiteSpace(bannerPath))
                    bannerPath = tempFilePath;
                else backgroundPath = tempFilePath;
            }
            _configNativeWrapper.SetCustomGraphics(bannerPath, backgroundPath);
        }


        /// <summary>
        /// Opens the native build distribution, which UpdateDistributionCopyList, Build,
        /// GetVolumeInfo and Close then use. The feature tree dialog is only ever enabled here,
        /// never explicitly disabled. The directory selection flag is always sent. The welcome
        /// title, welcome text and single-directory text are sent only when non-empty.
        /// </summary>
        public void InitializeBuildDistribution(Distribution dist)
        {
            _buildDistributionNativeWrapper.Open(dist.Id, dist.UserInstaller.ProductVersion);
            _buildDistributionNativeWrapper.SetVolumeInfo(dist.BuildOutputSettings.VolumeLabel, dist.UserInstaller.ProductName);
            _buildDistributionNativeWrapper.SetMediaSpanning(dist.BuildOutputSettings.MediaSpanSizeInMegaBytes);
            if(dist.InstallationUISettings.EnableFeatureTreeDialog == true)
            {
                _buildDistributionNativeWrapper.SetDialogEnabled(DefaultFeatureTreeDialogKeyValue, dist.InstallationUISettings.EnableFeatureTreeDialog);
            }
            _buildDistributionNativeWrapper.SetDialogEnabled(DefaultAllowDirectorySelection, dist.AllowDirectorySelection);
            _buildDistributionNativeWrapper.SetString(ResourceStrings.DistributionTitle, dist.UserInstaller.ProductName);
            if (!string.IsNullOrEmpty(dist.InstallationUISettings.WelcomeDialogTitle))
            {
                _buildDistributionNativeWrapper.SetString(ResourceStrings.WelcomeDialogTitle, dist.InstallationUISettings.WelcomeDialogTitle);
            }
            if (!string.IsNullOrEmpty(dist.InstallationUISettings.WelcomeDialogText))
            {
                _buildDistributionNativeWrapper.SetString(ResourceStrings.WelcomeDialogText, dist.InstallationUISettings.WelcomeDialogText);
            }
            if (!string.IsNullOrEmpty(dist.InstallationUISettings.SingleDirectoryDialogText))
            {
                _buildDistributionNativeWrapper.SetString(ResourceStrings.SingleDirectoryDialogText, dist.InstallationUISettings.SingleDirectoryDialogText);
            }
        }
        
        /// <summary>
        /// Only fills the temporary build directory when no build directory is configured. An
        /// existing configured value is left untouched.
        /// </summary>
        internal void SetBuildDirectoryInternal(Distribution dist)
        {
            if(string.IsNullOrEmpty(dist.BuildOutputSettings.BuildDirectory))
            {
                dist.BuildOutputSettings._tempBuildDirectory = MdfHelper.GetDefaultBuildDirectoryPath();
            }
        }

        #region Installer properties.

        /// <summary>
        /// Sets the MDF options.
        /// </summary>
        /// <param name="option">The option.</param>
        /// <param name="enable">if set to <c>true</c> [enabled].</param>
        internal void SetMdfOptions(MdfOption option, bool enable)
        {
            
            // Opens the session lazily when needed and leaves it open. A later Build closes it and
            // reopens it with that build's settings.
            lock (_buildInProgressLockObject)
            {
                DefaultMdfInitialization();
                _commonNativeWrapper.SetMDFOptions(option, enable);
            }
        }

        /// <summary>
        /// Gets the MDF options.
        /// </summary>
        /// <param name="option">The option.</param>
        /// <returns></returns>
        internal bool GetMdfOptions(MdfOption option)
        {
            // Same lazy-open pattern as SetMdfOptions. The option is read from the current
            // session, so a value set before a Build is not carried into that build's new session
            // by this class.
            lock (_buildInProgressLockObject)
            {
                DefaultMdfInitialization();
                return _commonNativeWrapper.GetMDFOption(option);
            }
        }
        #endregion

        #region Progress Bar
        /// <summary>
        /// Unregisters any earlier callback first, so a previous distribution's handler stops
        /// receiving progress. A new callback is registered only when the distribution has progress
        /// handlers.
        /// </summary>
        private void SetBuildProcessStatusCallBack(Distribution dist)
        {
            if(_isBuildProgressCallBackSet)
            {
                _commonNativeWrapper.SetCProgressCallback(null);
                _isBuildProgressCallBackSet = false; 
            }
            if (!dist.IsBuildProgressEventHandlerNull)
            {
                _buildStatusChangedCallback = new BuildProgressStatusChangedCallback(dist.OnBuildStatusChanged);
                _commonNativeWrapper.SetCProgressCallback(_buildStatusChangedCallback);
                _isBuildProgressCallBackSet = true;
            }
        }

        #endregion

        private IVolumeInformation CreateVolumeInformation(uint index)
        {
            string targetName = null;
            uint targetSize = 0;

            // The index must be below the count from GetVolumesCount. BuildInternal calls this
            // only between Build and Close of the build distribution.
            _buildDistributionNativeWrapper.GetVolumeInfo(index, out targetName, out targetSize);
            return new VolumeInformation(targetName, targetSize);
        }

        #region Creating UserInstaller.
        /// <summary>
        /// Order matters. AddFiles, inside UpdateUserInstaller, assigns the component keys that the
        /// shortcut and installed-program steps use. Exceptions go to ThrowIfMSIError. The commit
        /// and close steps after the try run only when that call returns instead of throwing.
        /// </summary>
        private void CreateUserInstaller(Distribution dist, bool getBuildOutput, BuildOutput buildOutput)
        {
            try
            {
                InitializeUserInstaller(dist);
                UpdateUserInstaller(dist, dist.UserInstaller, getBuildOutput, buildOutput);
                SetExistingProgramsToExecute(dist.UserInstaller.ApplicationsToRunOnTargetMachine);
                SetInstalledProgramsToExecute(dist.UserInstaller.UserFiles);
                if (dist.ScheduleReboot)
                {
                    // Reboot scheduling is turned on while content is added.
                    // PreUnInitilizeUserInstaller turns it off again after CommitChanges.
                    _devPartNativeWrapper.ScheduleReboot(dist.ScheduleReboot);
                }
                #region Merge Module
                AddMergeModules(dist, getBuildOutput, buildOutput, false);
                // Reads each checksum and discards the string, so the getter's work happens now,
                // while the native session is still open.
                CacheChecksums(dist);
            }
            catch (Exception ex)
            {
                this._devPartNativeWrapper.ThrowIfMSIError(ex);
            }
            PreUnInitilizeUserInstaller(dist);
            UninializeUserInstaller(dist);
        }

        /// <summary>
        /// CommitChanges comes first, then the reboot setting is reset and the four NI path
        /// properties are requested, all before UninializeUserInstaller closes the devpart session.
        /// </summary>
        private void PreUnInitilizeUserInstaller(Distribution dist)
        {
            _devPartNativeWrapper.CommitChanges();
            if (dist.ScheduleReboot)
            {
                _devPartNativeWrapper.ScheduleReboot(!dist.ScheduleReboot);
            }
            _devPartNativeWrapper.AddEntryToNiPathsRequested("NIDIR");
            _devPartNativeWrapper.AddEntryToNiPathsRequested("NIDIR64");
            _devPartNativeWrapper.AddEntryToNiPathsRequested(CommonDocuments);
            _devPartNativeWrapper.AddEntryToNiPathsRequested(PublicDocuments);
        }

        private void CacheChecksums(Distribution dist)
        {
            foreach (FileEntry file in dist.UserInstaller.UserFiles)
            {
                file.Checksum.ToString();
            }
            if (dist.InstallerObject.MAXConfigurationFile != null)
            {
                dist.InstallerObject.MAXConfigurationFile.Checksum.ToString();
            }
        }

        /// <summary>
        /// Every entry is passed on. SetDirectoryPermissions ignores null entries and those not
        /// marked for unlocking.
        /// </summary>
        private void UnlockDirectories(IList<TargetDirectoryInformation> directoriesToUnlock)
        { 
             // Setting the directory permissions.
             foreach (TargetDirectoryInformation directory in directoriesToUnlock)
             {
                 this.SetDirectoryPermissions(directory);
             }
        }

        /// <summary>
        /// Every entry is passed on. SetRegistryKeyPermissions ignores null keys and those not
        /// marked for unlocking.
        /// </summary>
        private void UnlockRegistryKeys(IList<RegistryEntry> keys)
        {    
            // Setting the registry permissions.
            foreach(RegistryEntry regKey in keys)
            {
                this.SetRegistryKeyPermissions(regKey);
            }
        }

        /// <summary>
        /// Makes a native Close call only if the user installer was opened. Clearing the flag
        /// unconditionally means a second call makes no native call.
        /// </summary>
        private void UninializeUserInstaller(Distribution dist)
        {
            if (_mdfUserInstallerInitialized)
            {
                _devPartNativeWrapper.Close();
            }
            _mdfUserInstallerInitialized = false;
        }
          #endregion

        #region User Installer (only involving devpart.dll).

        /// <summary>
        /// Initializes the user installer.
        /// </summary>
        /// <param name="dist">The distribution.</param>
        internal void InitializeUserInstaller(Distribution dist)
        {
            UserInstaller userInstaller = dist.UserInstaller;
            VerifyIfMdfInitialized();
            _devPartNativeWrapper.Open();
            _mdfUserInstallerInitialized = true;
            _devPartNativeWrapper.SetBitnessMode(userInstaller.BitnessMode);
            _devPartNativeWrapper.SetFileNames(userInstaller.InstallerFileName.UserMsiFileName, userInstaller.InstallerFileName.UserCabFileName);
            _devPartNativeWrapper.SetDefaultInstallDir(
                userInstaller.DefaultInstallationDirectory.ToString(),
                userInstaller.DefaultInstallationDirectory.PathType);
            _devPartNativeWrapper.SetUpgradeInfo(userInstaller.UpgradeCode, userInstaller.ProductVersion);
            SetUserInstallerProperties(dist);
            
            foreach (string item in dist.LaunchCondition.MinimumDotNetVersion.GetDotNetLaunchConditionList())
            {
                if (!string.IsNullOrWhiteSpace(item))
                {
                    _devPartNativeWrapper.AddEntryToNiPathsRequested(item);
                }
            }
        }

        /// <summary>
        /// Sends the Add/Remove Programs properties and the summary properties, then copies every
        /// property table pair with SetProperty. Key 5 here is the same feature tree dialog key as
        /// DefaultFeatureTreeDialogKeyValue.
        /// </summary>
        internal void SetUserInstallerProperties(Distribution dist)
        {
            UserInstaller userInstaller = dist.UserInstaller;
            _devPartNativeWrapper.SetOtherProperties(
                userInstaller.Publisher,
                userInstaller.ProductName,
                userInstaller.WindowsProgramsSettings.HelpUrl,
                userInstaller.WindowsProgramsSettings.PublisherContact,
                userInstaller.WindowsProgramsSettings.SupportUrl,
                userInstaller.WindowsProgramsSettings.ProductUpdatesUrl,
                userInstaller.InstallationMode);
            _devPartNativeWrapper.SetSummaryProperties(
                userInstaller.Summary.Title,
                userInstaller.Summary.Subject,
                userInstaller.Summary.Keywords,
                userInstaller.Summary.Comments,
                userInstaller.Summary.Author,
                userInstaller.Summary.ApplicationName,
                userInstaller.Summary.Security);

            if(dist.InstallationUISettings.EnableFeatureTreeDialog)
            {
                _devPartNativeWrapper.SetDialogEnabled(5, dist.InstallationUISettings.EnableFeatureTreeDialog);
            }

            foreach(string key in userInstaller.PropertyTable.Keys)
            {
                string value = "";
                if(userInstaller.PropertyTable.TryGetValue(key, out value))
                {
                    _devPartNativeWrapper.SetProperty(key, value);
                }
            }
        }

        /// <summary>
        /// Requires the devpart session. Files are added before shortcuts because AddShortcuts
        /// reads the ComponentKey that AddFile stores on each file. Unlocking runs after all
        /// entries are added.
        /// </summary>
        private void UpdateUserInstaller(Distribution dist, UserInstaller installer, bool getBuildOutput, BuildOutput output)
        {
            VerifyIfMdfUserInstallerInitialized();
            AddFiles(installer);
            AddMaxConfigurationFile(dist, dist.UserInstaller.MAXConfigurationFile);
            AddRegistryEntries(installer);
            AddShortcuts(installer);
            UnlockDirectories(dist.UserInstaller.TargetDirectories);
            UnlockRegistryKeys(dist.UserInstaller.RegistryEntries);
        }

        private void AddRegistryEntries(UserInstaller installer)
        {
            // Adding the registry entries.
            foreach (RegistryEntry reg in installer.RegistryEntries)
            {
                this.AddRegistry(reg);
            }
        }

        /// <summary>
        /// Null entries in the registry list are skipped without a native call.
        /// </summary>
        private void AddRegistry(RegistryEntry reg)
        {
            if (reg != null)
            {
                _devPartNativeWrapper.AddRegKey(reg.Hive, reg.KeyPath, reg.ValueName, reg.ValueKind, reg.Value);
            }
        }
        
        public void AddFiles(UserInstaller installer)
        {
            foreach (FileEntry file in installer.UserFiles)
            {
                this.AddFile(file);
            }
        }

        /// <summary>
        /// Stores the key returned by the native call on the file, so shortcuts, ActiveX
        /// registration and programs to run can refer to it. A file eligible for the GAC is added a
        /// second time through AddFile as a copy carrying InstallToGAC, and that copy is what gets
        /// registered.
        /// </summary>
        internal void AddFile(FileEntry file)
        {
            if (file != null)
            {
                file.ComponentKey = _devPartNativeWrapper.AddFileToComponent(Validator.GetGuidString(file.ComponentGuid), file.FileName, file.SourceDirectory,
                  file.TargetPath.ToString(), file.TargetPath.PathType, file.FeatureName, GetFileVersion(file.FileVersion), file.Condition, 
                  file.FileAttributeType, file.InstallationType);
                if (file.RegisterAsActiveXServer == true)
                {
                    _devPartNativeWrapper.RegisterActiveXServer(file.ComponentKey);
                }

                if (BuildDeveloperPartNativeWrapper.CanRegisterToGac(file))
                {
                    FileEntry tempFile = new FileEntry(file.SourceFullPath, file.TargetPath, file.FileVersion,
                        file.Shortcuts, file.FileAttributeType, file.FeatureName, file.Condition);
                    tempFile.ComponentKey = _devPartNativeWrapper.AddFile(tempFile.FileName, tempFile.SourceDirectory,
                        tempFile.TargetPath.ToString(), tempFile.TargetPath.PathType, tempFile.FeatureName,
                        GetFileVersion(tempFile.FileVersion), tempFile.Condition, tempFile.FileAttributeType);
                    tempFile.InstallToGAC = file.InstallToGAC;
                    _devPartNativeWrapper.RegisterDotNetAssemblyToGac(tempFile);
                }
            }
        }

        /// <summary>
        /// Relies on AddFiles having run. A file that was not added keeps whatever ComponentKey it
        /// had before, and that key is what the shortcut call receives.
        /// </summary>
        internal void AddShortcuts(UserInstaller installer)
        {
            // Adding the shortcuts on a file by file basis
            foreach (FileEntry file in installer.UserFiles)
            {
                foreach (FileShortcutAttribute shortcut in file.Shortcuts)
                {
                    this.AddShortCut(file.ComponentKey, shortcut);
                }
            }
        }
        
        internal void AddShortCut(string componentKey, FileShortcutAttribute shortcut) 
        {
            if (shortcut != null)
            {
                _devPartNativeWrapper.AddShortcut(componentKey, shortcut.CommandLineArguments, shortcut.TopLevelSystemDirectory,
                    shortcut.ProgramGroup, shortcut.Name, shortcut.Description, shortcut.ApplicationLaunchStyle, shortcut.WorkingDirectory);
            }
        }

        /// <summary>
        /// Opens the session lazily. It checks the target path with the relative base "." and a
        /// zero flag value, the same arguments SetDirectoryPermissions passes when unlocking.
        /// </summary>
        internal bool ValidateDirectoryPermissions(InstallationPath targetPath)
        {
            lock (_buildInProgressLockObject)
            {
                this.DefaultMdfInitialization();
                return _commonNativeWrapper.ValidateFileDirPermissions(".", targetPath.ToString(), targetPath.PathType, 0);
            }
        }
        internal bool ValidateRegistryPermissions(RegistryEntry key)
        {
            lock (_buildInProgressLockObject)
            {
                this.DefaultMdfInitialization();
                return _commonNativeWrapper.ValidateRegPermissions(key.KeyPath, key.Hive, 0);
            }
        }

        /// <summary>
        /// Only directories marked for unlocking reach the native call. The two null arguments and
        /// 0 are passed as they stand.
        /// </summary>
        internal void SetDirectoryPermissions(TargetDirectoryInformation directory)
        {
            if (directory != null && directory.IsUnlockDirectory == true)
            {
                _devPartNativeWrapper.SetFileDirPermissions(
                    ".",
                    directory.TargetPath.ToString(),
                    directory.TargetPath.PathType,
                    null,
                    null,
                    0);
            }
        }

        internal void SetRegistryKeyPermissions(RegistryEntry key)
        {
            if (key != null && key.IsUnlockRegistryKey == true)
            {
                _devPartNativeWrapper.SetRegPermissions(key.KeyPath, key.Hive, null, null, 0);
            }
        }

        /// <summary>
        /// Runs every enabled execution entry of every non-null file, keyed by the file's
        /// ComponentKey, so it must follow AddFiles.
        /// </summary>
        private void SetInstalledProgramsToExecute(IList<FileEntry> files)
        {
            foreach (FileEntry file in files)
            {
                if (file != null)
                {
                    foreach (ProgramExecutionAttributes execute in file.ExecutionAttributes)
                    {
                        if (execute != null && execute.IsEnabled)
                        {
                            _devPartNativeWrapper.RunInstalledProgram(file.ComponentKey, execute.CommandLineArguments, execute.Condition, execute.Mode, execute.ExecutionTiming);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Skips null programs and programs with no or disabled execution attributes. The rest run
        /// by path, since they are not part of the installer's files.
        /// </summary>
        private void SetExistingProgramsToExecute(IList<RunTargetMachineApplication> programs)
        {
            foreach (RunTargetMachineApplication program in programs)
            {
                if (program != null && program.ExecutionAttributes != null && program.ExecutionAttributes.IsEnabled)
                {
                    _devPartNativeWrapper.RunExistingProgram(program.Path, program.ExecutionAttributes.CommandLineArguments, program.ExecutionAttributes.Condition,
                        program.ExecutionAttributes.Mode, program.ExecutionAttributes.ExecutionTiming);
                }
            }
        }
        #endregion

        #region Building Installer (Merge Module involved).

        /// <summary>
        /// Adds the merge modules.
        /// </summary>
        /// <param name="dist">The dist.</param>
        /// <param name="checkingOnly">If focuses on dependency checking only without adding an a msm resource.</param>
        public void AddMergeModules(Distribution dist, bool getBuildOutput, BuildOutput output, bool checkingOnly)
        {
            // Returns without any native call when output is null or there are no merge modules.
            // CreateUserInstaller passes tempBuildOutput here, a fresh empty output when no output
            // was requested.
            UserInstaller ui = dist.UserInstaller;
            if (output == null || ui.MergeModules == null || ui.MergeModules.Count == 0)
                return;
            // Passed to GenerateMap as its second argument. Dependency checking alone passes true,
            // a real build passes false.
            bool altInstallDir = checkingOnly;
            string badMsmMapStr = "";

            // Developer operations
            this._buildDeveloperPartMergerNativeWrapper.GenerateMap(MdfHelper.GetMergeModulePaths(), altInstallDir, false, out badMsmMapStr);
            // The bad-module string from map generation is recorded only when output is requested,
            // and only when it is non-empty.
            if (getBuildOutput == true && !String.IsNullOrEmpty(badMsmMapStr))
            {
                output._badMsms.Add(badMsmMapStr);
            }
            // Points the merge module redirect property at the application directory before any
            // module is loaded.
            _devPartNativeWrapper.SetProperty("NIMDFMSMREDIRECTDIR", dist.InstallerObject.ApplicationDirectory.ToString());
            MergeModule.InitializeDependencies(false);
            // First pass: each non-null module that includes dependencies has its missing
            // dependencies checked. A blank result leaves _missingDependencies null.
            foreach (MergeModule module in ui.MergeModules)
            {
                if (module != null)
                {
                    string missingMsmsDependencyStr = null;
                    if (module.IncludeDependencies == true)
                    {
                        module._missingDependencies = null;
                        _buildDeveloperPartMergerNativeWrapper.CheckDepends(module.Path, out missingMsmsDependencyStr);
                        if (!string.IsNullOrWhiteSpace(missingMsmsDependencyStr))
                        {
                            module._missingDependencies = missingMsmsDependencyStr;
                        }
                    }
                }
            }
            // Second pass, skipped entirely when checkingOnly is true. Each module that passes the
            // file-name check is loaded, and its result is recorded.
            foreach (MergeModule module in ui.MergeModules)
            {
                if (module != null)
                {
                    string addedMsmList = null;
                    if (checkingOnly == false)
                    {
                        FileInfo fileinfo = new FileInfo(module.Path);

                        // No need to add the nimetautil.msm file, as its internal.
                        if (fileinfo != null && !fileinfo.Name.StartsWith(NIMetaUtilsMsmFile, StringComparison.InvariantCultureIgnoreCase))
                        {
                            // With nothing missing, the native side loads the module together with
                            // its dependencies, and redirection is applied to the whole dependency
                            // tree.
                            if (string.IsNullOrWhiteSpace(module._missingDependencies))
                            {
                                this._buildDeveloperPartMergerNativeWrapper.Load(module.Path, module.IncludeDependencies, 
                                    out module._missingDependencies, out addedMsmList);
                                UpdateMergeModuleRetargetableDirectory(module.MsmInfo, true);
                            }
                            else
                            {
                                // With dependencies missing, only the module itself is loaded. Its
                                // redirection is applied without recursing, and its dependencies
                                // are then loaded one by one by AddAllDependencies.
                                this._buildDeveloperPartMergerNativeWrapper.Load(module.Path, false, 
                                    out module._missingDependencies, out addedMsmList);
                                // Remove the the Installation path - This is for balacing the idempodent behavior later.
                                UpdateMergeModuleRetargetableDirectory(module.MsmInfo, false);
                                AddAllDependencies(module.MsmInfo, getBuildOutput, output);
                            }
                            ProcessMergeModuleLoadResule(getBuildOutput, output, module.MsmInfo, module._missingDependencies, addedMsmList);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Walks the dependency tree depth first. Each non-bad dependency outside the prefix check
        /// is loaded alone, redirected without recursion, recorded, and then followed into its own
        /// dependencies. A bad or skipped dependency also cuts off its whole subtree.
        /// </summary>
        private void AddAllDependencies(MergeModuleInformation mergeModuleInformation, bool getBuildOutput, BuildOutput output)
        {
            if (mergeModuleInformation != null  && !mergeModuleInformation.IsBadMsm && mergeModuleInformation.Dependencies != null) 
            {
                foreach(MergeModuleInformation dependency in mergeModuleInformation.Dependencies)
                {
                    // This part handles dependency and their internal dependencies, also it eliminates the ciurclar dependency as the dependency 
                    // resolution also performs a similar if-and-then check before proceeding to recursion over the depedency chain.
                    string tempMissingDependencies = "", tempAddedMsmList = "";
                    if (!dependency.IsBadMsm)
                    {
                        FileInfo fileinfo = new FileInfo(dependency.Path);

                        // No need to add the nimetautil.msm file, as its internal.
                        if (fileinfo != null && !fileinfo.Name.StartsWith(NIMetaUtilsMsmFile, StringComparison.InvariantCultureIgnoreCase))
                        {
                            _buildDeveloperPartMergerNativeWrapper.Load(dependency.Path, false, out tempMissingDependencies, out tempAddedMsmList);
                            UpdateMergeModuleRetargetableDirectory(dependency, false);
                            ProcessMergeModuleLoadResule(getBuildOutput, output, dependency, tempMissingDependencies, tempAddedMsmList);
                            // Recusrive call.
                            AddAllDependencies(dependency, getBuildOutput, output);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Records nothing unless output is requested. A signature lookup failure leaves Id at its
        /// default. The missing and added lists are split on '|', so "a.msm|b.msm" yields two
        /// entries.
        /// </summary>
        private void ProcessMergeModuleLoadResule(bool getBuildOutput, BuildOutput output, MergeModuleInformation info, string missingDependencies, string addedMsmList)
        {
            if (getBuildOutput == true && info != null)
            {
                MergeModuleLoadInfo mergeModuleInfo = new MergeModuleLoadInfo();
                mergeModuleInfo.Path = info.Path;
                try
                {
                    mergeModuleInfo.Id = this._buildDeveloperPartMergerNativeWrapper.GetSignature(info.Path);
                }
                catch { }
                MdfHelper.SplitAndAddToList(mergeModuleInfo._missingMsms, missingDependencies, '|');
                MdfHelper.SplitAndAddToList(mergeModuleInfo._addedMsms, addedMsmList, '|');
                output._msms.Add(mergeModuleInfo);
            }
        }

        /// <summary>
        /// Maps three directory identifiers, each built from a fixed prefix and the module's first
        /// signature id, to INSTALLDIR. A module without a signature is skipped, and with it its
        /// children, even when recursive is true.
        /// </summary>
        private void UpdateMergeModuleRetargetableDirectory(MergeModuleInformation item, bool recursive)
        {
            // Only when the mergemodule is having the Signature we set the signature for the folder.
            if (item != null && !string.IsNullOrWhiteSpace(item.Signature))
            {
                this._devPartNativeWrapper.UpdateDirectoryTable("NEWRETARGETABLEPROPERTY1." + item.GetSignatureId1(),
                    "INSTALLDIR", ".", true);
                this._devPartNativeWrapper.UpdateDirectoryTable("NEWRETARGETABLEPROPERTY2." + item.GetSignatureId1(),
                    "INSTALLDIR", ".", true);
                this._devPartNativeWrapper.UpdateDirectoryTable("MergeRedirectFolder." + item.GetSignatureId1(),
                    "INSTALLDIR", ".", true);

                // Go for the children.
                if (recursive)
                {
                    foreach (MergeModuleInformation temp in item.Dependencies)
                    {
                        UpdateMergeModuleRetargetableDirectory(temp, recursive);
                    }
                }
            }
        }
        #endregion

        private string GetFileVersion(Version version) 
        {
            if (version == MdfHelper.EmptyVersion) 
            {
                return "-1.0.0.0";
            }

            return version.ToString();
        }

        #region Requirement for static checks.
        /// <summary>
        /// Opens the session lazily and asks the native side for the file's checksum.
        /// </summary>
        internal string GetChecksum(string filePath)
        {
            lock (_buildInProgressLockObject)
            {
                this.DefaultMdfInitialization();
                return _commonNativeWrapper.GetFileChecksum(filePath);
            }
        }
        /// <summary>
        /// Does nothing unless the session is open. It optionally regenerates the module map, then
        /// adds every .msm file found directly in each ';'-separated directory to the shared cache.
        /// The extension test ignores case. It then initializes dependencies for every cached
        /// entry, including entries added earlier. The cache list must already exist.
        /// </summary>
        internal void InitializeMergeModulesInfo(bool isGenerateMsmMap)
        {
            if (MdfInitialized)
            {
                if (isGenerateMsmMap == true)
                {
                    string tempString;
                    this._buildDeveloperPartMergerNativeWrapper.GenerateMap(MdfHelper.GetMergeModulePaths(), true, false, out tempString);
                }

                List<string> splittedPaths = new List<string>();
                MdfHelper.SplitAndAddToList(splittedPaths, MdfHelper.GetMergeModulePaths(), ';');

                foreach (string path in splittedPaths)
                {
                    if (Directory.Exists(path))
                    {
                        foreach (string filePath in Directory.GetFiles(path))
                        {
                            if (!string.IsNullOrWhiteSpace(filePath)
                                && filePath.ToLower().EndsWith(".msm") && File.Exists(filePath))
                            {
                                MergeModuleInformation tempInfo = new MergeModuleInformation(filePath, false);
                                MergeModule.CachedMergeModulesInformation.Add(tempInfo);
                            }
                        }
                    }
                }

                foreach (MergeModuleInformation item in MergeModule.CachedMergeModulesInformation)
                {
                    item.InitializeDependencies();
                }
            }
        }

        /// <summary>
        /// Always restarts the session with default settings. The user installer is opened and the
        /// dependency cache built only while the cache is null. When the cache already exists, the
        /// freshly opened default session is left open.
        /// </summary>
        internal static void CacheMergeModulesInfo(Installer installer)
        {
            lock (_buildInProgressLockObject)
            {
                BuildOutput temp = new BuildOutput();
                if (MdfInitialized)
                {
                    Sequencer.Uninitialize();
                }
                Sequencer.DefaultMdfInitialization();
                if (MdfInitialized && MergeModule.CachedMergeModulesInformation == null)
                {
                    Sequencer.SetGeneralProperties(installer.Distribution);
                    Sequencer.InitializeUserInstaller(installer.Distribution);
                    MergeModule.InitializeDependencies(true);
                    Sequencer.UninializeUserInstaller(installer.Distribution);
                    Sequencer.Uninitialize();
                }
            }
        }

        /// <summary>
        /// Returns null when the installer has no merge modules. Otherwise it runs a complete
        /// session round trip and collects output through AddMergeModules. Passing initialize true
        /// forwards it as checkingOnly, so only map generation and dependency checks run, and no
        /// module load results are recorded.
        /// </summary>
        internal static IBuildOutput GetMergeModulesLoadInformation(Installer installer, bool initialize)
        {
            if (installer.MergeModules.Count > 0)
            {
                lock (_buildInProgressLockObject)
                {
                    BuildOutput tempBuildOutPut = new BuildOutput();

                    if (MdfInitialized)
                    {
                        Sequencer.Uninitialize();
                    }
                    Sequencer.DefaultMdfInitialization();
                    Sequencer.SetGeneralProperties(installer.Distribution);
                    Sequencer.InitializeUserInstaller(installer.Distribution);
                    Sequencer.AddMergeModules(installer.Distribution, true, tempBuildOutPut, initialize);
                    Sequencer.UninializeUserInstaller(installer.Distribution);
                    Sequencer.Uninitialize();
                    return tempBuildOutPut;
                }
            }
            return null;
        }
        #endregion 

        #region Validations
        /// <summary>
        /// Guards steps that need the shared native session. Those steps do not open it themselves.
        /// </summary>
        private void VerifyIfMdfInitialized()
        {
            if (!NativeCallsSequencer.MdfInitialized)
            {
                throw new InvalidOperationException("Mdf is not initialized.");
            }
        }

        /// <summary>
        /// Guards steps that add content to the user installer. Both the session and the devpart
        /// session must be open.
        /// </summary>
        private void VerifyIfMdfUserInstallerInitialized()
        {
            this.VerifyIfMdfInitialized();
            if (!_mdfUserInstallerInitialized)
            {
                throw new InvalidOperationException("User installer is not initialized.");
            }
        }
        #endregion

        #region Distribution copy.
        /// <summary>
        /// Opens and closes the copy list even when there is nothing to copy. For each item,
        /// presence is checked in a loop: OK on the prompt retries indefinitely, Cancel throws the
        /// abort code, which BuildInternal reports as Aborted. A throw leaves this method before
        /// the Close call.
        /// </summary>
        public void UpdateDistributionCopyList(Distribution dist, BuildOutput output)
        {
            _distCopyListNativeWrapper.Open();
            if (dist.SelectedProducts.Count > 0 && output.BuildStatus != BuildStatus.Aborted)
            {
                int copyListCount = _distCopyListNativeWrapper.GetCount();
                for (uint index = 0; index < copyListCount; index++)
                {
                    ReasonForMissingInstaller reasonForMissingInstaller = ReasonForMissingInstaller.InstallerFound;

                    // Keep trying to copy installer, if error is because media is missing or locked.
                    while (true)
                    {
                        reasonForMissingInstaller = _distCopyListNativeWrapper.VerifyItemPresent(index);
                        if (reasonForMissingInstaller != ReasonForMissingInstaller.InstallerFound)
                        {
                            if (ShowInstallerMissingMessage(dist, reasonForMissingInstaller) != MessageBoxResult.Cancel)
                                continue;
                            else
                                throw new Exception(BuildAbortedErrorCode.ToString());
                        }
                        else
                            break;
                    }

                    // This will update the newly formed external resource.
                    string productName = "", productId = "";
                    // The item's product name is read before copying and written back afterwards,
                    // so the copied entry keeps the same name.
                    _distCopyListNativeWrapper.GetItemInfo(index, out productName, out productId);
                    this._distCopyListNativeWrapper.CopyItem(index, InstallerBuilderHelper._cacheSelectedInstallersInternal, null);
                    this._distCopyListNativeWrapper.UpdateItemInfo(index, productName);
                }
            }
            this._distCopyListNativeWrapper.Close();
        }

        /// <summary>
        /// Builds the message as reason text plus retry and cancel text. PathNotFound, for example,
        /// gives its reason sentence followed by the OK and Cancel instructions. A null
        /// distribution or an unlisted reason returns Cancel without showing anything, which aborts
        /// the build.
        /// </summary>
        private MessageBoxResult ShowInstallerMissingMessage(Distribution dist, ReasonForMissingInstaller reason)
        {
            MessageBoxResult result = MessageBoxResult.OK;
            string retryMessage = string.Format(CultureInfo.CurrentCulture, "{0} {1}", RetryFindingMediaMessage, AbortBuildMessage);

            string message = "", messageFormat = "{0} {1}";
            bool isReasonValid = true;
            switch (reason)
            {
                case ReasonForMissingInstaller.NotDistribution:
                    message = string.Format(messageFormat, InstallerMissingReasonNotDistribution, retryMessage);
                    break;
                case ReasonForMissingInstaller.RemovableMediaNotPresent:
                    message = string.Format(messageFormat, InstallerMissingReasonRemovableMediaNotFound, retryMessage);
                    break;
                case ReasonForMissingInstaller.NetworkLocationNotAccessible:
                    message = string.Format(messageFormat, InstallerMissingReasonNetworkLocationNotAccessible, retryMessage);
                    break;
                case ReasonForMissingInstaller.PathNotFound:
                    message = string.Format(messageFormat, InstallerMissingReasonPathNotFound, retryMessage);
                    break;
                case ReasonForMissingInstaller.IncorrectDistribution:
                    message = string.Format(messageFormat, InstallerMissingReasonIncorrectDistribution, retryMessage);
                    break;
                case ReasonForMissingInstaller.DestinationConflict:
                    message = string.Format(messageFormat, InstallerMissingReasonDestinationConflict, retryMessage);
                    break;
                case ReasonForMissingInstaller.ProductMissing:
                    message = string.Format(messageFormat, InstallerMissingReasonProductMissing, retryMessage);
                    break;
                case ReasonForMissingInstaller.WrongVolume:
                    message = string.Format(messageFormat, InstallerMissingReasonWrongVolume, retryMessage);
                    break;
                default:
                    isReasonValid = false;
                    break;
            }

            // It is basically OK(RETRY)/CANCEL case.
            if (dist != null & isReasonValid)
            {
                if (dist.UnavailableProductsDialogSettings.WindowWpf != null)
                {
                    _abortOperation = false;
                    AutoResetEvent resetEvent = new AutoResetEvent(false);
                    
                    // We use this call mainly because the MDF calls are on unmanaged thread.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        result = MessageBox.Show(dist.UnavailableProductsDialogSettings.WindowWpf, message,
                            InstallerBuilderWarningMessage, MessageBoxButton.OKCancel);
                        _abortOperation = result == MessageBoxResult.OK ? false : true;
                        resetEvent.Set();
                    }));
                    resetEvent.WaitOne();
                    // The static answer from the dispatcher thread decides the result. Anything
                    // other than OK becomes Cancel.
                    if (_abortOperation == true)
                    {
                        result = MessageBoxResult.Cancel;
                    }
                }
                else
                {
                    // Without a WPF owner window, a plain message through MessageHelper is used.
                    result = MessageHelper.ShowMessage(message, InstallerBuilderWarningMessage, MessageBoxButton.OKCancel);
                }
            }
            else result = MessageBoxResult.Cancel;
            return result;
        }
        #endregion 
        #endregion

        #region Product related methods.
        #region Distribution intialization.
        /// <summary>
        /// Adds the NI products to distribution.
        /// </summary>
        /// <param name="niProducts">The NI products.</param>
        private void AddNIProductsToDistribution(ICollection<ProductSelection> niProducts)
        {
            if(niProducts == null || niProducts.Count == 0)
            {
                return;
            }
            this._distBuildListNativeWrapper.Open();
            foreach (ProductSelection product in niProducts)
            {
                AddNIProductToDistribution(product);
            }
            this._distBuildListNativeWrapper.Close();
        }

        /// <summary>
        /// Adds the NI product to distribution.
        /// </summary>
        /// <param name="p">The p.</param>
        private void AddNIProductToDistribution(ProductSelection p)
        {
            if (p != null && p.ProductFlavor != null)
            {
                _distBuildListNativeWrapper.AddProduct(p.Product.Id.ToString(), p.ProductFlavor.Id);

                #region Setting the product level property table.
                if (p.PropertyTable.Count > 0)
                {
                    foreach (string key in p.PropertyTable.Keys)
                    {
                        if (key != null)
                        {
                            string value = null;
                            if (p.PropertyTable.TryGetValue(key, out value) && value != null)
                            {
                                _distBuildListNativeWrapper.SetProperty(p.Product.Id.ToString(), key, value);
                            }
                        }
                    }
                }
                #endregion
                #region Setting the feature state.
                if (p.Features.Count > 0)
                {
                    foreach (ProductFeature productFeature in p.Features)
                    {
                        _distBuildListNativeWrapper.SetFeatureState(p.Product.Id.ToString(), productFeature.Name, productFeature.State);
                    }
                }
                #endregion
                #region Setting soft dependency removal
                if (p.SoftDependenciesToRemove.Count > 0)
                {
                    foreach (ISoftDependency softDependencyToRemove in p.SoftDependenciesToRemove)
                    {
                        _distBuildListNativeWrapper.CutSoftDependency(p.Product.Id, softDependencyToRemove.DependencyKey);
                    }
                }
                #endregion
            }
        }

        #endregion Distribution intialization
        #region Get methods for product information.
        #region Product enumeration.
        /// <summary>
        /// Gets the NI products.
        /// </summary>
        /// <value>The NI products.</value>
        internal ReadOnlyCollection<IProduct> GetNIProducts()
        {
            return NativeCallsSequencer.GetNIProductsInternal(this);
        }

        /// <summary>
        /// Fills the static cache only when it is empty, creating one Product per native index. The
        /// result wraps the live shared list rather than a copy.
        /// </summary>
        internal static ReadOnlyCollection<IProduct> GetNIProductsInternal(NativeCallsSequencer sequencer)
        {
            if (_niProducts.Count == 0)
            {
                lock (_buildInProgressLockObject)
                {
                    sequencer.DefaultMdfInitialization();
                    OpenProductList(sequencer);
                    int productsCount = sequencer._productInfoListNativeWrapper.GetCount();
                    for (int index = 0; index < productsCount; index++)
                    {
                        Product p = new Product(index);
                        _niProducts.Add(p); 
                    }
                }
            }
            return _niProducts.AsReadOnly();
        }

        /// <summary>
        /// Reopens an open list when CacheNIProducts has requested a close. The request flag is not
        /// cleared here, so each call reopens the list until the next CacheNIProducts clears it. A
        /// closed list is opened in either case.
        /// </summary>
        private static void OpenProductList(NativeCallsSequencer sequencer)
        {
             lock (_buildInProgressLockObject)
             {
                if (_productListOpened == true && _productListCloseRequested == true)
                {
                    sequencer._productInfoListNativeWrapper.Close();
                    _productListOpened = false;
                }
                if (!_productListOpened)
                {
                    sequencer._productInfoListNativeWrapper.Open();
                    _productListOpened = true;
                }
             }
        }

        /// <summary>
        /// Closes the list only if it is open, so repeated calls are no-ops.
        /// </summary>
        private static void CloseProductInfoList(NativeCallsSequencer sequencer)
        {
            lock (_buildInProgressLockObject)
            {
                if (_productListOpened)
                {
                    sequencer._productInfoListNativeWrapper.Close();
                    _productListOpened = false;
                }
            }
        }

        #endregion Product enumeration.

        #region Product information retrieval.
        internal void GetProductSoftDependencyInformation(string productId, string flavorId, int index, out string dependencyProductId, out string description, out string dependencyName, out string dependencyKey)
        {
            lock (_buildInProgressLockObject)
            {
                this.DefaultMdfInitialization();
                _productInfoNativeWrapper.GetProductSoftDependencyInfo(productId, flavorId, index, out dependencyProductId,
                    out description, out dependencyName, out dependencyKey);
            }
        }

        /// <summary>
        /// Makes two native queries: the flavor details, then the exclude-runtime value for the
        /// flavor id just returned.
        /// </summary>
        internal void GetFlavorInformation(string productId, int Index, out string flavorId, out bool isVisibleForDeployment,
            out string displayName, out string description, out bool requiresActivation, out uint mediaCost, out bool excludeRuntime)
        {
            lock (_buildInProgressLockObject)
            {
                this.DefaultMdfInitialization();
                _productInfoNativeWrapper.GetFlavorInfo(productId, Index, out flavorId, out isVisibleForDeployment, out displayName,
                    out description, out requiresActivation, out mediaCost);
                excludeRuntime = GetOtherFlavorInformation(productId, flavorId, InfoTypeExcludeRuntime);
            }
        }

        /// <summary>
        /// True only when the native string is exactly "1". The parameter shadows the constant of
        /// the same name.
        /// </summary>
        private bool GetOtherFlavorInformation(string productId, string flavorId, int InfoTypeExcludeRuntime)
        {
            return "1"
                .Equals(_productInfoNativeWrapper.GetFlavorOtherInfo(productId, flavorId, InfoTypeExcludeRuntime));
        }

        /// <summary>
        /// The native string must be a valid GUID. Otherwise the Guid constructor throws.
        /// </summary>
        internal Guid GetUpgradeCode(string productId)
        {
            lock (_buildInProgressLockObject)
            {
                this.DefaultMdfInitialization();
                return new Guid(_productInfoNativeWrapper.GetOtherInfo(productId.ToString(), ProductInformationType.UpgradeCode));
            }
        }

        /// <summary>
        /// The initial value is always overwritten by the native string. Only an exact "1" is read
        /// as a patch.
        /// </summary>
        internal bool GetIsPatch(string productId)
        {

            string valueString = "1";
            lock (_buildInProgressLockObject)
            {
                this.DefaultMdfInitialization();
                valueString = this._productInfoNativeWrapper.GetOtherInfo(productId, ProductInformationType.IsPatch);
            }
            if ("1" == valueString)
            {
                return true;
            }
            return false;
        }

        internal Version GetProductVersion(string productId)
        {
            lock (_buildInProgressLockObject)
            {
                this.DefaultMdfInitialization(); 
                // Version.Parse throws when the native string is not a valid version, for example
                // an empty string.
                return Version.Parse(_productInfoNativeWrapper.GetOtherInfo(productId, ProductInformationType.Version));
            }
        }

        internal string GetExtraFlavorInformation(string productId)
        {
            lock (_buildInProgressLockObject)
            {
                this.DefaultMdfInitialization();
                return _productInfoNativeWrapper.GetOtherInfo(productId, ProductInformationType.ExtraFlavorInformation);
            }
        }

        internal string GetProductIdByIndex(uint Index)
        {
            string productId = null;
            lock (_buildInProgressLockObject)
            {
                this.DefaultMdfInitialization();
                productId = _productInfoListNativeWrapper.GetItemId(Index);
            }
            return productId;
        }

        /// <summary>
        /// Gets the product information.
        /// </summary>
        /// <param name="productId">The product id.</param>
        /// <param name="name">The name.</param>
        /// <param name="description">The description.</param>
        /// <param name="location">The location.</param>
        internal void GetProductInformation(string productId, out string name, out string description, out ILocation location)
        {
            // Opens the product list through the global Sequencer before asking for the name,
            // description and location.
            lock (_buildInProgressLockObject)
            {
                this.DefaultMdfInitialization();
                OpenProductList(NativeCallsSequencer.Sequencer);
                _productInfoNativeWrapper.GetInfo(productId, out name, out description, out location);
            }
        }

        /// <summary>
        /// Gets the product flavor count.
        /// </summary>
        /// <param name="productId">The product id.</param>
        /// <returns></returns>
        internal int GetProductFlavorCount(string productId)
        {
            lock (_buildInProgressLockObject)
            {
                this.DefaultMdfInitialization();
                OpenProductList(NativeCallsSequencer.Sequencer);
                return _productInfoNativeWrapper.GetFlavorCount(productId);
            }
        }

        private int GetVolumesCount()
        {
            lock (_buildInProgressLockObject)
            {
                this.DefaultMdfInitialization();
                return this._buildDistributionNativeWrapper.GetVolumeCount();
            }
        }

        /// <summary>
        /// Clears any pending close request. On the first call only, it restarts the session and
        /// enumerates every product, reading each property so its getter runs now. Each product's
        /// failures are swallowed so the rest still load. It then requests a list close and marks
        /// the data as cached.
        /// </summary>
        internal void CacheNIProducts()
        {
            lock (_buildInProgressLockObject)
            {
                _productListCloseRequested = false;
                if (_dataCacheState == DataCacheState.DataToCache)
                {
                    Uninitialize();
                    DefaultMdfInitialization();
                    _commonNativeWrapper.SetMDFOptions(MdfOption.IncludePatchTargetsWithPatches, false);
                    foreach (IProduct p in this.GetNIProducts())
                    {
                        try
                        {
                            p.Id.ToString();
                            p.Name.ToString();
                            p.IsPatch.ToString();
                            p.UpgradeCode.ToString();
                            p.ExtraFlavorInfo.ToString();
                            p.Version.ToString();
                            foreach (IProductFlavor flavor in p.Flavors)
                            {
                                flavor.Id.ToString();
                                flavor.DisplayName.ToString();

                                // The dependency count is read inside the soft dependency loop, so
                                // flavors without soft dependencies do not have it read here.
                                foreach (ISoftDependency softdependency in flavor.SoftDependecies)
                                {
                                    softdependency.DependencyKey.ToString();
                                    flavor.Dependecies.Count.ToString();
                                }
                            }
                            OverrideExcludeRuntimeBehaviorForSpecificProducts(p);
                        }
                        catch { }
                    }
                    _productListCloseRequested = true;
                    _dataCacheState = DataCacheState.DataCached;
                }
            }
        }

        /// <summary>
        /// For a product whose id is in the list, clears _excludeRuntime on every flavor that is a
        /// ProductFlavor. The id is then removed so the product is not handled again.
        /// </summary>
        private static void OverrideExcludeRuntimeBehaviorForSpecificProducts(IProduct product)
        {
            if(ListOfProductsToOverride.Contains(product.Id))
            {
                foreach (IProductFlavor flavor in product.Flavors)
                {
                    ProductFlavor f = flavor as ProductFlavor;
                    if (f != null)
                    {
                        f._excludeRuntime = false;
                    }
                }
                ListOfProductsToOverride.Remove(product.Id);
            }
        }


        /// <summary>
        /// Returns a fixed list of two product ids that receive the exclude-runtime override.
        /// </summary>
        private static IList GetListOfProductsToOverride()
        {
            List<string> temp = new List<string>();
            temp.Add("{991AA38A-20C8-4983-84B9-424228BEA32B}");
            temp.Add("{540F9CB5-C0B5-4908-AECB-0B13F628A808}");
            return temp;
        }
        #endregion Product information retrieval.
        #region Dependency information retrieval
        /// <summary>
        /// Creates one SoftDependency per native index. A count of zero gives an empty list.
        /// </summary>
        internal List<ISoftDependency> InitializeSoftDependencies(ProductFlavor productFlavor)
        {
            List<ISoftDependency> dependenceinformation = new List<ISoftDependency>();
            lock (_buildInProgressLockObject)
            {
                int dependenceCount = this._productInfoNativeWrapper.GetProductSoftDependencyCount(productFlavor.Product.Id.ToString(), productFlavor.Id);
                for (int i = 0; i < dependenceCount; i++)
                {
                    dependenceinformation.Add(new SoftDependency(productFlavor, i));
                }
            }
            return dependenceinformation;
        }

        /// <summary>
        /// Reuses the shared preview list: it clears it, adds only this flavor, cuts the flavor's
        /// soft dependencies and reads the resulting dependent products. Dependents with no
        /// installed flavor are dropped. Whatever preview selection was set before is lost.
        /// </summary>
        internal List<IProductFlavor> InitializeDependencies(ProductFlavor productFlavor)
        {
            List<IProductFlavor> newDependencyList = new List<IProductFlavor>();
            lock (_buildInProgressLockObject)
            {
                Sequencer.DefaultMdfInitialization();
                _productPreviewNativeWrapper.ClearProductList();
                _productPreviewNativeWrapper.AddProduct(productFlavor.Product.Id.ToString(), productFlavor.Id);

                #region Adding the existing soft depenedency
                foreach (ISoftDependency softDependency in productFlavor.SoftDependecies)
                {
                    this._productPreviewNativeWrapper.CutSoftDependency(productFlavor.Product.Id, softDependency.DependencyKey);
                }
                #endregion
                _productPreviewNativeWrapper.AddProductDone();

                int dependenceCount = _productPreviewNativeWrapper.GetDependentProdCount();
                for (uint index = 0; index < dependenceCount; index++)
                {
                    string pId = null, fId = null;
                    _productPreviewNativeWrapper.GetDependentProduct(index, out pId, out fId);
                    IProductFlavor flavor = InstallerBuilderHelper.GetInstalledProductById(pId, fId);
                    if(flavor != null)
                        newDependencyList.Add(flavor);
                }
            }
            return newDependencyList;
        }
        #endregion Dependency information retrieval
        #endregion Get methods for product information.

        #region Preview.
        //Initialized everytime selection changes.
        internal void InitializePreview(Distribution dist, IList<ProductSelection> products)
        {
            // Makes no native call when no products are selected. It uses the session already
            // open, which BuildInternal opens before calling this.
            if (products == null || products.Count == 0)
                return;

            lock (_buildInProgressLockObject)
            {
                OpenProductList(NativeCallsSequencer.Sequencer);

                _productPreviewNativeWrapper.ClearProductList();
                
                foreach (ProductSelection product in products)
                {
                    _productPreviewNativeWrapper.AddProduct(product.Product.Id.ToString(), product.ProductFlavor.Id);
                }

                // Finishing up the product selection.
                _productPreviewNativeWrapper.AddProductDone();

                // Falls back to the distribution's own window handle when no owner handle is
                // configured for the unavailable-products dialog.
                UIntPtr parentWindowHandle = dist.UnavailableProductsDialogSettings.WindowHandle;
                if (parentWindowHandle == UIntPtr.Zero)
                {
                    parentWindowHandle = dist.TryGetWindowHandle();
                }
                //This call takes care of whether to enable or disable unavailable product dialog.
                _productPreviewNativeWrapper.GetUnavailableProducts(dist.UnavailableProductsDialogSettings.ToolDisplayName,
                    dist.UnavailableProductsDialogSettings.Title, parentWindowHandle, dist.UnavailableProductsDialogSettings.HelpFilePath,
                    0);
                CloseProductInfoList(Sequencer);
            }
        }

        /// <summary>
        /// Returns 0 without a native call when nothing is selected. Otherwise the cost reflects
        /// every selected flavor with its removed soft dependencies cut.
        /// </summary>
        internal uint GetMediaCostForNIProducts(Distribution distribution)
        {
            uint mediaCost = 0;
            if (distribution.SelectedProducts.Count != 0)
            {
                lock (_buildInProgressLockObject)
                {
                    DefaultMdfInitialization();
                    _productPreviewNativeWrapper.ClearProductList();

                    // For all the NI products add them to the preview so that we can get an accurate value of media cost.
                    foreach (ProductSelection product in distribution.SelectedProducts)
                    {
                        _productPreviewNativeWrapper.AddProduct(product.Product.Id.ToString(), product.ProductFlavor.Id);
                        foreach (SoftDependency dependency in product.ProductFlavor.SoftDependecies)
                        {
                            _productPreviewNativeWrapper.CutSoftDependency(product.Product.Id, dependency.DependencyKey);
                        }
                    }

                    // Finishing up the product selection.
                    _productPreviewNativeWrapper.AddProductDone();
                    mediaCost = _productPreviewNativeWrapper.GetMediaCost();
                }
            }
            return mediaCost;
        }

        #endregion Preview.

        #region MAX specific methods.

        #region Get methods
        /// <summary>
        /// Requires the soft dependency to have a parent flavor. Without one,
        /// Validator.ThrowInvalidProjectId is called, and Guid.Empty is returned only if that call
        /// returns.
        /// </summary>
        internal Guid GetCorePartUpgradeCode(SoftDependency softDependency)
        {
            lock (_buildInProgressLockObject)
            {
                this.DefaultMdfInitialization();
                if (softDependency.Parent != null)
                {
                    OpenProductList(NativeCallsSequencer.Sequencer);
                    return new Guid(_productInfoNativeWrapper.GetProductSoftDependencyOtherInfo(softDependency.Parent.Product.Id.ToString(),
                        softDependency.Parent.Id, softDependency._index, CorePartUpgradeCodeEnumValue));
                }
                Validator.ThrowInvalidProjectId();
            }
            return Guid.Empty;
        }

        /// <summary>
        /// Returns an empty list when the file is null, not enabled or missing. Otherwise it loads
        /// the configuration file into the native support wrapper and collects every non-null
        /// product flavor it names.
        /// </summary>
        internal IList<IProductFlavor> GetMaxDependencyProducts(MAXFileEntry maxFile, bool enabled)
        {
            lock (_buildInProgressLockObject)
            {
                this.DefaultMdfInitialization();
                IList<IProductFlavor> maxProductSupports = new List<IProductFlavor>();
                if (maxFile != null &&
                  enabled == true && File.Exists(maxFile.SourceFullPath))
                {
                    OpenProductList(this);
                    _maxSupportNativeWrapper.SetConfigFiles(maxFile.SourceFullPath);
                    int supportCountMAXImport = this._maxSupportNativeWrapper.GetCountProductIds();

                    for (uint index = 0; index < supportCountMAXImport; index++)
                    {
                        IProductFlavor pr = _maxSupportNativeWrapper.GetProductAndFlavorId(index);
                        if (pr != null)
                        {
                            maxProductSupports.Add(pr);
                        }
                    }
                }
                return maxProductSupports;
            }
          }
        #endregion Get methods.
        #region Setting up MAX.
        // Analyze about enabling MAX configuration to set the MAX requirement and entries.
        private void AddMaxConfigurationRelatedProducts(Distribution dist, MAXFileEntry maxFile)
        {
            if (maxFile != null &&
                maxFile.IsImportEnabled &&
                File.Exists(maxFile.SourceFullPath))
            {
                foreach (IProductFlavor flavor in this.GetMaxDependencyProducts(maxFile, maxFile.IsImportEnabled))
                {
                    if (flavor != null && !dist.IsProductFlavorPresentInSelectedProducts(flavor))
                    {
                        dist.SelectedProducts.Add(new ProductSelection(flavor));
                    }
                }
            }
        }
        /// <summary>
        /// Requires the user installer to be open. A path relative to the default installation
        /// directory is resolved to that directory's path. The file is added, then registered as
        /// the configuration file, and then the UI visibility option and the import mode option are
        /// set.
        /// </summary>
        private void AddMaxConfigurationFile(Distribution dist, MAXFileEntry maxConfigurationFile)
        {
            if (maxConfigurationFile != null &&
                maxConfigurationFile.IsImportEnabled &&
                File.Exists(maxConfigurationFile.SourceFullPath))
            {
                VerifyIfMdfUserInstallerInitialized();
                string targetPath = maxConfigurationFile.TargetPath.PathType == PathType.RelativeToDefaultInstallationDirectory ?
                    dist.UserInstaller.DefaultInstallationDirectory.Path : maxConfigurationFile.TargetPath.Path;
                maxConfigurationFile.ComponentKey = _devPartNativeWrapper.AddFile(
                        maxConfigurationFile.FileName,
                        maxConfigurationFile.SourceDirectory,
                        targetPath,
                        maxConfigurationFile.TargetPath.PathType,
                        maxConfigurationFile.FeatureName,
                        this.GetFileVersion(maxConfigurationFile.FileVersion),
                        maxConfigurationFile.Condition,
                        maxConfigurationFile.FileAttributeType);
                _devPartNativeWrapper.SetMAXConfigFiles(maxConfigurationFile.ComponentKey);
                _devPartNativeWrapper.SetMAXImportOptions(DefaultMAXOptionTypeUIVisibility, (int)maxConfigurationFile.ExecutionMode, null);
                _devPartNativeWrapper.SetMAXImportOptions(DefaultMAXOptionTypeImportMode, (int)maxConfigurationFile.ImportMode, null);
            }
        }
        #endregion

        #endregion
        #endregion Product related methods.

        #region Installer only.
        internal void ValidateDeploymentForPatch(Patch patch)
        {
            lock (_buildInProgressLockObject)
            {
                this.DefaultMdfInitialization();
                // Opens the session lazily and validates the target build against the patch's
                // upgrade code, version range and language.
                _commonNativeWrapper.ValidateDeployment(
                patch.TargetInstallerBuildDirectory,
                Validator.GetGuidString(patch.UpgradeCode),
                Validator.GetToStringNonNull(patch.TargetInstallerMinimumVersionToValidate),
                Validator.GetToStringNonNull(patch.TargetInstallerMaximumVersionToValidate),
                patch.InstallationUISettings.Language, "", "", 0);
            }
        }

        /// <summary>
        /// Sets the patch target. The required product is sent only when its upgrade code is
        /// non-empty. With IsUseVersion set, the same version is passed as both bounds, otherwise
        /// both are null.
        /// </summary>
        internal void InitializePatch(Patch patch)
        {
            lock (_buildInProgressLockObject)
            {
                
                this.DefaultMdfInitialization();
                _configNativeWrapper.SetPatchTarget(patch.TargetInstallerBuildDirectory, 0);

                // Initialize the patch information.
                RequiredProductForPatch product = patch.RequiredProduct;
                if (product.UpgradeCode != Guid.Empty)
                {
                    _configNativeWrapper.SetPatchRequiredProduct(product.ProductName, product.UpgradeCode.ToString(),
                        product.IsUseVersion ? Validator.GetToStringNonNull(product.Version) : null,
                        product.IsUseVersion ? Validator.GetToStringNonNull(product.Version) : null,
                        product.Language, product.Message, product.ActionOnError);
                }
            }
        }
        #endregion

        #region General
        internal void SetDistributionPath(Product product, string path)
        {
            lock (_buildInProgressLockObject)
            {
                this.DefaultMdfInitialization();
                _productInfoNativeWrapper.SetDistributionPath(product.Id, path);
                // Invalidates the product's location after the native path change, so the location
                // is read again on next use.
                product.InvalidateLocation();
            }
        }
        #endregion

        #region Progress Bar
        /// <summary>
        /// Gets the info of the progress bar.
        /// </summary>
        /// <param name="currentTicks">The current ticks.</param>
        /// <param name="totalTicks">The total ticks.</param>
        /// <param name="message">The message.</param>
        internal void GetProgressBarInfo(out uint currentTicks, out uint totalTicks, out string message)
        {
            // Returns zeros and null when no session is open. It takes no lock, so a running build
            // holding the lock does not block it.
            currentTicks = totalTicks = 0;
            message = null;
            if (MdfInitialized)
            {
                object msg;
                int anithing;
                _commonNativeWrapper.LVGetProgress(out currentTicks, out totalTicks, out msg, out anithing);
                message = Validator.GetToString(msg);
            }
        }
        #endregion

        #region Merge Modules Use

        /// <summary>
        /// Any failure in the native lookup, including an invalid module path, yields an empty
        /// string instead of an exception.
        /// </summary>
        internal string GetSignature(MergeModule mergeModule)
        {
            lock (_buildInProgressLockObject)
            {
                try
                {
                    return this._buildDeveloperPartMergerNativeWrapper.GetSignature(mergeModule.Path);
                }
                catch { return ""; }
            }
        }

        #endregion
    }
}
