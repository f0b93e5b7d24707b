namespace NationalInstruments.MeasurementStudio.Tools.Services
{
	using System;
	using NationalInstruments.MeasurementStudio.Interfaces80;

	///<summary>
	///Stores information about an installed Measurement Studio component.
	///</summary>
	internal class Component : IMsComponent
	{
		private string _name;
		private Guid _guid;
		private Version _version;
		private string _description;
		private string _installDate;
		private string _path;

		///<summary>
		///Create a Component object for an installed Measurement Studio component.
		///</summary>
		///<param name="name">Name of the installed component</param>
		///<param name="guid">Guid of the installed component</param>
		///<param name="version">Version string of the installed component</param>
		///<param name="description">Description string of the installed component</param>
		///<param name="installDate">Install date string of the installed component</param>
		///<param name="path">Path of the installed component</param>
		public Component(string name, Guid guid, string version, string description, string installDate, string path)
		{
			// A Guid.Empty GUID is rejected just like an empty name or version, while description,
			// date and path may be empty strings but not null.
			ParameterCheck.ValidateNotEmpty(name, "name");
			ParameterCheck.ValidateNotEmpty(guid, "guid");
			ParameterCheck.ValidateNotEmpty(version, "version");
			ParameterCheck.ValidateNotNull(description, "description");
			ParameterCheck.ValidateNotNull(installDate, "installDate");
			ParameterCheck.ValidateNotNull(path, "path");
			_name = name;
			_guid = guid;
			// The version string is parsed here, so a malformed version fails construction rather
			// than a later property access.
			_version = new Version(version);
			_description = description;
			_installDate = installDate;
			_path = path;
		}


		///<summary>
		///Returns the name of the component.
		///</summary>
		public string Name
		{
			get { return _name; }
		}

		///<summary>
		///Returns the guid of the component.
		///</summary>
		public Guid Guid
		{
			get { return _guid; }
		}


		///<summary>
		///Returns the version parsed from the version string.
		///</summary>
		public IMsVersion Version
		{
			get { return _version; }
		}


		///<summary>
		///Returns the description of the component.
		///</summary>
		public string Description
		{
			get { return _description; }
		}


		///<summary>
		///Returns the installation date of the component.
		///</summary>
		public string InstallDate
		{
			get { return _installDate; }
		}

		///<summary>
		///Returns the path of the component.
		///</summary>
		public string Path
		{
			get { return _path; }
		}
	}
}
