/*
 * Pairs a numeric code with user text. The static fields form a fixed catalog shared by reference,
 * with every code in it distinct. Logger.LogMessage and LogDetailedException log these as errors
 * under the code. When arguments are passed, the text's numbered format items are filled from them
 * in order.
 */
namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// A user message with its code. The named entries are the messages the engine, its plugins
    /// and the editor log.
    /// </summary>
    public class MessageMetadata
    {
        public MessageMetadata(int messageCode, string message)
        {
            MessageCode = messageCode;
            Message = message;
        }

        public int MessageCode { get; }

        /// <summary>
        /// The text; it may hold format items filled from a log call's arguments.
        /// </summary>
        public string Message { get; }

        public static readonly MessageMetadata CannotInitializeTellavioDeploymentSupportLibrary =
            new MessageMetadata(1001, "Cannot initialize the TellaVio deployment support library.");

        public static readonly MessageMetadata ErrorInitializingTeststand =
            new MessageMetadata(1002, "An error occurred initializing the plugin.");

        public static readonly MessageMetadata InvalidProductInstaller =
            new MessageMetadata(1003, "One or more products could not be loaded in the package installer.");

        /// <summary>
        /// '{0}' takes the first argument: arguments {"Feed1"} give "The following items cannot be
        /// added to 'Feed1'."
        /// </summary>
        public static readonly MessageMetadata CannotDropItemIntoEditor =
            new MessageMetadata(1004, "The following items cannot be added to '{0}'.");

        public static readonly MessageMetadata CannotDropDuplicateNamedItemsInEditorTarget =
            new MessageMetadata(1005, "Items with the same name already exist in '{0}'.");

        public static readonly MessageMetadata CannotPromoteVirtualSourceItems =
            new MessageMetadata(1006, "The following virtual input items cannot be promoted.");

        /// <summary>
        /// StartInternalLogging fails with this entry, code 1007, when the log folder can't be
        /// made.
        /// </summary>
        public static readonly MessageMetadata CannotCreateDirectory =
            new MessageMetadata(1007, "The directory cannot be created.");

        public static readonly MessageMetadata SolutionFileNotFound =
            new MessageMetadata(1008, "The solution file '{0}' does not exist.");

        /// <summary>
        /// Two format items: the file path first, then the reason it is invalid.
        /// </summary>
        public static readonly MessageMetadata SolutionFileInvalid =
            new MessageMetadata(1009, "The file '{0}' is not a valid solution file: {1}");

        /// <summary>
        /// Three format items in order. Arguments {"a.pbs", "3", "2"} give "...saved by a newer
        /// version (format 3); this version reads format 2 and older."
        /// </summary>
        public static readonly MessageMetadata SolutionFileVersionNotSupported =
            new MessageMetadata(1010, "The solution file '{0}' was saved by a newer version (format {1}); this version reads format {2} and older.");

        /// <summary>
        /// The path comes first and the reason second.
        /// </summary>
        public static readonly MessageMetadata SolutionFileNotSaved =
            new MessageMetadata(1011, "The solution cannot be saved to '{0}': {1}");

        /// <summary>
        /// Takes the plugin's name and then the failure reason.
        /// </summary>
        public static readonly MessageMetadata PluginFailed =
            new MessageMetadata(1101, "The plug-in '{0}' failed and is disabled: {1}");

        public static readonly MessageMetadata DiscoveryFailed =
            new MessageMetadata(1102, "The following input items could not be discovered.");

        public static readonly MessageMetadata CannotReadInstalledPackages =
            new MessageMetadata(1401, "The packages installed on this computer cannot be read.");

        public static readonly MessageMetadata CannotReadSuiteFile =
            new MessageMetadata(1402, "The suite file of the package installer cannot be read.");

        public static readonly MessageMetadata PackageFileNotFound =
            new MessageMetadata(1403, "The package file of a product cannot be found.");

        /// <summary>
        /// '{0}' names the installer or repository that failed to build.
        /// </summary>
        public static readonly MessageMetadata CannotDeployFeed =
            new MessageMetadata(1404, "The installer or repository '{0}' cannot be built.");

        public static readonly MessageMetadata CannotCleanFeed =
            new MessageMetadata(1405, "The installer or repository '{0}' cannot be cleaned.");
    }
}
