using System.Collections.ObjectModel;

namespace NationalInstruments.InstallerBuilder
{
	/// <summary>
	/// Manages results from the installer build.
	/// </summary>
	public interface IBuildOutput
	{
		/// <summary>
		/// Read-only list of merge module entries that the build reported as bad.
		/// </summary>
		ReadOnlyCollection<string> BadMergeModules { get; }

		/// <summary>A list of all volume information.  This includes any volumes that were added because they were referenced by a product that was added to the build.</summary>
		ReadOnlyCollection<IVolumeInformation> Volumes { get; }

		/// <summary> A list of all merge modules that had resource files that needed to be processed into them.</summary>
		ReadOnlyCollection<MergeModuleLoadInfo> ProcessedMergeModules { get; }

		/// <summary> Provides the build's destination directory</summary>
		string BuildDirectory { get; }

		/// <summary> Provides the build's status </summary>
		BuildStatus BuildStatus { get; }

    }
}
