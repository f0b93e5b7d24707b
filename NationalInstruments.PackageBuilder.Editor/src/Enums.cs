namespace NationalInstruments.PackageBuilder.Editor
{
    /// <summary>
    /// Enum to describe type of display in the Displayer singleton
    /// </summary>
    public enum MessageType
    {
        /// <summary>
        /// Display information in all panes.
        /// </summary>
        ShowInAll,

        /// <summary>
        /// Display information in the source pane.
        /// </summary>
        ShowInSource,

        /// <summary>
        /// Display information in the pane given.
        /// </summary>
        ShowPane
    }

    /// <summary>
    /// Defines the type of image to be shown in the tree.
    /// </summary>
    public enum NodeType
    {
        /// <summary>
        /// Represents a closed folder
        /// </summary>
        FolderClosed,

        /// <summary>
        /// Represents an open folder
        /// </summary>
        FolderOpen,

        /// <summary>
        /// Represents a folder that is present in the TellaVio Environment
        /// </summary>
        InputFolderClosed,

        /// <summary>
        /// Represents an open folder that is present in the TellaVio Environment
        /// </summary>
        InputFolderOpen,

        /// <summary>
        /// Represents a file that is missing from the TellaVio Environment
        /// </summary>
        InputFileMissing,

        /// <summary>
        /// Represents a builder included in the EXE
        /// </summary>
        VirtualFolderClosed,

        /// <summary>
        /// Represents a builder included in the EXE
        /// </summary>
        VirtualFolderOpen,

        /// <summary>
        /// Distribution Item that has had its source disconnected.
        /// </summary>
        DistributionItemDisconnected,

        /// <summary>
        /// Document View
        /// </summary>
        Document,

        /// <summary>
        /// NIPKG for a package loaded from a feed
        /// </summary>
        Nipkg,

        /// <summary>
        /// Represents a source distribution feed
        /// </summary>
        SourceDistribution,

        /// <summary>
        /// NIPKG for a dependancy package with a missing distribution
        /// </summary>
        NipkgDependency,

        /// <summary>
        /// Represents a either a local feed or a package installer feed.
        /// </summary>
        LocalFeed,

        /// <summary>
        /// Represents a target with SystemLink support
        /// </summary>
        SystemLinkFeed,

        /// <summary>
        /// Represents a feed representing a package installer.
        /// </summary>
        PackageInstaller,

        /// <summary>
        /// Represents a shortcut in a distribution.
        /// </summary>
        Shortcut
    }

    /// <summary>
    /// Defines the data type for an object selected in a pane.
    /// For a list of available types @see SelectableObject.cs
    /// </summary>
    public enum SelectableObjectType
    {
        /// <summary>
        /// A user selected input item.
        /// </summary>
        InputItem,

        /// <summary>
        /// Distribution item selected by the user.
        /// </summary>
        DistributionItem,

        /// <summary>
        /// Distribution directory item selected by the user.
        /// </summary>
        Directory,

        /// <summary>
        /// Document that has been selected from one of the panes
        /// </summary>
        Document,

        /// <summary>
        /// Distribution that has been selected from the Distribution Manager pane
        /// </summary>
        Distribution,

        /// <summary>
        /// Source distribution selected by the user
        /// </summary>
        SourceDistribution,

        /// <summary>
        ///  Package selected by the user
        /// </summary>
        Package,

        /// <summary>
        /// Dependency of a package
        /// from the distribution
        /// manager
        /// </summary>
        DistributionDependency,

        /// <summary>
        /// Product selected by the user.
        /// </summary>
        Product,

        /// <summary>
        /// Local feed product selected by the user.
        /// </summary>
        LocalFeedProduct,

        /// <summary>
        /// Package installer product selected by the user.
        /// </summary>
        PackageInstallerProduct,

        /// <summary>
        /// OnDisk package installer product selected by the user.
        /// </summary>
        OnDiskInstallerProduct,

        /// <summary>
        /// Feed selected by the user.
        /// </summary>
        Feed,

        /// <summary>
        /// Local feed selected by the user.
        /// </summary>
        LocalFeed,

        /// <summary>
        /// System Link feed selected by the user.
        /// </summary>
        SystemLinkFeed,

        /// <summary>
        /// Package installer selected by the user.
        /// </summary>
        PackageInstaller,

        /// <summary>
        /// A linked shortcut.
        /// </summary>
        LinkedShortcut,
    }
}
