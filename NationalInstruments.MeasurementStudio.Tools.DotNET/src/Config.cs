/*
 * Holds shared constants: the class library config and DLL file extensions, each with its leading
 * dot, and a help keyword.
 */
namespace NationalInstruments.MeasurementStudio.Tools.DotNET
{
    static internal class Config
    {
        public const string DottedClassLibraryConfigFileExtension = ".msl";
        public const string DottedDllFileExtension = ".dll";
        public const string ClassLibraryWizardHelpKeyword = "FAddRemoveComponentsNET";
    }
}
