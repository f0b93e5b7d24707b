using NationalInstruments.InstallerBuilder.Internal;
using System;

namespace NationalInstruments.InstallerBuilder
{
    /// <summary>
    /// Defines the product feature that will be selected/deselected
    /// </summary>
    public class ProductFeature : SerializableObject
    {
        private FeatureInstallState _state = FeatureInstallState.DefinedByProduct;
        private String _name = "Feature";

        /// <summary>
        /// Constructor for nested product feature selection
        /// </summary>
        public ProductFeature(String featureName, FeatureInstallState state)
        {
            // The name must be non-null and non-empty, and the state a defined
            // FeatureInstallState. The field defaults are always replaced here, since this is the
            // only constructor.
            Validator.ThrowIfNullArgument(featureName, "featureName");
            Validator.ThrowIfEmptyString(featureName, "featureName");
            Validator.ThrowIfInvalidEnum(state, typeof(FeatureInstallState), "state");
            _name = featureName;
            _state = state;
        }

        #region Property Names

        /// <summary>
        /// These are the names passed to OnPropertyChanged, and listeners see exactly these
        /// strings.
        /// </summary>
        private const string NameProperty = "Name";
        private const string StateProperty = "State";

        #endregion

        /// <summary>
        /// Gets/sets the ProductFeature name
        /// </summary>
        /// <exception cref="System.ArgumentNullException">if value assigned is null</exception>
        /// <exception cref="System.ArgumentException">if value assigned is an empty string</exception>
        public String Name
        {
            get { return _name; }
            set
            {
                Validator.ThrowIfNullArgument(value, "value");
                Validator.ThrowIfEmptyString(value, "value");
                // Notification fires only on an actual change. Assigning the current name or state
                // raises nothing.
                if (_name != value)
                {
                    _name = value;
                    OnPropertyChanged(NameProperty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the feature install state
        /// </summary>
        /// <exception cref="System.ComponentModel.InvalidEnumArgumentException">if value assigned is not a valid install state</exception>
        public FeatureInstallState State
        {
            get { return _state; }
            set
            {
                Validator.ThrowIfInvalidEnum(value, typeof(FeatureInstallState), "value");
                if (_state != value)
                {
                    _state = value;
                    OnPropertyChanged(StateProperty);
                }
            }
        }
    }
}
