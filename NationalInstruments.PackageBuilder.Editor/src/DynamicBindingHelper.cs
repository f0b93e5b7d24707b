/*
 * Registers an attached string property named Path, with the usual get and set helpers, on any
 * DependencyObject. Its default is null and its change callback does nothing.
 */
using System.Windows;

namespace NationalInstruments.PackageBuilder.Editor
{
    public static class DynamicBindingHelper
    {
        public static readonly DependencyProperty PathProperty = DependencyProperty.RegisterAttached(
            "Path", typeof(string), typeof(DynamicBindingHelper), new PropertyMetadata(null, (o, args) => {

        }));

        public static string GetPath(DependencyObject o)
        {
            return (string) o.GetValue(PathProperty);
        }

        public static void SetPath(DependencyObject o, string value)
        {
            o.SetValue(PathProperty, value);
        }
    }
}
