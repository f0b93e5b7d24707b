/*
 * Wraps a PropertyDescriptor so that grids and designers show a localizable friendly name in place
 * of the property's own name. The display name comes from the wrapped descriptor's attribute when
 * present. Reading, writing, resetting and serialization checks are all handed straight to the
 * wrapped descriptor, so the real property behaves as before.
 */
using System;
using System.ComponentModel;
using NationalInstruments.MeasurementStudio.ComponentModel;

namespace NationalInstruments.MeasurementStudio.Internal
{
    /// <summary>
    /// Wraps a <see cref="PropertyDescriptor"/> so that its display name comes from the property's
    /// <see cref="LocalizableFriendlyPropertyNameAttribute"/>; everything else is the wrapped
    /// descriptor's.
    /// </summary>
    public class FriendlyPropertyNameDescriptor : PropertyDescriptor
    {
        /// <summary>
        /// This is the descriptor every override below hands its work to.
        /// </summary>
        private readonly PropertyDescriptor _baseDescriptor;

        /// <summary>
        /// The base(pd) call copies the wrapped descriptor's name and attributes into this one.
        /// </summary>
        public FriendlyPropertyNameDescriptor(PropertyDescriptor pd)
            : base(pd)
        {
            ParameterCheck.ValidateNotNull(pd, "pd");
            _baseDescriptor = pd;
        }

        public override string DisplayName
        {
            get
            {
                // The Type indexer returns the matching attribute, or null when there is none, and
                // the as cast turns any other result into null.
                LocalizableFriendlyPropertyNameAttribute attribute = _baseDescriptor.Attributes[typeof(LocalizableFriendlyPropertyNameAttribute)] as LocalizableFriendlyPropertyNameAttribute;
                // For example, an attribute whose FriendlyName is "Sample Rate" gives "Sample
                // Rate"; a property without the attribute keeps the wrapped descriptor's own
                // display name.
                return attribute != null ? attribute.FriendlyName : _baseDescriptor.DisplayName;
            }
        }

        public override Type ComponentType
        {
            get { return _baseDescriptor.ComponentType; }
        }

        public override bool IsReadOnly
        {
            get { return _baseDescriptor.IsReadOnly; }
        }

        public override Type PropertyType
        {
            get { return _baseDescriptor.PropertyType; }
        }

        public override bool CanResetValue(object component)
        {
            return _baseDescriptor.CanResetValue(component);
        }

        public override object GetValue(object component)
        {
            return _baseDescriptor.GetValue(component);
        }

        public override void ResetValue(object component)
        {
            _baseDescriptor.ResetValue(component);
        }

        /// <summary>
        /// Writes go to the wrapped descriptor, so any change notification it raises still happens.
        /// </summary>
        public override void SetValue(object component, object value)
        {
            _baseDescriptor.SetValue(component, value);
        }

        public override bool ShouldSerializeValue(object component)
        {
            // Handing this on keeps designer serialization the same as for the unwrapped property.
            return _baseDescriptor.ShouldSerializeValue(component);
        }
    }
}
