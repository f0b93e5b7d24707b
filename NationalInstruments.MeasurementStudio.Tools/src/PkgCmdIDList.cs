namespace NationalInstruments.MeasurementStudio.Tools
{
    /// <summary>
    /// This file defines the unique identifiers of all commands mentioned in the .vsct file. Do not modify it directly,
    /// to change the commands and their guids update the .vsct file.
    /// </summary>
    internal static class PkgCmdIDList
    {
        /// <summary>
        /// These IDs must match the .vsct file. The menu commands in this package register
        /// different IDs, such as 0x0300 for the hardware explorer, so the two sets are not
        /// interchangeable.
        /// </summary>
        public const int cmdidBetaCommand = 0x300;
        public const int cmdidMAXCommand = 0x400;
        public const int cmdidIOTraceCommand = 0x500;
        public const int cmdidMStudioHelpCommand = 0x600;
        public const int cmdidMStudioHomePageCommand = 0x700;
        public const int cmdidIDNCommand = 0x800;
        public const int cmdidDiscussionForumsCommand = 0x900;
        public const int cmdidSearchTechSupportCommand = 0x1000;
        public const int cmdidCheckInLicensesCommand = 0x1200;
        public const int cmdidPatentsCommand = 0x1300;
        public const int cmdidAboutMStudioCommand = 0x1400;
        public const int cmdidLicenseMStudioCommand = 0x1500;
        public const int cmdidCheckForUpdatesCommand = 0x1600;
        public const int cmdidDsmCommand = 0x1700;
        public const int cmdidGettingStartedGuideCommand = 0x1800;
        public const int cmdidEvalHomePageCommand = 0x1900;
        public const int cmdidActivateMStudioCommand = 0x2000;
        public const int cmdidPurchaseMStudioCommand = 0x2100;
        public const int cmdidExamplesCommand = 0x2200;
        public const int cmdidLaunchMibCommand = 0x2300;
    };
}
