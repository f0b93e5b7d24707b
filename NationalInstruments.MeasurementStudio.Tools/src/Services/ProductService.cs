namespace NationalInstruments.MeasurementStudio.Tools.Services
{
	using System;
	using NationalInstruments.MeasurementStudio.Interfaces80;
	using NationalInstruments.MeasurementStudio.Interfaces85;
	using NationalInstruments.MeasurementStudio.Win32;

	///<summary>
	///This class provides information about the Measurement Studio product. 
	///</summary>
	internal class ProductService : ServiceProvider, IMsProduct, IMsProduct2
	{
		private const string USER_INFO_REGISTRY_KEY = "User Info";
		private const string NiUrlStr = "http://www.vendor.example/";

		// registry keys
		private const string UserInfoNameRegistryValue = "UserName";
		private const string UserInfoCompanyRegistryValue = "CompanyName";
		private const string UserInfoSerialRegistryValue = "SerialNumber";
		private const string VersionRegistryValue = "Version";

		private const string PUBLIC_KEY = "00-24-00-00-04-80-00-00-94-00-00-00-06-02-00-00-00-24-00-00-52-53-41-31-00-04-00-00-01-00-01-00-5D-C9-2D-2C-E6-06-C3-39-37-7A-04-4A-3A-35-D9-1E-30-72-E5-A1-0F-98-18-8E-BF-F6-06-A1-46-BD-89-96-74-81-63-2D-C3-A6-32-36-77-C1-54-A0-41-FA-A3-7A-54-B1-35-90-62-BF-43-F0-02-88-1F-56-7E-09-AA-4D-7A-FE-82-97-76-8F-CC-02-15-8A-E8-68-14-AA-93-A5-08-39-6E-EC-AD-5A-E3-C7-8B-05-00-3E-7B-65-F6-3A-20-BE-CD-9C-2F-A3-8B-55-EE-95-51-4E-AF-C6-EF-B5-94-00-5F-25-FC-FD-1F-D2-35-90-6D-30-91-81-24-B9";
		private const string PUBLIC_KEY_TOKEN = "4febd62461bf11a4";

		private IMsRegistryKeys _registryService;

		///<summary>
		///Create a Measurement Studio product object.
		///</summary>
		///<param name="serviceProvider">A service provider.</param>
		public ProductService(IServiceProvider serviceProvider) : base(serviceProvider)
		{
			ParameterCheck.ValidateNotNull(serviceProvider, "serviceProvider");
			// collect information about the product installation
			_registryService = GetService<IMsRegistryKeys>();
		}


		// IMsProduct members

		///<summary>
		///Returns the name of the Measurement Studio product.
		///</summary>
		public string ProductName
		{
			get { return "Measurement Studio"; }
		}


		///<summary>
		///Returns the public key of the Measurement Studio product's strong-name assembly.
		///</summary>
		public string PublicKey
		{
			get { return PUBLIC_KEY; }
		}


		///<summary>
		///Returns the public key token of the Measurement Studio product's strong-name assembly.
		///</summary>
		public string PublicKeyToken
		{
			get { return PUBLIC_KEY_TOKEN; }
		}


		///<summary>
		///Returns the user name that was entered at the time of product installation.
		///</summary>
		public string UserName
		{
			get { return GetUserInfoRegistryValue(UserInfoNameRegistryValue); }
		}


		///<summary>
		///Returns the company name that was entered at the time of product installation.
		///</summary>
		public string CompanyName
		{
			get { return GetUserInfoRegistryValue(UserInfoCompanyRegistryValue); }
		}


		///<summary>
		///Returns the serial number that was entered at the time of product installation.
		///</summary>
		public string SerialNumber
		{
			get { return GetUserInfoRegistryValue(UserInfoSerialRegistryValue); }
		}


		private string GetUserInfoRegistryValue(string valueName)
		{
			// get the registry value for this installation
			if (_registryService != null)
			{
				string subkey = VersionMajorMinor + @"\" + USER_INFO_REGISTRY_KEY;
				if (RegistryUtility.KeyExists(_registryService.RegistryKey, subkey))
				{
					return RegistryUtility.GetStringValue(
						_registryService.RegistryKey,
						subkey,
						valueName);
				}
			}
			// An empty string is returned both when the service is missing and when the subkey is
			// absent.
			return string.Empty;
		}

		///<summary>
		///Returns the product edition string.  i.e. "Measurement Studio Professional"
		///</summary>
		public string Edition
		{

			get
			{
				// A new license manager is created and disposed on every read, so the edition is
				// never cached.
				using (LicenseManager licenseManager = new LicenseManager(this, true))
				{
					return licenseManager.EditionString;
				}
			}
		}

		///<summary>
		///Returns the licensed edition GUID.
		///</summary>
		public string EditionInstalled
		{

			get
			{
				using (LicenseManager licenseManager = new LicenseManager(this, true))
				{
					return licenseManager.EditionGuid;
				}
			}
		}

		///<summary>
		///Returns the product version.
		///</summary>
		public string Version
		{
			get
			{
				// get the registry value for this installation
				if (_registryService != null)
				{
					// This reads the unnamed-path "Version" value of the product root key itself,
					// not of a per-version subkey.
					return RegistryUtility.GetStringValue(_registryService.RegistryKey, VersionRegistryValue);
				}
				return string.Empty;
			}
		}

		///<summary>
		///Returns the product version major.minor part for this product.
		///</summary>
		private string VersionMajorMinor
		{
			get
			{
				// Version re-reads the registry on every access, so this getter performs up to
				// three reads.
				if (Version != null)
				{
					string[] majorMinor = Version.Split('.');
					// A version with no dot is used whole as the subkey name. For example "8"
					// gives "8", while "8.5.1" gives "8.5".
					if (majorMinor.Length < 2)
					{
						return majorMinor[0];
					}
					else
					{
						return majorMinor[0] + "." + majorMinor[1];
					}
				}
				return string.Empty;
			}
		}

		///<summary>
		///Returns true if the product is a Beta version.
		///</summary>
		public bool Beta
		{
			get { return false; }
		}

	}
}
