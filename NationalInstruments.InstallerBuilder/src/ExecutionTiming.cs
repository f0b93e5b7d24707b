namespace NationalInstruments.InstallerBuilder
{
	/// <summary>
	/// Normally the order in which features are installed is precisely determined by the framework and 
	/// it is un-reorder-able although precisely described -- however; custom actions and mergemodules don't participante in this ordering (by default)
	/// but have to explicity be included in the recipe. Thus this allows manually sorting these sub objects onto more fine grained portions of this ordered list.
	/// NOTE: This is useful (and only makes sense) for custom actions and merge module support files.
	/// All other major object types are entagled in their own ordering and cannot be sorted manually in this manner.
	/// </summary>
	public enum ExecutionTiming
	{
		/// <summary> Executes the Custom Action after the feature files are installed but before the device drivers are installed.</summary>
		LateDuringInstall = 2,

		/// <summary> Executes the Custom Action during the uninstall process before the features are uninstalled.</summary>
		EarlyDuringUninstall = 3,

		/// <summary> Default value - Executes the Custom Action after the feature files are installed but before the device drivers are installed.</summary>
		Default = LateDuringInstall
	}
}
