/*
 * Wraps a property descriptor so the properties pane shows localized metadata. Each
 * PropertyPaneLocalizationAttribute is replaced by the category, display name and description it
 * produces for the target type, and other attributes pass through unchanged. Value access goes to
 * the wrapped descriptor only when the component's runtime type equals the type this wrapper was
 * built for. Otherwise reads return null or false and writes are ignored.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using NationalInstruments.PackageBuilder.Editor.ViewModels;
using static NationalInstruments.PackageBuilder.Editor.PublicStrings;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    public class PropertiesPanePropertyDescriptor : PropertyDescriptor
    {
        private readonly PropertyDescriptor _original;
        private readonly Type _objectType;

        public PropertiesPanePropertyDescriptor(PropertyDescriptor originalProperty, Type objectType)
            : base(originalProperty)
        {
            _original = originalProperty;
            _objectType = objectType;
        }

        /// <summary>
        /// The collection is rebuilt on every access, so localized strings are looked up each time.
        /// </summary>
        public override AttributeCollection Attributes => GetExpandedPropertiesPaneAttributes();

        private AttributeCollection GetExpandedPropertiesPaneAttributes()
        {
            // base.Attributes comes from the wrapped descriptor handed to the base constructor.
            var originalAttributes = base.Attributes.Cast<Attribute>();
            var newAttributes = new List<Attribute>();
            foreach (var attribute in originalAttributes)
            {
                if (attribute is PropertyPaneLocalizationAttribute propertyPaneAttribute)
                {
                    var processedAttributes = propertyPaneAttribute.ProcessAttributes(_objectType);
                    // A null result drops the attribute without any replacement.
                    if (processedAttributes != null)
                        newAttributes.AddRange(processedAttributes);
                }
                else
                    newAttributes.Add(attribute);
            }
            return new AttributeCollection(newAttributes.ToArray());
        }
        public override bool CanResetValue(object component)
        {
            // The types must match exactly, so an instance of a derived type is treated as foreign
            // and cannot be reset.
            if (component.GetType() != _objectType)
                return false;
            return _original.CanResetValue(component);
        }

        public override object GetValue(object component)
        {
            // A component of another type reads as null rather than reaching the wrapped getter.
            if (component.GetType() != _objectType)
                return null;
            return _original.GetValue(component);
        }

        public override void ResetValue(object component)
        {
            if (component.GetType() != _objectType)
                return;
            _original.ResetValue(component);
        }

        public override void SetValue(object component, object value)
        {
            if (component.GetType() != _objectType)
                return;
            _original.SetValue(component, value);
        }

        public override bool ShouldSerializeValue(object component)
        {
            if (component.GetType() != _objectType)
                return false;
            return _original.ShouldSerializeValue(component);
        }

        public override Type ComponentType
        {
            // Type metadata is always taken from the wrapped descriptor, without the type check.
            get { return _original.ComponentType; }
        }

        public override bool IsReadOnly
        {
            get { return _original.IsReadOnly; }
        }

        public override Type PropertyType
        {
            get { return _original.PropertyType; }
        }
    }
}
