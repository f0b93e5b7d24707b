namespace NationalInstruments.InstallerBuilder
{
	/// <summary> The InstallerBuilder control supports various modes of building that basically
	/// amount to which build system is going to be used to build the resulting media.
	/// They are described with the various values of this enum.
	/// </summary>
	public enum BuildMode
	{
		/// <summary>Outputs an EXE.</summary>
		MetaInstaller = 1,

		/// <summary>Outputs an EXE that can accept patch EXE's.</summary>
		MetaInstallerWithPatchSupport = 17,

		/// <summary>Outputs just a patch EXE.</summary>
		CompositePatch = 273,

		/// <summary> Default value - Outputs an EXE that can accept patch EXE's.</summary>
		Default = MetaInstallerWithPatchSupport,
	}
}
