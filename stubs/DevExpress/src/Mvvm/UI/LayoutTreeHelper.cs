// Stand-in for DevExpress.Mvvm.UI.LayoutTreeHelper: walks the visual tree below an element.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace DevExpress.Mvvm.UI
{
    public static class LayoutTreeHelper
    {
        /// <summary>Every visual descendant, depth first.</summary>
        public static IEnumerable<DependencyObject> GetVisualChildren(this DependencyObject parent)
        {
            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                yield return child;
                foreach (var descendant in GetVisualChildren(child))
                {
                    yield return descendant;
                }
            }
        }
    }
}
