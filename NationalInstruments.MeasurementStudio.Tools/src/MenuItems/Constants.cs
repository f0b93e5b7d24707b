using System;

namespace NationalInstruments.MeasurementStudio.Tools.MenuItems
{
    /// <summary>
    /// Command IDs must match the ones declared for the same command set in the package's command
    /// table; changing a value here alone leaves its menu item without a handler.
    /// </summary>
    internal class Constants
    {
        /// <summary>
        /// Command ID for the menu "Evaluation Page".
        /// </summary>
        public const int EvaluationHomePageMenuCommandId = 256;

        /// <summary>
        /// Command ID for the menu "Beta Home Page".
        /// </summary>
        public const int BetaHomePageMenuCommandId = 512;

        /// <summary>
        /// Command ID for the menu "MAX".
        /// </summary>
        public const int MAXMenuCommandId = 768;

        /// <summary>
        /// Command ID for the menu "NI IO Trace".
        /// </summary>
        public const int IOTraceMenuCommandId = 769;

        /// <summary>
        /// Command ID for the "Driver Simulator".
        /// </summary>
        public const int DSMMenuCommandId = 770;

        /// <summary>
        /// Command ID for the menu item "NI MIB Browser".
        /// </summary>
        public const int MIBMenuCommandId = 771;

        /// <summary>
        /// Command ID for the menu "Examples".
        /// </summary>
        public const int ExamplesMenuCommandId = 784;

        /// <summary>
        /// Command ID for the menu "Measurement Studio Help".
        /// </summary>
        public const int MStudioHelpMenuCommandId = 1024;

        /// <summary>
        /// Command ID for the menu "Getting Started".
        /// </summary>
        public const int GettingStartedGuideMenuCommandId = 1025;

        /// <summary>
        /// Command ID for the menu "Measurement Studio Home Page".
        /// </summary>
        public const int MStudioHomePageMenuCommandId = 1040;

        /// <summary>
        /// Command ID for the menu "NI Instrument Driver Network".
        /// </summary>
        public const int IDNMenuCommandId = 1041;

        /// <summary>
        /// Command ID for the menu "NI Discussion Forums".
        /// </summary>
        public const int DiscussionForumsMenuCommandId = 1042;

        /// <summary>
        /// Command ID for the menu "NI Technical Support".
        /// </summary>
        public const int TechSupportMenuCommandId = 1043;

        /// <summary>
        /// Command ID for the menu "Check In Licenses".
        /// </summary>
        public const int CheckInLicensesMenuCommandId = 1280;

        /// <summary>
        /// Command ID for the menu "Patents".
        /// </summary>
        public const int PatentsMenuCommandId = 1281;

        /// <summary>
        /// Command ID for the menu "About Measurement Studio".
        /// </summary>
        public const int AboutMenuCommandId = 1282;

        /// <summary>
        /// Command ID for the menu "License Measurement Studio".
        /// </summary>
        public const int LicenseMStudioMenuCommandId = 1283;

        /// <summary>
        /// Command ID for the menu "Check for Updates".
        /// </summary>
        public const int CheckForUpdatesMenuCommandId = 1284;

        /// <summary>
        /// Command ID for the menu "Activate Measurement Studio Product".
        /// </summary>
        public const int ActivateMenuCommandId = 1537;

        /// <summary>
        /// Command ID for the menu "Purchase Measurement Studio".
        /// </summary>
        public const int PurchaseMenuCommandId = 1538;

        /// <summary>
        /// Measurement Studio command set.
        /// </summary>
        public static readonly Guid MStudioMainMenuCommandSetGuid = new Guid("ce893308-02ac-4ace-882d-22295cccd517");
    }
}
