/*
 * Exposes one named plugin option as an editable property for property-grid style consumers,
 * sending every get and set to an IPluginPropertyProvider by the descriptor's Name. The component
 * argument passed to each override is ignored, so the descriptor stays bound to the provider given
 * at construction. Its attributes are the ones supplied at construction plus a Description taken
 * from the option's definition when there is one.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    /// <summary>
    /// A PropertyDescriptor created to expose an individually selected plugin's ConfigurationOptions.
    /// </summary>
    public class PluginPropertyDescriptor : PropertyDescriptor
    {
        private readonly IPluginPropertyProvider _pluginPropertyProvider;

        public PluginPropertyDescriptor(IPluginPropertyProvider pluginPropertyProvider, string propertyName, Type propertyType, Attribute[] propertyAttributes) : base(propertyName, propertyAttributes)
        {
            _pluginPropertyProvider = pluginPropertyProvider;
            PropertyType = propertyType;
            // Reports the provider's runtime type, not the type of any component handed to
            // GetValue or SetValue.
            ComponentType = pluginPropertyProvider.GetType();
        }

        public override bool CanResetValue(object component)
        {
            // Reset is not supported: ResetValue below does nothing and ShouldSerializeValue
            // always returns false.
            return false;
        }

        public override object GetValue(object component)
        {
            return _pluginPropertyProvider.GetPluginPropertyValue(Name);
        }

        public override void ResetValue(object component)
        {
        }

        public override void SetValue(object component, object value)
        {
            _pluginPropertyProvider.SetPluginPropertyValue(Name, value);
        }

        public override bool ShouldSerializeValue(object component)
        {
            return false;
        }

        public override Type ComponentType { get; }

        public override bool IsReadOnly=> false;

        public override Type PropertyType { get; }

        /// <summary>
        /// Rebuilt on every access, so a changed description in the option's definition appears the
        /// next time attributes are read.
        /// </summary>
        public override AttributeCollection Attributes => AttributeCollection.FromExisting(base.Attributes, GetPluginPropertyAttributes().ToArray());

        private IEnumerable<Attribute> GetPluginPropertyAttributes()
        {
            var configurationOption = _pluginPropertyProvider.GetConfigurationOption(Name);
            // A missing option, or a null or empty description, adds no attribute.
            if (configurationOption != null && !string.IsNullOrEmpty(configurationOption.Definition.Description))
            {
                yield return new DescriptionAttribute(configurationOption.Definition.Description);
            }
        }
    }

}
