/*
 * Builds the property list shown for one object. Properties marked with
 * PropertyPaneLocalizationAttribute are wrapped in PropertiesPanePropertyDescriptor for the
 * described type, and all others are kept as they are. If the instance provides plugin properties,
 * one descriptor per plugin entry is appended after them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    public class PropertiesPaneTypeDescriptor : CustomTypeDescriptor
    {
        private readonly Type _objectType;
        private readonly object _viewModel;

        public PropertiesPaneTypeDescriptor(ICustomTypeDescriptor originalDescriptor, Type objectType, object viewModel)
            : base(originalDescriptor)
        {
            _objectType = objectType;
            _viewModel = viewModel;
        }

        public override PropertyDescriptorCollection GetProperties()
        {
            // Routes the parameterless overload through the filtered one, so both apply the same
            // wrapping and plugin additions.
            return GetProperties(Array.Empty<Attribute>());
        }

        public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            IList<PropertyDescriptor> propertiesCollection = new List<PropertyDescriptor>();

            var oldProperties = base.GetProperties(attributes).Cast<PropertyDescriptor>();
            foreach (var property in oldProperties)
            {
                if (property.Attributes.OfType<PropertyPaneLocalizationAttribute>().Any())
                {
                    propertiesCollection.Add(new PropertiesPanePropertyDescriptor(property, _objectType));
                }
                else
                {
                    propertiesCollection.Add(property);
                }
            }

            AddPluginProperties(attributes, propertiesCollection);
            return new PropertyDescriptorCollection(propertiesCollection.ToArray());
        }

        private void AddPluginProperties(Attribute[] attributes, IList<PropertyDescriptor> properties)
        {
            // Only instances implementing IPluginPropertyProvider contribute extra properties.
            if (!(_viewModel is IPluginPropertyProvider propertyProvider)) return;

            foreach (var pluginProperty in propertyProvider.PluginProperties)
            {
                // The descriptor's type is the runtime type of the entry's current value.
                properties.Add(new PluginPropertyDescriptor(
                    propertyProvider, 
                    pluginProperty.Key,
                    pluginProperty.Value.GetType(), 
                    attributes));
            }
        }
    }
}
