namespace NationalInstruments.InstallerBuilder
{
	/// <summary>Describes which stage of the build a progress notification belongs to.</summary>
	public enum BuildProgressStatusType
	{
		/// <summary>Initialization stage</summary>
		Initialization = 0,

		/// <summary>Building the user installer</summary>
		UserInstaller = 1,

		/// <summary>Any other stage</summary>
		Other = 2
	}
}
