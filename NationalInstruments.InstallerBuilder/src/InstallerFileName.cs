using NationalInstruments.InstallerBuilder.Internal;

namespace NationalInstruments.InstallerBuilder
{
    /// <summary>
    /// Class to define the name a user installer .msi and .cab file.
    /// </summary>
    public class InstallerFileName
    {
        /// <summary>
        /// This class is not a SerializableObject, so its setters raise no change notifications.
        /// </summary>
        private const string DefaultMsiFileName = "UserInstaller.msi";
        private const string DefaultCabFileName = "UserInstaller.cab";
        private string _msiFileName = DefaultMsiFileName;
        private string _cabFileName = DefaultCabFileName;

        /// <summary>
        /// Initializes instance of the <see cref="InstallerFileName"/> class.
        /// </summary>
        public InstallerFileName()
        { }

        /// <summary>
        /// Initializes instance of the <see cref="InstallerFileName"/> class.
        /// </summary>
        /// <param name="fileName">The File name without extension used for the msi and cab file of the User installer.</param>
        public InstallerFileName(string fileName)
        {
            Validator.ThrowIfNullArgument(fileName, "fileName");
            Validator.ThrowIfEmptyString(fileName, "fileName");
            // The extensions are appended as given: "Setup" gives "Setup.msi" and "Setup.cab". A
            // name that already ends in ".msi" gains a second extension.
            _msiFileName = fileName + ".msi";
            _cabFileName = fileName + ".cab";
        }

        /// <summary>
        /// Initializes instance of the <see cref="InstallerFileName"/> class.
        /// </summary>
        /// <param name="msiFileName">The msi file name used for generated user installer.</param>
        /// <param name="cabFileName">The Cab file name used for generated user installer.</param>
        public InstallerFileName(string msiFileName, string cabFileName)
        {
            Validator.ThrowIfNullArgument(msiFileName, "msiFileName");
            Validator.ThrowIfEmptyString(msiFileName, "msiFileName");

            Validator.ThrowIfNullArgument(cabFileName, "cabFileName");
            Validator.ThrowIfEmptyString(cabFileName, "cabFileName");
            // Names are stored as given, with no extension check, so the MSI and CAB base names
            // may differ.
            _msiFileName = msiFileName;
            _cabFileName = cabFileName;
        }

        /// <summary>
        /// Gets or sets the msi file name of user installer.
        /// Default value is UserInstaller.msi.
        /// </summary>
        public string UserMsiFileName
        {
            get
            {
                return _msiFileName;
            }
            set
            {
                // Null and empty are rejected, so a name can only be replaced, never cleared.
                Validator.ThrowIfNullArgument(value, "value");
                Validator.ThrowIfEmptyString(value, "value");
                if (_msiFileName != value)
                {
                    _msiFileName = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the cab file name of user installer.
        /// Default value is UserInstaller.cab.
        /// </summary>
        public string UserCabFileName
        {
            get
            {
                return _cabFileName;
            }
            set
            {
                Validator.ThrowIfNullArgument(value, "value");
                Validator.ThrowIfEmptyString(value, "value");
                if (_cabFileName != value)
                {
                    _cabFileName = value;
                }
            }
        }
    }
}
