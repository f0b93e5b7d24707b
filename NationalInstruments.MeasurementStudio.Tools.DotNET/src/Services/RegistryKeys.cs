using System;
using Microsoft.Win32;
using NationalInstruments.MeasurementStudio.Interfaces80;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET.Services
{
    /// <summary>
    /// Represents the registry keys for this extension.
    /// </summary>
    internal class RegistryKeys : ServiceProvider, IMsDotNETRegistryKeys
    {
        #region Private Constants
        /// <summary>
        /// Relative to HKEY_LOCAL_MACHINE; the trailing backslash is part of the path that is
        /// opened and also appears in the error message.
        /// </summary>
        private const string DOTNET_FRAMEWORK_ASSEMBLY_FOLDERS_KEY = @"SOFTWARE\Microsoft\.NETFramework\";
        private const string LICENSES = "Licenses";
        /// <summary>
        /// Opened beneath the key that the IMsRegistryKeys service returns, not beneath
        /// HKEY_LOCAL_MACHINE.
        /// </summary>
        private const string CLASS_LIBRARIES = @"Components\ClassLibraries";
        #endregion

        #region Private Members
        private readonly IMsRegistryKeys _registryKeys;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="RegistryKeys" /> class
        /// for the specified <see cref="IServiceProvider"/>.
        /// </summary>
        /// <param name="serviceProvider">The Visual Studio service provider.</param>
        ///<exception cref="ArgumentNullException"><paramref name="serviceProvider"/> is a null.</exception>
        public RegistryKeys(IServiceProvider serviceProvider)
            : base(serviceProvider)
        {
            // Validate before the first service lookup so a null provider throws
            // ArgumentNullException rather than NullReferenceException.
            ParameterCheck.ValidateNotNull(serviceProvider, "serviceProvider");

            // ClassLibraries depends on this service, so its absence is treated as an
            // unrecoverable install problem at construction rather than on first use.
            _registryKeys = serviceProvider.GetService(typeof(IMsRegistryKeys)) as IMsRegistryKeys;
            if (_registryKeys == null)
            {
                throw new ServiceException(typeof(IMsRegistryKeys), PublicResources.RepairOrReinstallMeasurementStudio, ErrorType.CannotRecover);
            }
        }
        #endregion

        #region IMsRegistryKeys Members
        /// <summary>
        /// Gets the .NET Microsoft Windows registry key. Not supported by this implementation.
        /// </summary>
        /// <exception cref="InvalidOperationException">Always thrown.</exception>
        public RegistryKey DotNETKey
        {
            get { throw new InvalidOperationException(); }
        }

        /// <summary>
        /// Gets the .NET framework assembly folders Microsoft Windows registry key.
        /// </summary>
        /// <exception cref="MStudioException">The parent path is invalid.-or-Measurement Studio is not installed for 
        /// this .NET target framework version or the registry value could not be found. Reinstall Measurement Studio.</exception>
        public RegistryKey DotNETFrameworkAssemblyFoldersRegistryKey
        {
            get
            {
                // Opened read-only. The caller owns the returned key and should dispose it.
                RegistryKey key = Registry.LocalMachine.OpenSubKey(DOTNET_FRAMEWORK_ASSEMBLY_FOLDERS_KEY);
                // A missing key means the framework registration is absent, so it is reported as
                // an unrecoverable error that asks for a reinstall instead of returning null.
                if (key == null)
                {
                    throw new MStudioException(
                        String.Format(Resources.RegistryKeyNotFoundFormat, DOTNET_FRAMEWORK_ASSEMBLY_FOLDERS_KEY),
                        PublicResources.RepairOrReinstallMeasurementStudio,
                        ErrorType.CannotRecover);
                }
                return key;
            }
        }


        /// <summary>
        /// Gets the licenses Microsoft Windows registry key.
        /// </summary>
        /// <exception cref="MStudioException">The parent path is invalid.-or-Measurement Studio is not installed for 
        /// this .NET target framework version or the registry value could not be found. Reinstall Measurement Studio.</exception>
        public RegistryKey Licenses
        {
            get
            {
                // The returned key is owned by the caller. A missing subkey throws rather than
                // returning null.
                RegistryKey key = _registryKeys.RegistryKey.OpenSubKey(LICENSES);
                if (key == null)
                {
                    throw new MStudioException(
                        String.Format(Resources.RegistryKeyNotFoundFormat, LICENSES),
                        PublicResources.RepairOrReinstallMeasurementStudio,
                        ErrorType.CannotRecover);
                }
                return key;
            }
        }

        /// <summary>
        /// Gets the class libraries Microsoft Windows registry key.
        /// </summary>
        /// <exception cref="MStudioException">The parent path is invalid.-or-Measurement Studio is not installed for 
        /// this .NET target framework version or the registry value could not be found. Reinstall Measurement Studio.</exception>
        public RegistryKey ClassLibraries
        {
            get
            {
                // The caller owns the returned key. A missing subkey throws, so callers never see
                // null.
                RegistryKey key = _registryKeys.RegistryKey.OpenSubKey(CLASS_LIBRARIES);
                if (key == null)
                {
                    throw new MStudioException(
                        String.Format(Resources.RegistryKeyNotFoundFormat, CLASS_LIBRARIES),
                        PublicResources.RepairOrReinstallMeasurementStudio,
                        ErrorType.CannotRecover);
                }
                return key;
            }
        }
        #endregion
    }
}
