/*
 * The command set GUID and the two command IDs under which the view menu commands register.
 */
using System;

namespace NationalInstruments.MeasurementStudio.Tools.AssistantEditor.MenuItems
{
    class Constants
    {
        public static readonly Guid ToolsAssistantPackageCommandSet = new Guid("{411EC674-AC9A-4114-ADFE-3FC27562BDB2}");

        public const int ViewAssistantEditorMenuCommandId = 0x3101;
        public const int ViewAssistantCodeMenuCommandId = 0x3102;
    }
}
