/*
 * Marks a property for localized display in the properties pane. CallerMemberName captures the
 * property's name, which later expands into a General category plus a display name and description
 * looked up by object type and that name.
 */
using static NationalInstruments.PackageBuilder.Editor.PublicStrings;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class PropertyPaneLocalizationAttribute : Attribute
    {
        private readonly string _propertyName;

        public PropertyPaneLocalizationAttribute([CallerMemberName] string propertyName = null)
        {
            _propertyName = propertyName;
        }

        public Attribute[] ProcessAttributes(Type objectType)
        {
            return new Attribute[]
            {
                new CategoryAttribute("General"),
                new DisplayNameAttribute(PropertiesPaneStrings.Names.GetLocalizedString(objectType, _propertyName)),
                new DescriptionAttribute(PropertiesPaneStrings.Descriptions.GetLocalizedString(objectType, _propertyName))
            };
        }

    }
}
