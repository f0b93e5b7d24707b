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

        public static readonly MessageMetadata CannotDropItemIntoEditor =
            new MessageMetadata(1004, "The following items cannot be added to '{0}'.");

        public static readonly MessageMetadata CannotDropDuplicateNamedItemsInEditorTarget =
            new MessageMetadata(1005, "Items with the same name already exist in '{0}'.");

        public static readonly MessageMetadata CannotPromoteVirtualSourceItems =
            new MessageMetadata(1006, "The following virtual input items cannot be promoted.");

        public static readonly MessageMetadata PluginFailed =
            new MessageMetadata(1101, "The plug-in '{0}' failed and is disabled: {1}");
    }
}
