using System;
using System.ComponentModel;

namespace NationalInstruments.MeasurementStudio.ComponentModel
{
    /// <summary>
    /// A <see cref="CategoryAttribute"/> whose text is read from a resource class by key.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class LocalizableCategoryAttribute : CategoryAttribute
    {
        private readonly Type _resourceType;

        public LocalizableCategoryAttribute(string resourceKey, Type resourceType)
            : base(resourceKey)
        {
            _resourceType = resourceType;
        }

        protected override string GetLocalizedString(string value)
        {
            return LocalizableResource.GetString(_resourceType, value);
        }
    }
}
