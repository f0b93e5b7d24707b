namespace NationalInstruments.MeasurementStudio.Tools.ParameterAssistant
{
    /// <summary>
    /// Helper class that encapsulates all CommandIDs uses by this package.
    /// </summary>
    static class PkgCmdIDList
    {
        /// <summary>
        /// Values must match the command IDs in the package's .vsct command table; a mismatch
        /// leaves the command unbound to its handler.
        /// </summary>
        public const int cmdidParameterAssistant = 0x0101;
        public const int cmdidParameterAssistantToolbar = 0x1021;
        public const int cmdidFilterMenu = 0x1022;
        public const int cmdidParameterAssistantRefresh = 0x0102;
        public const int cmdidParameterAssistantWrite = 0x0103;
        public const int cmdidParameterAssistantHelp = 0x0104;

        /// <summary>
        /// Start of the dynamic command range; keep IDs above it unused.
        /// </summary>
        public const int cmdidDynamicFirst = 0x0105;
    }
}
