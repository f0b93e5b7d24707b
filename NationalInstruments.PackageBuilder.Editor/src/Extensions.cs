/*
 * Extension helpers for the editor: a reflection property read, a depth-first search of a WPF
 * visual tree for the first element of a given type, and two equality checks that decide whether a
 * product view model refers to the same package as an on-disk installer product or a package view
 * model, by name, version and architecture.
 */
using System.Windows;
using System.Windows.Media;
using NationalInstruments.PackageBuilder.Editor.ViewModels;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Editor
{
    internal static class Extensions
    {
		/// <summary>
		/// Resolves the property on the static type T, not on the object's runtime type, then reads
		/// its value through reflection.
		/// </summary>
		public static object GetProperty<T>(this T @object, string propertyName)
		{
			var type = typeof(T);
			var property = type.GetProperty(propertyName);
			return property.GetValue(@object);
		}

        /// <summary>
        /// Checks each child before descending into it, so the result is the first match in
        /// pre-order, in child order; returns null when no descendant is a T.
        /// </summary>
        public static T FindVisualChild<T>(this DependencyObject dependencyObject)
            where T : DependencyObject
        {
            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(dependencyObject); i++)
            {
                var child = VisualTreeHelper.GetChild(dependencyObject, i);

                if (child is T)
                    return child as T;

                var grandChild = FindVisualChild<T>(child);

                if (grandChild != null) 
                    return grandChild;
            }

            return null;
        }

        public static bool CompareWithOnDiskProduct(this IMediaProductViewModel mediaProductViewModel, IOnDiskInstallerProduct product)
        {
            // All three fields must match under OrdinalEquals with its flag set to true, and the
            // first mismatch skips the remaining comparisons.
            return mediaProductViewModel.Architecture.OrdinalEquals(product.Architecture, true) && mediaProductViewModel.PackageName.OrdinalEquals(product.PackageName, true) && mediaProductViewModel.PackageVersion.OrdinalEquals(product.PackageVersion, true);
        }

        public static bool CompareWithPackageViewModel(this IProductViewModel productViewModel, IPackageViewModel packageViewModel)
        {
            // Compares each field with the == operator, turning the package's Architecture into
            // its string form before comparing it.
            return productViewModel.PackageName == packageViewModel.PackageName && productViewModel.Version == packageViewModel.Version && productViewModel.Architecture == packageViewModel.Architecture.ToString();
        }
    }
}
