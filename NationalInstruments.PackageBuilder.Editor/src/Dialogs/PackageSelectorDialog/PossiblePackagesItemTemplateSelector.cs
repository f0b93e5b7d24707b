/*
 * Picks the item template for the package selector's list by which source view-model interface an
 * item implements. Each template is looked up by resource key starting from the container element.
 */
using System.Windows;
using System.Windows.Controls;
using NationalInstruments.PackageBuilder.Editor.ViewModels;

namespace NationalInstruments.PackageBuilder.Editor.Dialogs.PackageSelectorDialog
{
    public class PossiblePackagesItemTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var elementThatHasResources = container as FrameworkElement;
            // Package sources are tested first, so an item implementing both interfaces gets the
            // package template. Any other item falls back to the base selector.
            if(item is IPackageSourceViewModel)
            {
                return elementThatHasResources.FindResource("PackageSelectorItemTemplate") as DataTemplate;
            }

            if(item is IOnDiskSourceViewModel)
            {
                return elementThatHasResources.FindResource("OnDiskSelectorItemTemplate") as DataTemplate;
            }

            return base.SelectTemplate(item, container);
        }
    }
}
