namespace NationalInstruments.InstallerBuilder
{
	/// <summary>Represents on which platform a component or feature will be installed.</summary>
	public enum BitnessMode
	{
		/// <summary>Can be installed on X86 platforms (includes X86-normal and X64-WOW).</summary>
		X86 = 0,

		/// <summary>Can be installed on X64 platforms.</summary>
		X64 = 1,

		/// <summary>Can be installed on both platforms.</summary>
		Mixed = 2,

		/// <summary>Default value - Can be installed on both platforms.</summary>
		Default = Mixed
	}
}
