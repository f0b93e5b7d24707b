/*
 * Holds the editor's user-visible English text as compile-time constants, grouped by where the
 * interface shows it: panes, toolbars, menus, dialogs, drag-and-drop feedback, error messages and
 * property labels. Callers read most members directly. Several contain composite-format
 * placeholders such as {0} and {1}, which the caller must fill in the order the text expects. The
 * nested PropertiesPaneStrings class adds a reflection-based lookup: Names and Descriptions each
 * hand their own public nested classes to the engine's property string lookup, together with an
 * object type and a property name. Three tooltip fields at the top are built during type
 * initialization by joining command labels that are declared further down.
 */
using System;
using NationalInstruments.PackageBuilder.Engine;

namespace NationalInstruments.PackageBuilder.Editor
{
	/// <summary>
	/// Public const strings are copied into every assembly compiled against them. After a value
	/// here is edited, assemblies that reference it keep the old text until they are rebuilt. The
	/// three static readonly tooltips below are the exception, because they are read at run time.
	/// </summary>
	public static class PublicStrings
	{
		/// <summary>
		/// Evaluates to "Add File...: Use for discovering a file’s dependencies". It can sit above
		/// AddFile because AddFile is a const and already has its value. If AddFile became a static
		/// readonly field, this initializer would run first in textual order and read null. The
		/// concatenation would then yield only ": Use for discovering a file’s dependencies", with
		/// the label missing.
		/// </summary>
		public static readonly string AddFileTooltip = AddFile + ": " + "Use for discovering a file’s dependencies";
		/// <summary>
		/// Built the same way from AddUnDiscoverableFolder, giving "Add Folder without
		/// Discovery...: Use to make a folder..."; editing that label also changes this tooltip.
		/// </summary>
		public static readonly string AddUnDiscoverableFolderTooltip = AddUnDiscoverableFolder + ": " + "Use to make a folder and all of its content available for deployment without discovering its dependencies";
		/// <summary>
		/// Gives "Add Folder...: Use for discovering the dependencies of files in a folder", so the
		/// label and the tooltip prefix can never drift apart.
		/// </summary>
		public static readonly string AddDiscoverableFolderTooltip = AddDiscoverableFolder + ": " + "Use for discovering the dependencies of files in a folder";

		/// <summary>
		/// Groups the Properties pane text. Names holds property labels, Descriptions holds longer
		/// help text, and Categories holds two group headings. Neither lookup method reaches
		/// Categories, because each passes only Names or Descriptions to the shared helper.
		/// </summary>
		public static class PropertiesPaneStrings
        {
            /// <summary>
            /// Shared by Names and Descriptions. The third argument picks which set of string
            /// classes is searched, so the two public wrappers differ only in the type they pass.
            /// The engine lookup's result is returned unchanged.
            /// </summary>
            private static string GetLocalizedString(Type objectType, string propertyName, Type localizationClassType)
            {
                // GetNestedTypes with no binding flags returns only public types declared directly
                // inside the given class. It skips types nested one level deeper and private or
                // internal ones. A new string class must therefore be a public direct child of
                // Names or Descriptions to be passed on.
                var nestedTypes = localizationClassType.GetNestedTypes();
                // The Engine prefix is needed because, inside this class, the bare name
                // PublicStrings would bind to this editor class itself rather than to the engine's
                // class of the same name.
                return Engine.PublicStrings.PropertyStringLookup.GetLocalizedString(objectType, propertyName, nestedTypes);
            }

			/// <summary>
			/// Each nested class is named after a view model type with a Strings suffix and holds
			/// one constant per property. The same class names recur in Descriptions, but the two
			/// sets do not match entry for entry, so a property can have a label with no
			/// description, or the reverse.
			/// </summary>
			public static class Names
			{
				/// <summary>
				/// Looks up a label for the given type and property among the public nested classes
				/// of Names; what comes back when no class or constant matches is decided by the
				/// engine lookup, not here.
				/// </summary>
				public static string GetLocalizedString(Type objectType, string propertyName)
				{
					return PropertiesPaneStrings.GetLocalizedString(objectType, propertyName, typeof(Names));
				}

				/// <summary>
				/// Directory, root directory and plain distribution items each carry their own Name
				/// and DestinationPath labels with identical text, so changing the wording for one
				/// kind leaves the other two as they are.
				/// </summary>
				public static class DistributionDirectoryItemViewModelStrings
				{
					public const string Name = "Name";
					public const string DestinationPath = "Destination path";
				}

				/// <summary>
				/// SourceAbsolutePath reads "Source path", the same text as the AbsolutePath labels
				/// of the source item classes further down, although the identifiers differ.
				/// </summary>
				public static class DistributionFileItemViewModelStrings
				{
					public const string SourceAbsolutePath = "Source path";
					public const string ActiveXServer = "Register as ActiveX server";
					public const string InstallToGac = "Install to .NET GAC";
					public const string ProcessDuringStaging = "Process during staging";
				}

				public static class DistributionItemViewModelStrings
				{
					public const string Name = "Name";
					public const string DestinationPath = "Destination path";
				}

				public static class DistributionRootDirectoryItemViewModelStrings
				{
					public const string Name = "Name";
					public const string DestinationPath = "Destination path";
				}

				public static class DistributionShortcutItemViewModelStrings
				{
					public const string TargetPath = "Target path";
				}

				public static class DistributionViewModelStrings
				{
					public const string OutputDirectory = "Output directory";
					public const string Name = "Name";
				}

				public static class FeedViewModelStrings
				{
					public const string Name = "Name";
					public const string OutputDirectory = "Output directory";
				}

				/// <summary>
				/// On-disk installer products and package installer products each have their own
				/// class holding the same "Installation behavior" text.
				/// </summary>
				public static class OnDiskInstallerProductViewModelStrings
				{
					public const string InstallationBehavior = "Installation behavior";
				}

				public static class PackageInstallerProductViewModelStrings
				{
					public const string InstallationBehavior = "Installation behavior";
				}

				public static class PackageInstallerViewModelStrings
				{
					public const string Description = "Description";
					/// <summary>
					/// IncludeCertificates has a label here but no matching entry in
					/// Descriptions.PackageInstallerViewModelStrings, which describes only Name,
					/// OutputDirectory and Description.
					/// </summary>
					public const string IncludeCertificates = "Include NI certificates package";
				}

				public static class PackageRelationshipViewModelStrings
				{
					public const string Name = "Name";
					public const string PackageName = "Package name";
					public const string Relation = "Relationship";
					public const string Constraint = "Constraint";
					public const string VersionType = "Version type";
					public const string Version = "Version";
				}

				/// <summary>
				/// Several identifiers differ from the text they carry. Name shows "Display name",
				/// Section shows "Category" and Architecture shows "Supported OS". Runtime and
				/// StoreProduct show whole phrases.
				/// </summary>
				public static class PackageViewModelStrings
				{
					public const string Name = "Display name";
					public const string PackageName = "Package name";
					public const string Section = "Category";
					/// <summary>
					/// The "(next build)" wording sits next to AutoIncrementVersion, whose text
					/// asks which version field is to be incremented.
					/// </summary>
					public const string Version = "Version (next build)";
					public const string DisplayVersion = "Display version";
					public const string AutoIncrementVersion = "Version field to increment";
					public const string MaintainerName = "Maintainer";
					public const string MaintainerEmail = "Contact email";
					public const string Homepage = "Homepage";
					public const string Architecture = "Supported OS";
					public const string ReadMeTextFile = "Readme file";
					public const string LicenseFile = "License file";
					public const string RebootAfterInstallation = "Require reboot after installation";
					public const string Synopsis = "Synopsis";
					public const string Description = "Description";
					public const string ReleaseNotes = "Release notes";
					public const string CustomExecutes = "Custom executes";
					public const string Runtime = "Include with runtime deployment packages";
					public const string StoreProduct = "Display in NI Package Manager products";
				}

				public static class ProductViewModelStrings
				{
					public const string Name = "Name";
					public const string Version = "Version";
					public const string IncludeNonRequiredRelations = "Include recommended and suggested packages";
				}

				/// <summary>
				/// Seven source item classes, covering the base, logical and physical items and
				/// their directory and file forms, repeat the same Name and AbsolutePath text.
				/// Changing the wording consistently means editing all seven here and the seven
				/// matching classes in Descriptions.
				/// </summary>
				public static class SourceItemViewModelStrings
				{
					public const string Name = "Name";
					public const string AbsolutePath = "Source path";
				}

				public static class SourceLogicalDirectoryItemViewModelStrings
				{
					public const string Name = "Name";
					public const string AbsolutePath = "Source path";
				}

				public static class SourceLogicalFileItemViewModelStrings
				{
					public const string Name = "Name";
					public const string AbsolutePath = "Source path";
				}

				public static class SourceLogicalItemViewModelStrings
				{
					public const string Name = "Name";
					public const string AbsolutePath = "Source path";
				}

				public static class SourcePhysicalDirectoryItemViewModelStrings
				{
					public const string Name = "Name";
					public const string AbsolutePath = "Source path";
				}

				public static class SourcePhysicalFileItemViewModelStrings
				{
					public const string Name = "Name";
					public const string AbsolutePath = "Source path";
				}

				public static class SourcePhysicalItemViewModelStrings
				{
					public const string Name = "Name";
					public const string AbsolutePath = "Source path";
				}

				public static class SystemLinkFeedViewModelStrings
				{
					/// <summary>
					/// The identifier is Uri while the label reads "Host address".
					/// </summary>
					public const string Uri = "Host address";
				}
			}

			/// <summary>
			/// Mirrors Names with longer help sentences. Many end in "(required)" or "(optional)",
			/// but that marker is only part of the wording and nothing in this class checks it.
			/// </summary>
			public static class Descriptions
			{
				/// <summary>
				/// Same lookup as Names.GetLocalizedString but over the nested classes of
				/// Descriptions. One type and property pair can therefore resolve to a label
				/// through Names and to help text through Descriptions.
				/// </summary>
				public static string GetLocalizedString(Type objectType, string propertyName)
				{
					return PropertiesPaneStrings.GetLocalizedString(objectType, propertyName, typeof(Descriptions));
				}

				public static class DistributionFileItemViewModelStrings
				{
					public const string SourceAbsolutePath = "The location of the item on this computer.";
					/// <summary>
					/// CreateProgramItem has a description here but no label in
					/// Names.DistributionFileItemViewModelStrings.
					/// </summary>
					public const string CreateProgramItem = "If true, creates a start menu program item.";
					public const string ActiveXServer = "If true, the item will be registered as an ActiveX server when installed.";
					public const string InstallToGac = "If true, the item will be installed in the .NET Global Assembly Cache when installed.";
					/// <summary>
					/// Phrased from the false case, unlike the other flags in this class, which
					/// describe what happens when they are true.
					/// </summary>
					public const string ProcessDuringStaging = "If false, the file will not be processed during staging.";
				}

				public static class DistributionItemViewModelStrings
				{
					/// <summary>
					/// Only DestinationPath is described for distribution items; the Name label in
					/// Names has no description.
					/// </summary>
					public const string DestinationPath = "The location of the item when installed on the target computer.";
				}

				public static class DistributionShortcutItemViewModelStrings
				{
					public const string TargetPath = "The destination path of the shortcut's target file.";
				}

				public static class DistributionViewModelStrings
				{
					public const string OutputDirectory = "The directory for the built output and intermediate files. (required)";
				}

				public static class FeedViewModelStrings
				{
					public const string OutputDirectory = "The directory for the built installer or repository. (required)";
				}

				public static class LocalFeedViewModelStrings
				{
					/// <summary>
					/// LocalFeedViewModelStrings exists only in Descriptions. A local feed's Name
					/// and OutputDirectory have help text under this class name but no label class
					/// of the same name in Names.
					/// </summary>
					public const string Name = "The name used within Package Builder for the local repository. (required)";
					public const string OutputDirectory = "The directory for the built local repository. (required)";
				}

				public static class OnDiskInstallerProductViewModelStrings
				{
					public const string InstallationBehavior = "Determines whether the product is always or optionally installed.";
					/// <summary>
					/// ForceVersion has identical text in both product classes and appears in
					/// neither of the matching classes in Names.
					/// </summary>
					public const string ForceVersion = "Force package installation on target machines even if other satisfying packages are already installed. This could trigger upgrades or downgrades during installation.";
				}

				public static class PackageInstallerProductViewModelStrings
				{
					public const string InstallationBehavior = "Determines whether the product is always or optionally installed.";
					public const string ForceVersion = "Force package installation on target machines even if other satisfying packages are already installed. This could trigger upgrades or downgrades during installation.";
				}

				public static class PackageInstallerViewModelStrings
				{
					public const string Name = "The user friendly name the installer displays when installer includes two or more top-level packages. (required)";
					public const string OutputDirectory = "The directory for the built installer. (required)";
					public const string Description = "The description displayed when installer includes two or more top-level packages. (optional)";
				}

				public static class PackageRelationshipViewModelStrings
				{
					public const string Relation = "The type of relationship from the parent package to this package.";
					/// <summary>
					/// The \n escapes put hard line breaks into the help text, splitting it into
					/// three lines wherever it is shown; Version below is split into two lines the
					/// same way.
					/// </summary>
					public const string Constraint = "The constraint to use with the version when determining if a package satisfies this relationship. For example\nif the constraint is '>=', the relationship will be satisfied if a package of the same name is installed or installing\nthat has a greater than or equal version as the one specified in this relationship.";
					public const string VersionType = "Select auto-update to always use the last built version of the package, or select custom to specify a specific version.";
					/// <summary>
					/// Quotes the "Version type" label from Names by its wording, so renaming that
					/// label leaves this sentence referring to the old text.
					/// </summary>
					public const string Version = "The version of the package referenced. This is editable if the 'Version type' is set to 'Custom' and\nthe 'Constraint' is not set to 'Any Version'.";
				}

				public static class PackageViewModelStrings
				{
					public const string AutoIncrementVersion = "Automatically increment the package version after each successful build.";
					public const string MaintainerName = "The company or contact person for the support of the package. (required)";
					public const string MaintainerEmail = "The email address of the company or contact person for the support of the package. (required)";
					public const string Homepage = "The URL to product or support information for the package. (optional)";
					/// <summary>
					/// PackageBitness and Architecture describe closely related settings, but only
					/// Architecture has a label in Names. OutputDirectory here likewise has no
					/// label in Names.PackageViewModelStrings.
					/// </summary>
					public const string PackageBitness = "The bitness (32 or 64 bit) supported by the package.";
					public const string RebootAfterInstallation = "If true, the installation will prompt the user to reboot after it is complete.";
					public const string Synopsis = "The short description of the package that will be visible to the user in NI Package Manager. (required)";
					public const string Description = "The detailed description of the package that may be visible to the user in some applications. (optional)";
					public const string ReleaseNotes = "The release notes for the package. (optional)";
					public const string Runtime = "Display package in applications that filter to show only runtime deployment packages.";
					public const string StoreProduct = "Display package in applications that filter to show only products.";
					public const string CustomExecutes = "Custom actions the package performs when installed or uninstalled.";
					public const string Version = "The version number of the package, such as, \"1.0.0.0\". (required)";
					public const string DisplayVersion = "The user friendly display version of the package. (optional)";
					public const string Section = "The application area in which the package is classified. Applications can filter package lists by category.";
					public const string Name = "The user friendly name for the package, such as, \"Product Name 2019\". (required)";
					public const string PackageName = "The unique identification for the package, such as, \"company-product-component\". (required)";
					public const string Architecture = "The operating system bitness (32-bit or 64-bit) that the package supports.";
					public const string OutputDirectory = "The directory for the built package and intermediate files. (required)";
				}

				public static class ProductViewModelStrings
				{
					public const string IncludeNonRequiredRelations = "Include in the installer or local repository the recommended and suggested packages of this package and its dependencies.";
				}

				public static class SourceItemViewModelStrings
				{
					public const string AbsolutePath = "The location of the item on this computer.";
				}

				public static class SourceLogicalDirectoryItemViewModelStrings
				{
					public const string AbsolutePath = "The location of the item on this computer.";
				}

				public static class SourceLogicalFileItemViewModelStrings
				{
					public const string AbsolutePath = "The location of the item on this computer.";
				}

				public static class SourceLogicalItemViewModelStrings
				{
					public const string AbsolutePath = "The location of the item on this computer.";
				}

				public static class SourcePhysicalDirectoryItemViewModelStrings
				{
					public const string AbsolutePath = "The location of the item on this computer.";
				}

				public static class SourcePhysicalFileItemViewModelStrings
				{
					public const string AbsolutePath = "The location of the item on this computer.";
				}

				public static class SourcePhysicalItemViewModelStrings
				{
					public const string AbsolutePath = "The location of the item on this computer.";
				}

				public static class SystemLinkFeedViewModelStrings
				{
					public const string Uri = "The server address where the feed will be published. (required)";
				}
			}

			/// <summary>
			/// Two heading texts read directly by name rather than through either lookup method.
			/// </summary>
			public static class Categories
			{
				public const string General = "General";
				public const string Debug = "Debug";
			}
		}
		/// <summary>
		/// Three forms of one heading: with an ampersand, with "and", and a singular form with
		/// "or".
		/// </summary>
		public const string FeedProductsAmpersand = "Installers & Repositories";
		public const string FeedProductsAnd = "Installers and Repositories";
		public const string FeedProductsOr = "Installer or Repository";
		public const string Discovering = "Discovering dependencies...";
		public const string InputsPaneTitle = "Inputs";
		public const string InputsPaneLogicalViewTitle = "Dependencies View";
		public const string InputsPanePhysicalViewTitle = "File System View";
		public const string DistributionsManagerPaneTitle = "Packages";
		public const string FeedsPaneTitle = "Installers and Repositories";
		public const string RightRailTitle = "Properties";
		public const string LogPaneTitle = "Output";
		public const string ErrorsPaneTitle = "Errors and Warnings";

		/// <summary>
		/// RelationColumn, ConstraintColumn and VersionColumn carry the same text as the Relation,
		/// Constraint and Version labels in Names.PackageRelationshipViewModelStrings, but they are
		/// separate constants. NameColumn reads "Display name", as the package Name label does.
		/// </summary>
		public const string NameColumn = "Display name";
		public const string RelationColumn = "Relationship";
		public const string ConstraintColumn = "Constraint";
		public const string VersionColumn = "Version";
		public const string LoadingDirectoryContent = "(Loading contents...)";

		public const string SourceItemMissing = "This item cannot be found on disk.";
		public const string SourceItemGlyphIncludedInDistribution = "This item is included in a package in the solution.";
		public const string SourceItemGlyphNotIncludedInDistribution = "This item is not included in a package in the solution.";
		public const string DistributionItemDisconnected = "This item is no longer a dependent item, but is included in a package. Remove the item or reconnect the item to a source item by dragging the item to the source item in the input pane.";
		public const string FeedPaneSolutionPackageVersionOverride = "Latest build";

		public const string ErrorLevelColumn = "Level";
		public const string ErrorCodeColumn = "Code";
		public const string ErrorMessageColumn = "Message";
		public const string ErrorOperationColumn = "Operation";
		public const string ErrorSourceColumn = "Source";

		public const string InputsPaneAddFileDialogTitle = "Add File";
		public const string InputsPaneAddFolderDialogTitle = "Add Folder";
		public const string InputsPaneAddUnDiscoverableFolderDialogTitle = "Add Folder without Discovery";
		/// <summary>
		/// Both titles insert one value between single quotes; filling PackageDependencyDialogTitle
		/// with MyPkg gives "Add Dependencies to Package 'MyPkg'".
		/// </summary>
		public const string PackageDependencyDialogTitle = "Add Dependencies to Package '{0}'";
		public const string FeedPackagesTitle = "Add Packages to '{0}'";

		public const string CannotOpenAdditionalSourcesDialogTitle = "Cannot Open Additional Sources";
		/// <summary>
		/// The two \n escapes leave a blank line between the fixed sentence and the detail filled
		/// into {0}.
		/// </summary>
		public const string CannotOpenAdditionalSourcesDialog = "The Additional Sources dialog could not be opened.\n\n{0}";

		public const string PackageSelectorDialogSolutionSourceTitle = "Solution Packages";
		public const string PackageSelectorDialogPackageManagerSourceTitle = "Installed Packages";
		public const string PackageSelectorDialogPackageInstallerProductsTitle = "Installer Products";
		public const string PackageSelectorDialogCommitButton = "Add";
		public const string PackageSelectorDialogCancelButton = "Cancel";
		public const string PackageSelectorDialogDisplayNameHeader = "Name";
		public const string PackageSelectorDialogRelationHeader = "Relationship";
		public const string PackageSelectorDialogPackageVersionHeader = "Version";
		public const string PackageSelectorDialogPackageMaintainerHeader = "Maintainer";
		public const string PackageSelectorDialogSectionHeader = "Category";
		/// <summary>
		/// Four filter texts, from narrowest to widest: runtime packages only, products only, all
		/// visible packages, and all packages including hidden ones.
		/// </summary>
		public const string PackageSelectorDialogFilterRuntime = "Runtime Deployment Packages Only";
		public const string PackageSelectorDialogFilterProducts = "Products Only";
		public const string PackageSelectorDialogFilterVisible = "All Visible Packages";
		public const string PackageSelectorDialogFilterAll = "All Packages (including hidden)";
		/// <summary>
		/// Two texts explaining why a row cannot be chosen: one for a package already added as a
		/// product, and one for a package whose name also belongs to the solution.
		/// </summary>
		public const string PackageSelectorDialogDisabledAlreadyAdded = "This package is already added as a product. To remove it, delete the package from the Installers and Repositories pane.";
		public const string PackageSelectorDialogDisabledInExternalSource = "A package with the same name is part of this solution and can only be added from the solution source.";

		public const string RemoveItemConfirmationDialog = "Are you sure you want to remove?";

		/// <summary>
		/// Singular and plural pairs: the constants with Items in their identifiers are the plural
		/// forms of those with Item.
		/// </summary>
		public const string RemoveSourceItemHeader = "Remove Source Item";
		public const string RemoveSourceItemsHeader = "Remove Source Items";
		public const string RemoveSourceItemPreamble = "Selected Input Item is included in one or more packages.";
		public const string RemoveSourceItemsPreamble = "Selected Input Items are included in one or more packages.";

		public const string FatalErrorMessageBoxTitle = "Fatal Error";

		public const string ApplicationWideToolbar = "Application Toolbar";
		public const string ToolbarNewSolution = "New Solution";
		public const string ToolbarOpenSolution = "Open Solution...";
		public const string ToolbarSaveSolution = "Save Solution";

		public const string InputsPaneToolbar = "Inputs Pane Toolbar";
		public const string RemoveSelectedSourceFiles = "Remove Selection";
		public const string AddItem = "Add Item";
		/// <summary>
		/// AddFile, AddUnDiscoverableFolder and AddDiscoverableFolder also form the prefixes of the
		/// three tooltip fields at the top of the class. Editing one of them changes both the label
		/// and its matching tooltip.
		/// </summary>
		public const string AddFile = "Add File...";
		public const string AddUnDiscoverableFolder = "Add Folder without Discovery...";
		public const string AddDiscoverableFolder = "Add Folder...";
		public const string ShowInExplorer = "Show in File Explorer";
		public const string AddAsRootItem = "Make Root Input Item";
		public const string DiscoverAllItems = "Discover All Items";
		public const string DiscoverSelectedItems = "Discover Selected Items";
		public const string ReconnectMissingInputItem = "Find Missing Input Item on Disk";

		public const string DistributionEditorPaneToolbar = "Package Editor Pane Toolbar";
		public const string RemoveSelectedDistributionFiles = "Remove Selection from Package";
		public const string InsertDirectoryNode = "Insert Directory";
		public const string CreateShortcut = "Create Shortcut";
		public const string RemoveDisconnectedItems = "Remove All Disconnected Items";

		public const string DistributionManagerPaneToolbar = "Package Manager Pane Toolbar";
		public const string AddDistribution = "New Package";
		/// <summary>
		/// AddNipkg holds the same text as AddDistribution, yet the two are distinct constants.
		/// </summary>
		public const string AddNipkg = "New Package";
		public const string AddPackageDependency = "Add Dependencies...";
		public const string RemoveSelectedFromDistributionsManager = "Remove Selection";
		public const string BuildAllDistributions = "Build All Packages";
		public const string Build = "Build";
		public const string Clean = "Clean";
		public const string BuildSelectedDistributions = "Build Selected Packages";
		public const string OpenOutputLocation = "Open Output Location";

		public const string FeedsPaneToolbar = "Installers & Repositories Pane Toolbar";
		public const string AddFeed = "New Installer or Repository";
		public const string AddFeedLocal = "New Local Repository";
		public const string AddFeedPackageInstaller = "New Package Installer";
		public const string RemoveSelectedFromFeedsPane = "Remove Selection";
		public const string AddFeedPackages = "Add Packages...";
		/// <summary>
		/// In the Deploy constants, the word Deploy in the identifier appears as Build in the
		/// displayed text.
		/// </summary>
		public const string DeployFeeds = "Build Installers & Repositories";
		public const string DeployAllFeeds = "Build All Installers & Repositories";
		public const string DeploySelected = "Build Selected";
		public const string DeployAll = "Build All";

		public const string LogPaneToolbar = "Log Pane Toolbar";
		public const string ClearLog = "Clear Log";
		public const string ToggleWordWrap = "Toggle Word Wrap";
		public const string ToggleShowTimeStamps = "Toggle Time Stamps";
		public const string ToggleAdditionalDetails = "Toggle Additional Details";

		public const string ExpandAll = "Expand All";
		public const string CollapseAll = "Collapse All";
		public const string ShowInAllPanes = "Select in All Panes";
		public const string CopySourcePath = "Copy Source Path";
		public const string ShowProperties = "Properties";
		public const string Cut = "Cut";
		public const string Copy = "Copy";
		public const string Paste = "Paste";
		public const string Rename = "Rename";

		public const string ApplicationTitle = "NI Package Builder";

		public const string NewDirectoryName = "New Folder";
		/// <summary>
		/// Template for a unique folder name: filling {0} with 2 gives "New Folder (2)".
		/// NewDirectoryName is the form without a number.
		/// </summary>
		public const string NewDirectoryNameUnique = "New Folder ({0})";
		/// <summary>
		/// Begins with a space, so appending it to a file name such as setup gives "setup -
		/// Shortcut" without any extra separator.
		/// </summary>
		public const string NewShortcutFilenameSuffix = " - Shortcut";
		public const string NewPackageDistributionName = "New Package";
		public const string NewSourceDistributionName = "New Source Distribution";
		public const string NewPackageProductName = "MyProduct";
		public const string NewLocalFeedName = "New Local Repository";
		public const string NewPackageInstallerFeedName = "New Package Installer";
		public const string NewSystemLinkFeedName = "New SystemLink Feed";

		/// <summary>
		/// Confirmation texts come in singular and Plural pairs for packages, package installers
		/// and local repositories. A plural-only pair at the end covers a mixed selection of
		/// installers and repositories.
		/// </summary>
		public const string DeleteDistributionConfirmationTitle = "Confirm Deleting Package";
		public const string DeleteDistributionConfirmationMessage = "Deleting a package cannot be undone. Are you sure you want to delete this package and its content?";
		public const string DeleteDistributionConfirmationTitlePlural = "Confirm Deleting Packages";
		public const string DeleteDistributionConfirmationMessagePlural = "Deleting a package cannot be undone. Are you sure you want to delete these packages and their content?";
		public const string DeletePackageInstallerConfirmationTitle = "Confirm Deleting Package Installer";
		public const string DeleteLocalRepositoryConfirmationTitle = "Confirm Deleting Local Repository";
		public const string DeletePackageInstallerConfirmationMessage = "Deleting a package installer cannot be undone. Are you sure you want to delete this package installer and its content?";
		public const string DeleteLocalRepositoryConfirmationMessage = "Deleting a local repository cannot be undone. Are you sure you want to delete this local repository and its content?";
		public const string DeletePackageInstallerConfirmationTitlePlural = "Confirm Deleting Package Installers";
		public const string DeletePackageInstallerConfirmationMessagePlural = "Deleting a package installer cannot be undone. Are you sure you want to delete these package installers and their content?";
		public const string DeleteLocalRepositoryConfirmationTitlePlural = "Confirm Deleting Local Repositories";
		public const string DeleteLocalRepositoryConfirmationMessagePlural = "Deleting a local repository cannot be undone. Are you sure you want to delete these local repositories and their content?";
		public const string DeleteFeedConfirmationTitlePlural = "Confirm Deleting Local Repositories and Package Installers";
		public const string DeleteFeedConfirmationMessagePlural = "Deleting a local repository or package installer cannot be undone. Are you sure you want to delete these items and their content?";

		/// <summary>
		/// Each save-first prompt pairs a title with a message, and every such title reads "Save
		/// Solution". SolutionSaveFirstMessage has no title constant of its own.
		/// </summary>
		public const string BuildSaveFirstTitle = "Save Solution";
		public const string BuildSaveFirstMessage = "The Package Builder solution must be saved before building a package. Would you like to save now?";

		public const string DeploySaveFirstTitle = "Save Solution";
		public const string DeploySaveFirstMessage = "The Package Builder solution must be saved before building an installer or repository. Would you like to save now?";

		public const string SolutionSaveFirstMessage = "The Package Builder solution must be saved before building the solution. Would you like to save now?";

		public const string BrowseForOutputDirectorySaveFirstTitle = "Save Solution";
		public const string BrowseForOutputDirectorySaveFirstMessage = "The Package Builder solution must be saved before browsing for a build output directory. Would you like to save now?";

		public const string OpenOutputDirectorySaveFirstTitle = "Save Solution";
		public const string OpenOutputDirectorySaveFirstMessage = "The Package Builder solution must be saved before opening the build output directory. Would you like to save now?";

		/// <summary>
		/// These singular and plural nouns fill the drag templates below. Filling
		/// DragHeaderTemplate's {0} with 3 and {1} with DragHeaderFiles gives "Dragging 3 files".
		/// Filling DragContentWithDependenciesTemplate with 2 and DragHeaderItems gives "2
		/// dependent items included".
		/// </summary>
		public const string DragHeaderItem = "item";
		public const string DragHeaderItems = "items";
		public const string DragHeaderFile = "file";
		public const string DragHeaderFiles = "files";
		public const string DragHeaderDirectory = "directory";
		public const string DragHeaderDirectories = "directories";
		public const string DragHeaderDistribution = "package";
		public const string DragHeaderDistributions = "packages";
		public const string DragHeaderRelationship = "relationship";
		public const string DragHeaderRelationships = "relationships";
		public const string DragHeaderTemplate = "Dragging {0} {1}";
		public const string DragContentWithDependenciesTemplate = "{0} dependent {1} included";
		public const string DragContentWithoutDependencies = "No dependencies";

		public const string DropHeaderIncludeIn = "Include in:";
		public const string DropHeaderConnectTo = "Connect to:";
		/// <summary>
		/// The drop templates also take a count in {0} and a noun in {1}. The duplicate-name case
		/// is split differently: a plural template with only {0}, and a fixed singular text that
		/// already says 1 and needs no argument.
		/// </summary>
		public const string DropHeaderNumberFilesToDrop = "Drop {0} {1} at this location";
		public const string DropHeaderNumberExcludedAlreadyIncluded = "{0} {1} already in a package";
		public const string DropHeaderNumberExcludedMissing = "{0} {1} excluded since not found on disk";
		public const string DropHeaderNumberExcludedDuplicateNamePlural = "{0} items with duplicate names excluded";
		public const string DropHeaderNumberExcludedDuplicateName = "1 item with duplicate name excluded";
		public const string DropNoFilesCanBeDropped = "No items can be dropped";

		public const string PluginDiscoveryErrorTitle = "File Processing Error";
		public const string PluginDiscoveryErrorMessage = "An error occurred processing a file during discovery.";
		public const string OutputDirectoryDoesNotExistMessage = "The directory does not exist. Building the package creates the directory.";
		public const string FeedOutputUriDoesNotExistMessage = "The output location cannot be found.";
		public const string EmptyDistributionEditorText = "The solution has no packages.";
		public const string EmptyDistributionEditorNoOpenDistributionsText = "No open packages.";

		public const string SolutionLoadErrorTitle = "Solution Load Error";
		public const string InvalidDiscoverableDirectoryTitle = "Invalid Folder Location";
		/// <summary>
		/// {0} is inserted before the word "root"; the text has no other placeholder.
		/// </summary>
		public const string InvalidDiscoverableDirectoryText = "The {0} root is not allowed as an input folder.  Please choose a subfolder.";
		public const string SolutionLoadWarningTitle = "Solution Load Warnings";

		/// <summary>
		/// CloseSolutionConfirmTitle inserts one value after "Closing".
		/// CloseSolutionConfirmTitleNoName has no placeholder and reads "Closing Solution".
		/// </summary>
		public const string CloseSolutionConfirmTitle = "Closing {0}";
		public const string CloseSolutionConfirmTitleNoName = "Closing Solution";
		/// <summary>
		/// A title, a message and a details line for an unexpected error; only the details line has
		/// a placeholder, filled after "Error message: ".
		/// </summary>
		public const string CloseObnenoUnhandledExceptionTitle = "Unexpected Error";
		public const string CloseObnenoUnhandledExceptionMessage = "Package Builder encountered an unexpected error. The application will now close.";
		public const string CloseObnenoUnhandledExceptionDetails = "Error message: {0}";
		/// <summary>
		/// The \n\n puts a blank line between the warning and the question.
		/// </summary>
		public const string CloseSolutionConfirmMessage = "The solution will be closed and any unsaved changes will be lost.\n\nWould you like to save changes before closing the solution?";

		public const string TestStandOptionsSaveFirstTitle = "Save Solution";
		public const string TestStandOptionsSaveFirstMessage = "The Package Builder solution must be saved before configuring TestStand options. Would you like to save now?";

		public const string TestStandOptionsErrorTitle = "TestStand Error";

		public const string Busy = "Busy...";
		public const string Canceling = "Canceling...";
		public const string Cancel = "Cancel";

		/// <summary>
		/// Follows the file dialog filter format of alternating description and pattern separated
		/// by vertical bars, which gives two entries: .pbs solution files and all files. Adding an
		/// entry means appending another description|pattern pair; an odd number of parts breaks
		/// the pairing.
		/// </summary>
		public const string SolutionFileDialogFilter = "Package Builder Solution (*.pbs)|*.pbs|All files (*.*)|*.*";
		public const string OpenSolutionDialogTitle = "Open Solution";
		public const string SaveSolutionDialogTitle = "Save Solution";
		public const string SaveSolutionFailureDialogTitle = "Save Solution";

		/// <summary>
		/// Each reason puts the item first through {0}; filling CannotDropReasonMissing with a.dll
		/// gives "a.dll cannot be found on disk".
		/// </summary>
		public const string CannotDropReasonMissing = "{0} cannot be found on disk";
		public const string CannotDropReasonAlreadyInDistribution = "{0} is already in a package";
		public const string CannotDropReasonMatchingItemInDistribution = "{0} has a matching item already in a package";
		public const string CannotDropReasonUnDiscoverableDirectory = "{0} cannot be added to an undiscoverable directory";

		/// <summary>
		/// The two conflict texts end with a colon followed by {0}. CannotSwapArchitectureError
		/// puts its {0} after a blank line, below a fixed sentence.
		/// </summary>
		public const string X64TargetRootPayloadConflict = "Please remove items from the 64-bit root directories: {0}";
		public const string X64CustomExecuteConflict = "Please update custom executes to use root directories that are not 64-bit specific: {0}";
		public const string CannotSwapArchitectureError = "Cannot switch the architecture value due to the following:\n\n{0}";

		public const string ErrorLaunchingHelpTitle = "Error Launching Help";
		public const string ErrorLaunchingOfflineHelp = "Error opening NI Help Viewer. Ensure that the latest version of NI Help Viewer is installed.";
		/// <summary>
		/// {0} follows "to: " and is followed by two line breaks before the advice.
		/// </summary>
		public const string ErrorLaunchingOnlineHelp = "Error opening Internet browser to: {0}\n\nEnsure that a default web browser is registered with your system.";
		public const string ErrorLaunchingDialog = "An unexpected error occurred while opening the browse dialog. Try opening it again. If the problem persists, restart Package Builder.";

		public const string RestoringLayoutErrorMessageBoxTitle = "Error Restoring Layout";
		/// <summary>
		/// Both layout error texts insert a file path in {0} inside single quotes and ask for that
		/// file to be deleted.
		/// </summary>
		public const string RestoringLayoutErrorMessageBoxText = "An unexpected error occurred loading the application layout. Close the application, delete the file at '{0}', then relaunch the application.";
		public const string ResetDefaultLayoutErrorMessageBoxText = "An unexpected error occurred resetting the default application layout. Close the application, delete the file at '{0}', then relaunch the application.";
		public const string ResetDefaultLayoutSuccess = "Default application layout restored.";

		/// <summary>
		/// RestoreUserLayoutFailedRestoreDefault inserts {0} after "at" without quotes.
		/// RestoreUserLayoutIncompatible20 inserts its {0} after "from version".
		/// </summary>
		public const string RestoreUserLayoutFailedRestoreDefault = "The application layout at {0} failed to load. The default layout will be restored.";
		public const string RestoreUserLayoutIncompatibleVersion = "The loaded application layout is incompatible with this version of Package Builder. The default layout will be restored.";
		public const string RestoreUserLayoutIncompatible20 = "The loaded application layout file is from version {0} and cannot be loaded in 20.0.0 or later.";

		public const string UserApplicationSettingsLoadErrorTitle = "Error Loading User Settings";
		/// <summary>
		/// The reset case is split into one message and two single-value header templates. The
		/// fatal case below is one template that holds both values.
		/// </summary>
		public const string UserApplicationSettingsLoadErrorMessageResetDefault = "Package Builder is unable to load your user settings file. This may be due to a prior crash or improper exit of the application. The user settings file was deleted and the settings were reset to their defaults.";
		public const string UserApplicationSettingsLoadErrorMessageFilePathHeader = "Settings file path: {0}";
		public const string UserApplicationSettingsLoadErrorMessageHeader = "Error details: {0}";
		/// <summary>
		/// Takes two placeholders in a fixed order, each on its own line: {0} under the settings
		/// file path heading and {1} under the error details heading. Swapping the arguments would
		/// put the error details under the path heading.
		/// </summary>
		public const string UserApplicationSettingsLoadErrorMessageFatal = "Package Builder is unable to load your user settings file. This may be due to a prior crash or improper exit of the application. The user settings could not be reset to their defaults because the existing file could not be deleted. The application must now close.\n\nSettings file path:\n{0}\n\nError details:\n{1}";
		public const string UserApplicationSettingsSaveErrorTitle = "Error Saving User Settings";
		/// <summary>
		/// {0} follows a blank line and the "Error details:" heading on its own line.
		/// </summary>
		public const string UserApplicationSettingsSaveErrorMessage = "Package Builder is unable to save your user settings file. This may be due to a prior crash or improper exit of the application.\n\nError details:\n{0}";

		public const string ApplicationMenuBar = "Application Menu";
		public const string FileMenu = "File";
		public const string EditMenu = "Edit";
		public const string BuildMenu = "Build";
		public const string WindowLayoutMenu = "Window";
		public const string HelpMenu = "Help";
		public const string DebugMenu = "--DEBUG--";

		/// <summary>
		/// Several menu texts repeat toolbar and context command texts, such as New Solution, Cut,
		/// Copy, Paste and Select in All Panes, but as separate constants.
		/// </summary>
		public const string MenuNewSolution = "New Solution";
		public const string MenuOpenSolution = "Open Solution...";
		public const string MenuCloseSolution = "Close Solution";
		public const string MenuOpenRecentSolution = "Recent Solutions";
		public const string MenuSaveSolution = "Save Solution";
		public const string MenuSaveSolutionAs = "Save Solution As...";
		public const string MenuAdd = "Add";
		public const string MenuAddInputItem = "Input";
		public const string MenuAddInputFile = "Input File...";
		public const string MenuAddUnDiscoverableFolder = "Input Folder without Discovery...";
		public const string MenuAddDiscoverableFolder = "Input Folder...";
		public const string MenuAddDistributionPackage = "New Package";
		public const string MenuAddLocalRepository = "New Local Repository";
		public const string MenuAddPackageInstaller = "New Package Installer";
		public const string MenuExit = "Exit";
		public const string MenuCut = "Cut";
		public const string MenuCopy = "Copy";
		public const string MenuPaste = "Paste";
		public const string MenuSearchPane = "Search Pane...";
		public const string MenuRemoveSelected = "Remove Selected";
		public const string MenuShowInAllPanes = "Select in All Panes";
		public const string MenuResetDefaultLayout = "Reset Window Layout";
		public const string MenuShowTestStandOptions = "TestStand Options...";
		public const string MenuBuildAll = "Build All Packages";
		public const string MenuBuildSolution = "Build Solution";
		public const string MenuDeployAll = "Build All Installers & Repositories";
		public const string MenuCleanAllDistributions = "Clean All Packages";
		public const string MenuCleanAllFeeds = "Clean All Installers & Repositories";
		public const string MenuCleanSolution = "Clean Solution";
		public const string MenuHelp = "View Help...";
		public const string MenuReadme = "View Readme...";
		public const string MenuAbout = "About Package Builder";

		/// <summary>
		/// The name and type labels end with a space, so a value can be appended directly;
		/// SelectedObjectNameLabel followed by MyPkg gives "Name: MyPkg".
		/// </summary>
		public const string SelectedObjectNameLabel = "Name: ";
		public const string SelectedObjectTypeLabel = "Type: ";
		public const string MultipleItemsSelected = "<Multiple items selected>";

		/// <summary>
		/// Some object types share display text: ObjectTypeDistribution, ObjectTypePackage and
		/// ObjectTypePackageInstallerProduct all read "Package", so the text alone does not tell
		/// them apart.
		/// </summary>
		public const string ObjectTypeInputItem = "Input Item";
		public const string ObjectTypeDistributionItem = "Distribution Item";
		public const string ObjectTypeDirectory = "Directory";
		public const string ObjectTypeDocument = "File";
		public const string ObjectTypeDistribution = "Package";
		public const string ObjectTypeSourceDistribution = "Source Distribution";
		public const string ObjectTypePackage = "Package";
		public const string ObjectTypeProduct = "Product";
		public const string ObjectTypeLocalFeedProduct = "Local Repository Product";
		public const string ObjectTypePackageInstallerProduct = "Package";
		public const string ObjectTypeOnDiskInstallerProduct = "Installer Product";
		public const string ObjectTypeDependency = "Dependency";
		public const string ObjectTypeFeed = "Installer or Local Repository";
		public const string ObjectTypeLocalFeed = "Local Repository";
		public const string ObjectTypeSystemLinkFeed = "SystemLink Feed";
		public const string ObjectTypePackageInstaller = "Package Installer";
		public const string ObjectTypeLinkedShortcut = "Shortcut";

		public const string BrowseForFileTitle = "Select File";

		public const string BrowseForDistributionOutputDirectoryTitle = "Select Output Location";
		public const string BrowseForFeedOutputDirectoryTitle = "Select Output Location";

		public const string ShowDialogButtonText = "...";

		public const string AutoIncrementVersionUpdateField = "Patch (3rd field)";
		public const string AutoIncrementVersionBuildField = "Build (4th field)";
		public const string AutoIncrementVersionNone = "None";

		/// <summary>
		/// Package category names; only CategoryInfrastructure carries "(hidden)" in its text.
		/// </summary>
		public const string CategoryProgrammingEnvironments = "Programming Environments";
		public const string CategoryApplicationSoftware = "Application Software";
		public const string CategoryAddOns = "Add-Ons";
		public const string CategoryDrivers = "Drivers";
		public const string CategoryRuntime = "Runtime";
		public const string CategoryUtilities = "Utilities";
		public const string CategoryDocumentation = "Documentation";
		public const string CategoryInfrastructure = "Infrastructure (hidden)";

		public const string OverlayAddInputItem = "Add an input item to discover its dependencies and include it in a package.";
		public const string OverlayAddDistribution = "Add a package to specify where files will be installed.";
		public const string OverlayDismiss = "Dismiss Help";
		public const string AboutTitle = "About Package Builder";
		/// <summary>
		/// AboutVersion and TooltipPathExample each append one value after a fixed prefix;
		/// AboutVersion filled with 1.0 gives "Version: 1.0".
		/// </summary>
		public const string AboutVersion = "Version: {0}";
		public const string TooltipPathExample = "Typical location: {0}";
		/// <summary>
		/// The progress texts here and Busy and Canceling above all end with an ellipsis.
		/// </summary>
		public const string Building = "Building packages...";
		public const string Analyzing = "Analyzing packages...";
		/// <summary>
		/// Points to the Version property, matching the Display version label, which Descriptions
		/// marks as optional.
		/// </summary>
		public const string DisplayVersionNullText = "Use Version property";
		public const string BuildingSolution = "Building solution...";
		public const string Deploying = "Building installers and repositories...";
		public const string Cleaning = "Cleaning installers and repositories...";

		public const string ProductName = "Product Name";
		public const string ProductPath = "Path";
		public const string ProductLoadingErrorDetails = "Details";
		public const string ProductLoadingErrorMessageBoxTitle = "Error Loading Product";
		/// <summary>
		/// {0} follows a blank line after the fixed sentence. ProductName, ProductPath and
		/// ProductLoadingErrorDetails have no placeholders.
		/// </summary>
		public const string ProductLoadingSingleErrorMessageBoxMessage = "An error occurred loading a product in the package installer.\n\n{0}";

		public const string CustomExecutesWindowTitle = "Manage Custom Executes";
		/// <summary>
		/// Two schedules, install and uninstall, each with three filters: pre, post and post all.
		/// </summary>
		public const string CustomExecutesInstallSchedule = "Install";
		public const string CustomExecutesUninstallSchedule = "Uninstall";
		public const string CustomExecutesFilterInstallPre = "Pre Install";
		public const string CustomExecutesFilterInstallPost = "Post Install";
		public const string CustomExecutesFilterInstallPostAll = "Post All Install";
		public const string CustomExecutesFilterUninstallPre = "Pre Uninstall";
		public const string CustomExecutesFilterUninstallPost = "Post Uninstall";
		public const string CustomExecutesFilterUninstallPostAll = "Post All Uninstall";
		public const string CustomExecutesAddButton = "New";
		public const string CustomExecutesCopyButton = "Copy";
		public const string CustomExecutesCutButton = "Cut";
		public const string CustomExecutesPasteButton = "Paste";
		public const string CustomExecutesDeleteButton = "Delete";
		public const string CustomExecutesMoveUpButton = "Move up";
		public const string CustomExecutesMoveDownButton = "Move down";
		public const string EditCustomExecutesHeader = "Edit Custom Execute";
		/// <summary>
		/// The root, path and arguments labels end with a colon; the three option labels below do
		/// not.
		/// </summary>
		public const string CustomExecutesRootLabel = "Root:";
		public const string CustomExecutesExecutablePathLabel = "Relative Executable Path:";
		public const string CustomExecutesArgumentsLabel = "Arguments:";
		public const string CustomExecutesWaitToCompleteLabel = "Wait to complete";
		public const string CustomExecutesIgnoreErrorsLabel = "Ignore errors";
		public const string CustomExecutesHideConsoleWindowLabel = "Show console window";
		public const string CustomExecutesOkButton = "OK";
		public const string CustomExecutesCancelButton = "Cancel";

		/// <summary>
		/// Has no placeholder; the path is not part of the text.
		/// </summary>
		public const string OpenSolutionDescription = "Open the Package Builder solution at the specified path. The path can be relative or absolute.";
	}
}
