/*
 * Command ID constants for viewing the assistant and its code.
 */
namespace NationalInstruments.MeasurementStudio.Tools.AssistantEditor
{
    static class PkgCmdIDList
    {
        public const int cmdidViewAssistant = 0x0001;
        public const int cmdidViewAssistantCode = 0x0002;
    };
}
