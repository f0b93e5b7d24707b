namespace NationalInstruments.InstallerBuilder
{
	/// <summary> Controls how applications are launched during install processing. Only applicable with ExecutionMode == ExecutionMode.Silent </summary>
	public enum ApplicationLaunchStyle
	{
		/// <summary>Launches a standard window</summary>
		Normal = 1,

		/// <summary>Launches a maximized window</summary>
		Maximized = 3,

		/// <summary>Launches a minimized window</summary>
		Minimized = 7,

		/// <summary>Default value = Launches a standard window</summary>
		Default = Normal
	}
}
