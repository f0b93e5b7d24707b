/*
 * Reads the resource key passed as the description and, on the first read of Description, replaces
 * it with the resource class's text for the current UI culture, which later reads return
 * unchanged.
 */
using System;
using System.ComponentModel;

namespace NationalInstruments.MeasurementStudio.ComponentModel
{
    /// <summary>
    /// A <see cref="DescriptionAttribute"/> whose text is read from a resource class by key.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class LocalizableDescriptionAttribute : DescriptionAttribute
    {
        private readonly Type _resourceType;
        /// <summary>
        /// Set once the key has been replaced, so later reads skip the lookup.
        /// </summary>
        private bool _localized;

        public LocalizableDescriptionAttribute(string resourceKey, Type resourceType)
            : base(resourceKey)
        {
            _resourceType = resourceType;
        }

        public override string Description
        {
            get
            {
                if (!_localized)
                {
                    // Here base.Description still holds the key; a key with no text in the
                    // resource class stays as the description.
                    DescriptionValue = LocalizableResource.GetString(_resourceType, base.Description);
                    _localized = true;
                }
                return base.Description;
            }
        }
    }
}
