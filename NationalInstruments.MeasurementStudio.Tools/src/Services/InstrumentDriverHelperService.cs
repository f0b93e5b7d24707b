namespace NationalInstruments.MeasurementStudio.Tools.Services
{
	using System;
	using System.Globalization;
	using System.IO;
	using Microsoft.Win32;
	using NationalInstruments.MeasurementStudio.Interfaces80;
	using NationalInstruments.MeasurementStudio.Text;
	using NationalInstruments.MeasurementStudio.Win32;

	///<summary>
	///This class is used to retrieve IVI installation information from the registry.
	///</summary>
	internal class InstrumentDriverHelperService : ServiceProvider, IMsInstrumentDriverHelper
	{
		/// <summary>
		/// This path and the others below are read under HKEY_LOCAL_MACHINE only.
		/// </summary>
		private const string RootRegistryPath = @"SOFTWARE\IVI";

		// These IVI registry keys contain compliance version info (2.2 or higher only)
		private const string NiComplianceVersionRegistryPath = @"SOFTWARE\National Instruments\IVI\CompliancePackage\CurrentVersion\";

		// These IVI registry keys contain the current IVI version (2.3 or higher only)
		private const string NiCurrentVersionRegistryPath = @"SOFTWARE\National Instruments\IVI\CurrentVersion\";
		private const string DirectoryRegistryValue = "IviStandardRootDir";
		private const string VersionRegistryValue = "Version";
		private const string IncludePathStr = @"Include\";
		private const string DriversPathStr = @"Drivers\";
		private const string MscLibPathStr = @"Lib\Msc\";

		// Paths to VXIplug&play 3.5.3.0 and higher
		private const string CurrentVersionRegistryPath = @"SOFTWARE\VXIPNP_Alliance\VXIPNP\CurrentVersion\";
		private const string FrameworkRegistryValue = "FRAMEWORK_PATH";
		private const string VXIPNPPATH_ENVIROMENT_VARIABLE = "VXIPNPPATH";

		//  VP directory paths
		private const string KBasePath = "\\kbase";
		private const string MscLibPath = @"Lib\Msc\";
		private const string IncludePath = @"Include\";

		private const string WinNTPath = "WinNT";

		public InstrumentDriverHelperService(IServiceProvider serviceProvider) : base(serviceProvider)
		{
			ParameterCheck.ValidateNotNull(serviceProvider, "serviceProvider");
		}

		#region IVI


		///<summary>
		///Check to see if IVI is installed on this machine.
		///</summary>
		public bool IviIsInstalled
		{
			get
			{
				try
				{
					// Check the Default Install directory
					if(!RegistryUtility.KeyExists(Registry.LocalMachine,RootRegistryPath))
						return false;

					if(!RegistryUtility.ValueExists(Registry.LocalMachine, RootRegistryPath, DirectoryRegistryValue))
						return false;

					// The directory getters throw rather than return null when a folder is
					// missing, so the catch below is what actually yields false.
					if (IviDirectory == null)
						return false;

					if (IviDriverDirectory == null)
						return false;

					if (IviIncludeDirectory == null)
						return false;

					if (IviLibDirectory == null)
						return false;
				}
				catch
				{
					return false;
				}
				return true;
			}
		}

		///<summary>
		///Returns the known IVI directory path on this machine.
		///</summary>
		public string IviDirectory
		{
			get
			{
				if(!RegistryUtility.KeyExists(Registry.LocalMachine,RootRegistryPath))
					throw new MStudioException(string.Format(Resources.IviRegistryKeyNotFoundFormat, RootRegistryPath, CultureInfo.InvariantCulture), PublicResources.ContactNationalInstruments, ErrorType.Error);

				// Get the installation directory from the registry
				if(!RegistryUtility.ValueExists(Registry.LocalMachine, RootRegistryPath, DirectoryRegistryValue))
					throw new MStudioException(string.Format(Resources.IviRegistryValueNotFoundFormat, DirectoryRegistryValue, CultureInfo.InvariantCulture), PublicResources.ContactNationalInstruments, ErrorType.Error);

				string directory = RegistryUtility.GetStringValue(Registry.LocalMachine, RootRegistryPath, DirectoryRegistryValue);
				// The trailing backslash is required because the subfolder names are appended by
				// plain concatenation.
				directory = StringUtility.EnsureTrailingBackslash(directory);

				if (!Directory.Exists(directory))
				{
					throw new DirectoryNotFoundException(directory);
				}

				return directory;
			}
		}

		///<summary>
		///Returns the known IVI include directory path.
		///</summary>
		public string IviIncludeDirectory
		{
			get
			{
				// Every call re-reads the registry and rechecks the root directory through
				// IviDirectory.
				string iviIncludeDir = IviDirectory + IncludePathStr;
				if (!Directory.Exists(iviIncludeDir))
				{
					throw new DirectoryNotFoundException(iviIncludeDir);
				}
				return iviIncludeDir;
			}
		}

		///<summary>
		///Returns the known IVI library directory path.
		///</summary>
		public string IviLibDirectory
		{
			get
			{
				string iviLibDir = IviDirectory + MscLibPathStr;
				if (!Directory.Exists(iviLibDir))
				{
					throw new DirectoryNotFoundException(iviLibDir);
				}
				return iviLibDir;
			}
		}

		///<summary>
		///Returns the known IVI driver directory path.
		///</summary>
		public string IviDriverDirectory
		{
			get
			{
				string iviDriversDir = IviDirectory + DriversPathStr;
				if (!Directory.Exists(iviDriversDir))
				{
					throw new DirectoryNotFoundException(iviDriversDir);
				}
				return iviDriversDir;
			}
		}

		///<summary>
		///Returns the IVI Compliance Package version on this machine. If
		///this returns an empty string the IVI Compliance Package is not installed on this machine.
		///</summary>
		public string NIIviCompliancePackageVersion
		{
			get
			{
				// An empty string signals that the package is absent, never null, so callers can
				// test with string.IsNullOrEmpty.
				if (!RegistryUtility.ValueExists(Registry.LocalMachine, NiComplianceVersionRegistryPath, VersionRegistryValue))
				{
					return string.Empty;
				}
				return RegistryUtility.GetStringValue(Registry.LocalMachine, NiComplianceVersionRegistryPath, VersionRegistryValue);
			}
		}

		///<summary>
		///Returns the version of IVI on this machine. If
		///this returns an empty string IVI is not installed on this machine.
		///</summary>
		public string NIIviVersion
		{
			get
			{
				if (!RegistryUtility.ValueExists(Registry.LocalMachine, NiCurrentVersionRegistryPath, VersionRegistryValue))
				{
					return string.Empty;
				}
				return RegistryUtility.GetStringValue(Registry.LocalMachine, NiCurrentVersionRegistryPath, VersionRegistryValue);
			}
		}

		#endregion

		#region VISA and VXIplug&play ( 3.5.3.0 )
		///<summary>
		///Check to see if VISA and VXIplug&amp;play is installed on this machine.
		///</summary>
		public bool VxiPnpIsInstalled
		{
			get
			{
				try
				{
					// Check the Default Install directory
					if(!RegistryUtility.KeyExists(Registry.LocalMachine,CurrentVersionRegistryPath))
						return false;

					if(!RegistryUtility.ValueExists(Registry.LocalMachine, CurrentVersionRegistryPath, FrameworkRegistryValue))
						return false;

					// As with IVI, a missing folder throws and is turned into false by the catch.
					// The KBase folder is not part of this check.
					if (VxiPnpDirectory == null)
						return false;

					if (VxiPnpIncludeDirectory == null)
						return false;

					if (VxiPnpLibDirectory == null)
						return false;
				}
				catch
				{
					return false;
				}
				return true;
			}
		}

		///<summary>
		///Returns the known VXIplug&amp;Play directory path on this machine.
		///</summary>
		public string VxiPnpDirectory
		{
			get
			{
				if(!RegistryUtility.KeyExists(Registry.LocalMachine,CurrentVersionRegistryPath))
					throw new MStudioException(string.Format(Resources.VxiPnpRegistryKeyNotFoundFormat, CurrentVersionRegistryPath, CultureInfo.InvariantCulture), PublicResources.ContactNationalInstruments, ErrorType.Error);

				// Get the installation directory from the registry
				if(!RegistryUtility.ValueExists(Registry.LocalMachine, CurrentVersionRegistryPath, FrameworkRegistryValue))
					throw new MStudioException(string.Format(Resources.VxiPnpRegistryValueNotFoundFormat, FrameworkRegistryValue, CultureInfo.InvariantCulture), PublicResources.ContactNationalInstruments, ErrorType.Error);

				string directory = RegistryUtility.GetStringValue(Registry.LocalMachine, CurrentVersionRegistryPath, FrameworkRegistryValue);
				directory = StringUtility.EnsureTrailingBackslash(directory);

				if (!Directory.Exists(directory))
				{
					throw new DirectoryNotFoundException(directory);
				}

				return directory;
			}
		}

		///<summary>
		///Returns the known VXIplug&amp;Play KBase directory path.
		///</summary>
		public string VxiPnpKBaseDirectory
		{
			get
			{
				// KBasePath starts with a backslash while VxiPnpDirectory already ends with one,
				// so the result contains a double backslash, for example "C:\VXIPNP\\kbase".
				string kbaseDir = VxiPnpDirectory + KBasePath;
				if (!Directory.Exists(kbaseDir))
				{
					throw new DirectoryNotFoundException(kbaseDir);
				}

				return kbaseDir;
			}
		}

		///<summary>
		///Returns the known VXIplug&amp;Play library directory path.
		///</summary>
		public string VxiPnpLibDirectory
		{
			get
			{
				// These VXIplug&play paths reuse the IVI subfolder names; MscLibPath and
				// IncludePath are not referenced here.
				string vxipnpLibDir = VxiPnpDirectory + MscLibPathStr;
				if (!Directory.Exists(vxipnpLibDir))
				{
					throw new DirectoryNotFoundException(vxipnpLibDir);
				}
				return vxipnpLibDir;
			}
		}

		///<summary>
		///Returns the known VXIplug&amp;Play include directory path.
		///</summary>
		public string VxiPnpIncludeDirectory
		{
			get
			{
				string vxipnpIncludeDir = VxiPnpDirectory + IncludePathStr;
				if (!Directory.Exists(vxipnpIncludeDir))
				{
					throw new DirectoryNotFoundException(vxipnpIncludeDir);
				}
				return vxipnpIncludeDir;
			}
		}

		///<summary>
		///Returns the known VXIplug&amp;Play environment variable name.
		///</summary>
		public string VxiPnpPathEnvironmentVariable
		{
			// Only the variable name is returned; its value is never read here.
			get { return VXIPNPPATH_ENVIROMENT_VARIABLE;}
		}

		#endregion
	}
}
