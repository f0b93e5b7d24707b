namespace NationalInstruments.MeasurementStudio.Tools.Services
{
	using System;
	using Microsoft.Win32;
	using NationalInstruments.MeasurementStudio.Interfaces80;

	///<summary>
	///Gives the product's registry key, under which the other services read the installation.
	///</summary>
	internal class RegistryKeys : ServiceProvider, IMsRegistryKeys
	{
		/// <summary>
		/// Relative to HKEY_LOCAL_MACHINE.
		/// </summary>
		internal const string ProductRegistryPath = @"SOFTWARE\National Instruments\Measurement Studio";
		private const string ClassLibrariesPath = @"Components\ClassLibraries";

		public RegistryKeys(IServiceProvider serviceProvider) : base(serviceProvider)
		{
			ParameterCheck.ValidateNotNull(serviceProvider, "serviceProvider");
		}

		///<summary>
		///Opens the product's key read-only on every read; null when the product is not installed.
		///</summary>
		public RegistryKey RegistryKey
		{
			get { return Registry.LocalMachine.OpenSubKey(ProductRegistryPath); }
		}

		///<summary>
		///Opens the key of the installed class libraries, one subkey "name version" each; null when
		///there is none.
		///</summary>
		public RegistryKey ClassLibraries
		{
			get
			{
				RegistryKey key = RegistryKey;
				return key == null ? null : key.OpenSubKey(ClassLibrariesPath);
			}
		}
	}
}
