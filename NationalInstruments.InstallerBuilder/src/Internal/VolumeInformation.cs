namespace NationalInstruments.InstallerBuilder.Internal
{
    /// <summary>
    /// Volume related configuration settings. 
    /// </summary>
    class VolumeInformation : IVolumeInformation
    {
        #region Private variables
        /// <summary>
        /// Stores the label (name) of the volume.
        /// </summary>
        private string _volumeLabel = null;

        /// <summary>
        /// Stores the final media cost for the disk volume.
        /// </summary>
        private uint _finalMediaCost;
        #endregion Private variables

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the VolumeInformation class with specified volume label and final volume cost.
        /// </summary>
        /// <param name="label">Volume label (name).</param>
        /// <param name="finalMediaCost">Volume final media cost in megabytes.</param>
        internal VolumeInformation(string label, uint finalMediaCost)
        {
            // A label is required: null and empty strings are rejected here and in the Label
            // setter.
            Validator.ThrowIfNullArgument(label, "volumeLabel");
            Validator.ThrowIfEmptyString(label, "volumeLabel");
            
            _volumeLabel = label;
            // The cost is stored as given; no range check applies.
            _finalMediaCost = finalMediaCost;
        }

        #endregion Constructors
             
        #region IVolumeInformation Members
       
        #region Public interface

        /// <summary>
        /// Gets / Sets the block of text that will be used for the volume label inside the media.
        /// </summary>
        public string Label
        {
            get 
            { 
                return _volumeLabel; 
            }
            set
            {
                Validator.ThrowIfNullArgument(value, "value");
                Validator.ThrowIfEmptyString(value, "value");

                if (_volumeLabel != value)
                {
                    _volumeLabel = value;
                }
            }
        }

        #endregion Public interface

        #region Internal interface

        /// <summary>
        /// Gets / Sets a value indicating the cost of the media getting used, in megabytes.
        /// </summary>
        public uint ActualMediaSizeInMegaBytes
        {
            get
            {
                return _finalMediaCost;
            }
            // No validation: any uint, including 0, is accepted. The value is in megabytes.
            set
            {
                _finalMediaCost = value;
            }
        }

        #endregion Internal interface

        #endregion  IVolumeInformation Members

    }
}
