/*
 * Delegates to the default object provider and wraps each descriptor it returns in
 * PropertiesPaneTypeDescriptor, passing the type and instance along.
 */
using System;
using System.ComponentModel;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    public class PropertiesPaneTypeDescriptorProvider : TypeDescriptionProvider
    {
        public PropertiesPaneTypeDescriptorProvider()
            : base(TypeDescriptor.GetProvider(typeof(object)))
        {
        }

        public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType, object instance)
        {
            return new PropertiesPaneTypeDescriptor(base.GetTypeDescriptor(objectType, instance), objectType, instance);
        }
    }
}
