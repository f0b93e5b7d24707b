using System.Windows;
using System.Windows.Controls;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    /// <summary>
    /// Any time a PropertyDefinition type is added, make sure to add the correct <see cref="DataTemplate"/> into the PropertyDefinitionItemStyle's <see cref="DataTemplate"/> 
    /// collection and add the TemplateName to the switch statement below.
    /// </summary>
    public class PropertyDefinitionTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // A missing resource, or a container that is not a FrameworkElement, falls back to the
            // base selector.
            return (container as FrameworkElement).TryFindResource(GetTemplateName((PropertyDefinition)item)) as DataTemplate
                   ?? base.SelectTemplate(item, container);
        }

        public static string GetTemplateName(PropertyDefinition propertyDefinition)
        {
            // Order matters: cases are checked top to bottom, so every TextPropertyDefinition
            // subclass is listed before TextPropertyDefinition, or it would get "TextEdit".
            switch (propertyDefinition)
            {
                case ButtonPropertyDefinition _:
                    return "ButtonEdit";
                case FilePathPropertyDefinition _:
                    return "FilePathEdit";
                case DirectoryPathPropertyDefinition _:
                    return "DirectoryPathEdit";
                case WrappingTextPropertyDefinition _:
                    return "WrappingTextEdit";
                case MultilineTextPropertyDefinition _:
                    return "MultilineTextEdit";
                case TextPropertyDefinition _:
                    return "TextEdit";
                case EditableComboboxPropertyDefinition _:
                    return "EditableComboboxEdit";
                default:
                    return "DefaultEdit";
            }
        }
    }
}
