namespace NationalInstruments.InstallerBuilder
{
    using System;

    using NationalInstruments.InstallerBuilder.Internal;

    /// <summary>
    /// This represents an MSI Package, MSI feature, MSI file, windows service, or file shortcut.
    /// </summary>
    public abstract class InstallerComponent : SerializableObject
    {
        /// <summary>
        /// These names are reported through OnPropertyChanged when the matching value changes.
        /// </summary>
        private const string ComponentGuidProperty = "ComponentGuid";
        private const string ComponentKeyProperty = "ComponentKey";

        Guid _componentGuid;
        /// <summary>
        /// Null until assigned, so ComponentKey can return null even though the setter rejects null
        /// and empty values.
        /// </summary>
        string _componentKey;

        /// <summary>
        /// Gets or sets the guid of the component.
        /// </summary>
        internal virtual Guid ComponentGuid
        {
            get
            {
                // The GUID is assigned lazily on first read and then stays stable, so the getter
                // never returns Guid.Empty. This lazy assignment raises no change notification.
                if (_componentGuid == Guid.Empty)
                {
                    _componentGuid = Guid.NewGuid();
                }
                return _componentGuid;
            }
            set
            {
                // The value is validated before it is compared or stored, so an invalid GUID never
                // replaces the current one.
                Validator.ThrowIfInvalidGuid(value,"value");
                if (_componentGuid != value)
                {
                    _componentGuid = value;
                    OnPropertyChanged(ComponentGuidProperty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the installer's construct of this component.
        /// </summary>
        internal virtual string ComponentKey
        {
            get
            {
                return _componentKey;
            }
            set
            {
                // Null and empty keys are both rejected.
                Validator.ThrowIfNullArgument(value,"value");
                Validator.ThrowIfEmptyString(value,"value");

                if (_componentKey != value)
                {
                    _componentKey = value;
                    OnPropertyChanged(ComponentKeyProperty);
                }
            }
        }
    }
}
