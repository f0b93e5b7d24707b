using NationalInstruments.InstallerBuilder.Internal;

namespace NationalInstruments.InstallerBuilder
{
    /// <summary>
    /// Settings for showing this directory dialog.
    /// </summary>
    internal class DirectoryDialogSettings
    {
        /// <summary>
        /// The parameterless constructor keeps this default and leaves the index at 0, so such a
        /// dialog belongs to the first product until Index is set.
        /// </summary>
        private const string DefaultDirectoryPropertyValue = "DevPartInstallDir";

        private int _index;
        private string _directory = DefaultDirectoryPropertyValue;

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the DirectoryDialogSettings class. 
        /// </summary>
        internal DirectoryDialogSettings()
        {
        }

        /// <summary>
        /// Initializes a new instance of the DirectoryDialogSettings class. 
        /// </summary>
        /// <param name="index">Zero-based index of the product to which this directory dialog belongs.</param> 
        /// <param name="directory">Property value of the directory.</param> 
        public DirectoryDialogSettings(int index, string directory)
        {
            Validator.ThrowIfNullArgument(directory, "directory");
            Validator.ThrowIfEmptyString(directory, "directory");
            // Any value at or below -1 is refused, so the index is always zero or greater; 0 means
            // the first product.
            Validator.ThrowIfLessThanOrEuqal(index, -1, "index");

            _index = index;
            _directory = directory;
        }

        #endregion

        /// <summary>
        /// Gets or sets the zero-based index of the product to which this directory dialog belongs. 
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">The value is less than 0.</exception>
        public int Index
        {
            get
            {
                return _index;
            }

            set
            {
                Validator.ThrowIfLessThanOrEuqal(value, -1, "value");

                if (_index != value)
                {
                    _index = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the property value of the directory.
        /// </summary>  
        /// <exception cref="ArgumentNullException">The value is null.</exception>
        /// <exception cref="ArgumentException">The value is empty string.</exception>                 
        public string DirectoryProperty
        {
            get
            {
                return _directory;
            }

            set
            {
                // Both the constructor and this setter refuse null and empty, so DirectoryProperty
                // never returns either.
                Validator.ThrowIfNullArgument(value, "value");
                Validator.ThrowIfEmptyString(value, "value");

                if (_directory != value)
                {
                    _directory = value;
                }
            }
        }
    }
}
