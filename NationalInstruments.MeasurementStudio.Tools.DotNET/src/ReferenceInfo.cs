using NationalInstruments.MeasurementStudio.Text;

using VSLangProj;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET
{
	/// <summary>
	/// Provides information about an assembly.
	/// </summary>
	internal class ReferenceInfo
	{
		/// <summary>
		/// Holds the file path for the assembly.
		/// </summary>
		private string _path;

		/// <summary>
		/// Holds the VSLangProj reference of the assembly.
		/// </summary>
		private Reference _reference;

		/// <summary>
		/// Holds the version of the assembly.
		/// </summary>
		private string _version;

		/// <summary>
		/// Initializes an instance of the <see cref="ReferenceInfo"/> class.
		/// </summary>
		/// <param name="path">A <see cref="String"/> class representing the file path of the reference.</param>
		/// <param name="reference">A <see cref="Reference"/> object representing a VSLangProj reference.</param>
		/// <param name="version">A <see cref="String"/> class representing the version of the reference.</param>
		public ReferenceInfo(string path, Reference reference, string version)
		{
			ParameterCheck.ValidateNotEmpty(path, "path");
			ParameterCheck.ValidateNotNull(reference, "reference");
			ParameterCheck.ValidateNotEmpty(version, "version");
			
			_path = path;
			_reference = reference;
			_version = version;
		}

		/// <summary>
		/// Gets the file path associated to a class library.
		/// </summary>
		public string Path
		{
			get { return _path; }
		}

		/// <summary>
		/// Gets the VSProj reference associated to a class library.
		/// </summary>
		public Reference Reference
		{
			get { return _reference; }
		}

		/// <summary>
		/// Gets the name associated to the reference.
		/// </summary>
		public string Name
		{
			get { return _reference.Name; }
		}

		/// <summary>
		/// Gets the verison associated to the reference.
		/// </summary>
		public string Version
		{
			get { return _version; }
		}

		/// <summary>
		/// Determines whether the specified object has the same path, ignoring case.
		/// </summary>
		/// <param name="obj">An <see cref="Object"/> object to compare with this instance.</param>
		public override bool Equals(object obj)
		{
			ReferenceInfo referenceInfo = obj as ReferenceInfo;
			// Equality depends only on the path, ignoring case; the reference and version are not
			// compared.
			return referenceInfo != null && StringUtility.CompareNoCase(_path, referenceInfo.Path);
		}

		/// <summary>
		/// Gets a hash code for lookups.
		/// </summary>
		public override int GetHashCode()
		{
			// The hash comes from the path under the invariant ignore-case comparison that Equals uses.
			return System.StringComparer.InvariantCultureIgnoreCase.GetHashCode(_path);
		}
	}
}
