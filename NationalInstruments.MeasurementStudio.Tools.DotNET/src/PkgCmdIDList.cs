/*
 * Holds integer command identifiers for the package's commands; the values step by 0x100, so each
 * one is distinct.
 */
namespace NationalInstruments.MeasurementStudio.Tools.DotNET
{
	static internal class PkgCmdIDList
	{
		public const int cmdidDotNETClassLibraryWizard		= 0x100;
        public const int cmdidRefreshProjectLicenseFileCommand = 0x200;
        public const int cmdidRefreshWebConfigFileCommand = 0x300;
        public const int cmdidUpdateProjectReferences = 0x400;
	};
}
