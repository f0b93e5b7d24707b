namespace NationalInstruments.MeasurementStudio.Tools.Services
{
	using System;
	using System.Globalization;


	///<summary>
	///This class is used for parsing a version string into its components.
	///</summary>
	internal class Version : NationalInstruments.MeasurementStudio.Interfaces80.IMsVersion
	{
		private const int VersionLength = 4;
		private const string DefaultVersionValue = "0";

		private string[] _version;
		private string _phaseString;
		private string _versionStr;
		private string _shortVersionStr;
		private string _versionRegistrySubKey;
		private string _stringFileInfoVersion;
		private string _dottedQuartetVersionString;

		///<summary>
		///Create a version object for a version string.
		///</summary>
		///<param name="versionStr">Version string</param>
		public Version(string versionStr)
		{
			ParameterCheck.ValidateNotEmpty(versionStr, "versionStr");
			// Parts are kept as strings and never parsed as numbers, so a part like "1a" or an
			// empty part between two dots passes through unchanged.
			string[] tempVersion = versionStr.Split('.');

			// Always exactly four slots, so the property getters below can index 0 to 3 without a
			// bounds check.
			_version = new string[VersionLength];

			// Copy version string parts into our local version string
			// save any that are unspecified as DefaultVersionValue
			for (int i = 0; i < VersionLength; i++)
			{
				// Extra parts beyond four are dropped; missing ones become "0". For example "8.5"
				// gives 8, 5, 0, 0, and "1.2.3.4.5" gives 1, 2, 3, 4.
				if (tempVersion.Length > i)
				{
					_version[i] = tempVersion[i];
				}
				else
				{
					_version[i] = DefaultVersionValue;
				}
			}

			// Nothing in this class ever sets the phase, so PhaseString is always empty.
			_phaseString = String.Empty;

			// Invariant culture keeps the derived strings the same on every machine locale, since
			// they are used as registry key names and resource values.
			CultureInfo invariantCulture = CultureInfo.InvariantCulture;
			_versionStr = String.Format(invariantCulture, "{0}.{1}.{2}  ({3})", _version[0], _version[1], _version[2], _version[3]);
			_shortVersionStr = String.Format(invariantCulture, "{0}.{1}.{2}", _version[0], _version[1], _version[2]);
			// Major.minor only, such as "8.5", which matches the per-version registry subkey
			// naming.
			_versionRegistrySubKey = String.Format(invariantCulture, "{0}.{1}", _version[0], _version[1]);
			_stringFileInfoVersion = String.Format(invariantCulture, "{0},{1},{2},{3}\\0", _version[0], _version[1], _version[2], _version[3]);
			_dottedQuartetVersionString = String.Format(invariantCulture, "{0}.{1}.{2}.{3}", _version[0], _version[1], _version[2], _version[3]);

		}

		///<summary>
		///Returns the major part of version string.
		///</summary>
		public string MajorVersion
		{
			get { return _version[0]; }
		}


		///<summary>
		///Returns the minor part of version string.
		///</summary>
		public string MinorVersion
		{
			get { return _version[1]; }
		}


		///<summary>
		///Returns the maintenance part of version string.
		///</summary>
		public string MaintenanceVersion
		{
			get { return _version[2]; }
		}


		///<summary>
		///Returns the build part of version string.
		///</summary>
		public string BuildNumber
		{
			get { return _version[3]; }
		}


		///<summary>
		///Returns the phase string of version string.
		///</summary>
		public string PhaseString
		{
			get { return _phaseString; }
		}

		///<summary>
		///Returns the full version string.
		///</summary>
		public string VersionString
		{
			get { return _versionStr; }
		}


		///<summary>
		///Returns the version string in major.minor.maintenance format.
		///</summary>
		public string ShortVersionString
		{
			get { return _shortVersionStr; }
		}


		///<summary>
		///Returns the version string in major.minor format.
		///</summary>
		public string VersionRegistrySubKey
		{
			get { return _versionRegistrySubKey; }
		}


		///<summary>
		///Returns the version string in major.minor.maintenance.build format
		///separated by commas and appended with a null character.
		///When used as a parameter to VERSIONINFO, it will format the
		///StringFileInfo section for a resource file.
		///</summary>
		public string StringFileInfoVersion
		{
			get { return _stringFileInfoVersion; }
		}

		///<summary>
		///Returns the version string in major.minor.maintenance.build format.
		///When used as a parameter to VERSIONINFO, it will format the
		///FixedFileInfo section for a resource file.
		///</summary>
		public string DottedQuartetVersionString
		{
			get { return _dottedQuartetVersionString; }
		}
	}
}
