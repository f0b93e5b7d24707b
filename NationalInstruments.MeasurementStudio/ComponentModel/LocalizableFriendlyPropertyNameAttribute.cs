using System;

namespace NationalInstruments.MeasurementStudio.ComponentModel
{
    /// <summary>
    /// Names the property for display (read by <see cref="Internal.FriendlyPropertyNameDescriptor"/>),
    /// with the text read from a resource class by key.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class LocalizableFriendlyPropertyNameAttribute : Attribute
    {
        private readonly string _resourceKey;
        private readonly Type _resourceType;

        public LocalizableFriendlyPropertyNameAttribute(string resourceKey, Type resourceType)
        {
            _resourceKey = resourceKey;
            _resourceType = resourceType;
        }

        /// <summary>Gets the display name.</summary>
        public string FriendlyName
        {
            get { return LocalizableResource.GetString(_resourceType, _resourceKey); }
        }
    }
}
