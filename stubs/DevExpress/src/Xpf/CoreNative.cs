// Stand-in for DevExpress.Xpf.Core.Native's layout helpers: finding an ancestor and small point, rect
// and rounding extensions.
using System;
using System.Windows;
using System.Windows.Media;

namespace DevExpress.Xpf.Core.Native
{
    public static class LayoutHelper
    {
        /// <summary>The element itself or its nearest visual (else logical) ancestor of type T.</summary>
        public static T FindParentObject<T>(DependencyObject child) where T : class
        {
            for (var current = child; current != null; current = (current is Visual ? VisualTreeHelper.GetParent(current) : null) ?? LogicalTreeHelper.GetParent(current))
            {
                if (current is T found)
                {
                    return found;
                }
            }
            return null;
        }
    }

    public static class GeometryExtensions
    {
        /// <summary>Rounds away from zero when asked, else to the nearest even value.</summary>
        public static double Round(this double value, bool awayFromZero) =>
            Math.Round(value, awayFromZero ? MidpointRounding.AwayFromZero : MidpointRounding.ToEven);

        public static double Distance(this Point start, Point end) => (end - start).Length;

        public static Point LeftMiddle(this Rect rect) => new Point(rect.Left, rect.Top + rect.Height / 2);

        public static Point RightMiddle(this Rect rect) => new Point(rect.Right, rect.Top + rect.Height / 2);
    }
}
