namespace NationalInstruments.InstallerBuilder
{
	/// <summary>Contains information about the installer's storage region (where to find the installer).</summary>
	public interface ILocation
	{
		/// <summary>
		/// Installer path, as reported by the engine.
		/// </summary>
		string Path { get; }

		/// <summary>
		/// Distribution title, as reported by the engine.
		/// </summary>
		string Title { get; }

		/// <summary>Location type (Distribution, CD-ROM, Web)</summary>
		InstallerLocationType Type { get; }
	}
}
