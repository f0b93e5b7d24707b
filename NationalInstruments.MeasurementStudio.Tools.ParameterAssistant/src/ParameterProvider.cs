/*
 * Presents the properties of every visible provider to the property grid as one flat set. It
 * records which provider each property came from, so the grid reads and writes each value on that
 * provider. GetProperties rebuilds the set and the owner map together, so GetPropertyOwner only
 * knows the descriptors from the latest call.
 */
using System.Collections.Generic;
using System.ComponentModel;
using NationalInstruments.MeasurementStudio.Interfaces80;

namespace NationalInstruments.MeasurementStudio.Tools.ParameterAssistant
{
    /// <summary>
    /// What the assistant's grid shows: the properties of every visible provider, each read from
    /// the provider that owns it.
    /// </summary>
    internal class ParameterProvider : CustomTypeDescriptor
    {
        private readonly List<IMsParameterAssistantProvider> _providers = new List<IMsParameterAssistantProvider>();
        private readonly Dictionary<PropertyDescriptor, object> _owners = new Dictionary<PropertyDescriptor, object>();

        /// <summary>Gets the providers; the grid shows those whose Visible is set.</summary>
        public List<IMsParameterAssistantProvider> Providers
        {
            get { return _providers; }
        }

        public override PropertyDescriptorCollection GetProperties()
        {
            return GetProperties(null);
        }

        public override PropertyDescriptorCollection GetProperties(System.Attribute[] attributes)
        {
            // The map is cleared first so providers that are hidden or removed since the last call
            // no longer own any descriptor.
            _owners.Clear();
            PropertyDescriptorCollection properties = new PropertyDescriptorCollection(null);
            foreach (IMsParameterAssistantProvider provider in _providers)
            {
                if (provider.Visible)
                {
                    foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(provider, attributes))
                    {
                        // The indexer is used here rather than Add, so if two providers yield an
                        // equal descriptor, the later provider wins instead of throwing.
                        _owners[property] = provider;
                        properties.Add(property);
                    }
                }
            }
            return properties;
        }

        public override object GetPropertyOwner(PropertyDescriptor pd)
        {
            object owner;
            // A null or unknown descriptor falls back to this object as its owner.
            return pd != null && _owners.TryGetValue(pd, out owner) ? owner : this;
        }
    }
}
