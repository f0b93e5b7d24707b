/*
 * Holds the menu command IDs and the command set GUID they share; each menu command pairs its ID
 * with the GUID to build the CommandID it registers.
 */
using System;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET.MenuItems
{
    /// <summary>
    /// Constants used in this 'NationalInstruments.MeasurementStudio.Tools.DotNET' menu package.
    /// </summary>
    class Constants
    {
        #region Internal Fields
        // Integers.
        public const int RefreshProjectLicenseFileMenuCommandId = 0x2101;
        public const int AddRemoveClassLibraryMenuCommandId = 0x2102;
        /// <summary>
        /// Registered by RefreshWebConfigFileMenuCommand under the same command set GUID.
        /// </summary>
        public const int RefreshWebConfigFileMenuCommandId = 0x2103;
        public const int UpdateProjectReferencesMenuCommandId = 0x2104;

        // GUIDs.
        public static readonly Guid MStudioMainMenuCommandSetGuid = new Guid("ce893308-02ac-4ace-882d-22295cccd517");
        #endregion
    }
}
