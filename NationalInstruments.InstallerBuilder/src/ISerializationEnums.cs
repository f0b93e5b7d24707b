namespace NationalInstruments.InstallerBuilder
{
    /// <summary>
    /// Indicates where the installer is launched from.
    /// </summary>
    public enum InstallerLocationType
    {
        #pragma warning disable 1591
        /// <summary>
        /// Default takes the value of Distribution, 1, and is declared before it, which C# allows
        /// inside an enum. No member has the value 0, so a zero-initialized field of this type is
        /// neither Default nor any named location, and Enum.IsDefined returns false for it.
        /// </summary>
        Default = Distribution,
        #pragma warning restore 1591
        /// <summary>
        /// Indicates the installer is launched from the distribution.
        /// </summary>
        Distribution = 1,
        /// <summary>
        /// Indicates the installer is launched from the default install directory on the target computer.
        /// </summary>
        Cached = 2,
        /// <summary>
        /// Indicates the installer is launched only for the product.
        /// </summary>
        SingleProduct = 3,
    }

    /// <summary>
    /// Indicates the language of the distribution.
    /// </summary>
    public enum Language
    {
        /// <summary>
        /// Not an actual language.  No file or message box will be created, and Windows Installer
        /// will use the first language available from a shared dll.
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// Classic German language.
        /// </summary>
        German = 7,
        /// <summary>
        /// English.
        /// </summary>
        English = 9,
        /// <summary>
        /// French.
        /// </summary>
        French = 12,
        /// <summary>
        /// Japanese.
        /// </summary>
        Japanese = 17,
        /// <summary>
        /// Korean.
        /// </summary>
        Korean = 18,
        /// <summary>
        /// Chinese (simplified).
        /// </summary>
        ChineseSimplified = 2052,
        /// <summary>
        /// The language used when none is chosen: English.
        /// </summary>
        Default = English,
    }

    /// <summary>
    /// Indicates how executable files are imported into a deployment share (VI Package Manager visible distribution) or 
    /// application installer. 
    /// </summary>
    public enum MAXFileExecutionMode
    {
        #pragma warning disable 1591
        /// <summary>
        /// Default and Interactive share the value 0, so a zero-initialized field already equals
        /// Default. Enum.ToString on that value may return either name, so code should compare
        /// values rather than names.
        /// </summary>
        Default = Interactive,
        #pragma warning restore 1591
        /// <summary>
        /// Interactive, so that the user can get license agreements and addition resources.
        /// </summary>
        Interactive = 0,
        /// <summary>
        /// Silent, no intervention by the end user is required.
        /// </summary>
        Silent = 1,
    }

    /// <summary>
    /// Indicates how files are imported into a deployment share (VI Package Manager visible distribution) or application installer. 
    /// </summary>
    public enum MAXFileImportMode
    {
        #pragma warning disable 1591
        /// <summary>
        /// Default is an alias for Merge, value 0, and holds no number of its own, so changing the
        /// number on Merge changes Default too.
        /// </summary>
        Default = Merge,
        #pragma warning restore 1591
        /// <summary>
        /// Merges the contents of all distributions into the destination.
        /// </summary>
        Merge = 0,
        /// <summary>
        /// Replace the entire destination with the source distribution, which means the destination is overwritten.
        /// </summary>
        ReplaceDestination = 1,
        /// <summary>
        /// Include the contents only if the files do no already exist on the target.
        /// </summary>
        PreserveDestination = 2,
    }

    /// <summary>
    /// Identifies how the installer responds when it detects that installed software does not match what is shown on
    ///  the software select dialog.
    /// </summary>
    public enum MissingRequiredProductAction
    {
        #pragma warning disable 1591
        /// <summary>
        /// Default is ShowError, value 1, yet ShowWarning holds 0, so a zero-initialized field
        /// means ShowWarning, not Default.
        /// </summary>
        Default = ShowError,
        #pragma warning restore 1591
        /// <summary>
        /// Shows the user a warning that indicates this product has some of the dependent products installed. If the 
        /// user responds that they want to proceed with incomplete installation, then the installer writes a
        /// warning to the install log.
        /// </summary>
        ShowWarning = 0,
        /// <summary>
        /// Shows the user an error message stating you cannot proceed with installation because some of the 
        /// product dependencies are missing. The installer closes after the user presses OK.
        /// </summary>
        ShowError = 1,
    }

    /// <summary>
    /// Indicates the summary information stream security setting.
    /// </summary>
    public enum SummarySecurity
    {
        #pragma warning disable 1591
        /// <summary>
        /// Default and NoRestriction both equal 0. The other members use 2 and 4, so a new member
        /// must take a different number to keep the names distinct.
        /// </summary>
        Default = NoRestriction,
        #pragma warning restore 1591
        /// <summary>
        /// Indicates the summary information stream is not read-only.
        /// </summary>
        NoRestriction = 0,
        /// <summary>
        /// Indicates the summary information stream is read-only recommended.
        /// </summary>
        /// <remarks>
        /// This setting is used to only distributions that contain experimental products.
        /// </remarks>
        ReadOnlyRecommended = 2,
        /// <summary>
        /// Indicates the summary information stream is read-only enforced. Only installers created with custom
        /// tooling can override this setting.
        /// </summary>
        ReadOnlyEnforced = 4,
    }

    /// <summary>
    /// Indicates the type of path for package file copy operation source paths.
    /// </summary>
    public enum PathType
    {
        #pragma warning disable 1591
        /// <summary>
        /// Default equals AbsolutePathToFile, 65. No member is 0, so default(PathType) is an
        /// unnamed value. Member values are not declared in ascending order, since 68 comes last,
        /// so a new number must be checked against all four.
        /// </summary>
        Default = AbsolutePathToFile,
        #pragma warning restore 1591
        /// <summary>
        /// Paths must be absolute to an actual file name.
        /// </summary>
        AbsolutePathToFile = 65,
        /// <summary>
        /// Paths are relative to the first partition.
        /// </summary>
        RootDirectoryOnFirstPartition = 70,
        /// <summary>
        /// Paths are relative to the value of the distribution, deployment share, or application installer source directory.
        /// </summary>
        RelativeToDirectoryTableKey = 82,
        /// <summary>
        /// Path is relative to the value of the [DefaultInstallationDirectory] custom action data value as it would in the install engine's
        /// normal file resolution methodology.
        /// </summary>
        RelativeToDefaultInstallationDirectory = 68,
    }

    /// <summary>
    /// Indicates the registry hive of a registry key.
    /// </summary>
    public enum RegistryHiveName
    {
        #pragma warning disable 1591
        /// <summary>
        /// Default is LocalMachine, 2. ClassesRoot holds 0, so a zero-initialized field reads as
        /// ClassesRoot, not Default. Invalid is -1 and also differs from zero.
        /// </summary>
        Default = LocalMachine,
        #pragma warning restore 1591
        /// <summary>
        /// Indicates the registry key is HKEY_CLASSES_ROOT.
        /// </summary>
        ClassesRoot = 0,
        /// <summary>
        /// Indicates the registry key is HKEY_CURRENT_USER. 
        /// This registry hive name should only be used if you are certain that all potential 
        /// users of the registry key are the same as the installer user.  
        /// </summary>
        CurrentUser = 1,
        /// <summary>
        /// Indicates the registry key is HKEY_LOCAL_MACHINE. It applies to all users.
        /// Before using HKEY_LOCAL_MACHINE you should understand the 
        /// impact your choice might have on multiuser configurations.
        /// </summary>
        LocalMachine = 2,
        /// <summary>
        /// Indicates the registry key is HKEY_USERS.
        /// </summary>
        Users = 3,
        /// <summary>
        /// Indicates the registry key is Wow6432Node\HKEY_CLASSES_ROOT.
        /// </summary>
        ClassesRoot64 = 16,
        /// <summary>
        /// Indicates the registry key is HKEY_LOCAL_MACHINE. It applies to all users.
        /// Before using HKEY_LOCAL_MACHINE you should understand the 
        /// impact your choice might have on multiuser configurations.
        /// </summary>
        LocalMachine64 = 18,
        /// <summary>
        /// Indicates that the hive is not determined, and will be determined later.
        /// This result will cause validation errors.
        /// </summary>
        Invalid = -1,
    }
}
