namespace NationalInstruments.InstallerBuilder.Internal
{
    using System;

    /// <summary>
    /// Real implementation of ILocation.
    /// </summary>
    internal class InstallerLocation : ILocation
    {
        #region Private Fields

        private InstallerLocationType _type;
        /// <summary>
        /// Path and Title start empty so that the parameterless instance never exposes null.
        /// </summary>
        private string _path = string.Empty;
        private string _title = string.Empty;

        #endregion Private Fields

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the InstallerLocation class.
        /// </summary>
        private InstallerLocation()
        {
        }

        /// <summary>
        /// Initializes a new instance of the InstallerLocation class.
        /// </summary>
        /// <param name="location">Path to the location.</param>
        /// <param name="title">Title of the item in the location.</param>
        /// <param name="type">Type of the item in the location.</param>
        internal InstallerLocation(string location, string title, InstallerLocationType type)
        {
            Validator.ThrowIfNullArgument(location, "location");
            Validator.ThrowIfNullArgument(title, "title");
            // Validation happens only here; the public setters accept null and any enum value.
            Validator.ThrowIfInvalidEnum(type, typeof(InstallerLocationType), "type");

            this._path = location;
            this._title = title;
            this._type = type;
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Gets or sets type of the item.
        /// </summary>
        public InstallerLocationType Type
        {
            get
            {
                return this._type;
            }

            set
            {
                this._type = value;
            }
        }

        /// <summary>
        /// Gets or sets path to the item.
        /// </summary>
        public string Path
        {
            get
            {
                return this._path;
            }

            set
            {
                this._path = value;
            }
        }

        /// <summary>
        /// Gets or sets title of the item.
        /// </summary>
        public string Title
        {
            get
            {
                return this._title;
            }

            set
            {
                this._title = value;
            }
        }

        #endregion Properties

        #region Internal static methods

        /// <summary>
        /// Creates dummy location.
        /// </summary>
        /// <returns>Dummy location.</returns>
        internal static ILocation CreateDummyLocation()
        {
            // The dummy has an empty Path and Title, and Type holds the default
            // InstallerLocationType value, zero.
            return new InstallerLocation();
        }

        #endregion Internal static methods
    }
}
