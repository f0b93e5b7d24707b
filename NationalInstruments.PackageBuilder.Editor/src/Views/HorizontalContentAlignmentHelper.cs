/*
 * Provides an attached property that XAML can set on a grid column to control the horizontal
 * content alignment of its cells. Setting it on a GridColumnBase subscribes to the column's Loaded
 * event, and the value is written to the column's ActualEditSettings only when that event fires.
 * On any other object the value is stored but has no effect.
 */
using System.Windows;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Grid;

namespace NationalInstruments.PackageBuilder.Editor.Views
{
    /// <summary>
    /// This class exists to work around a data grid column formatting bug.
    /// </summary>
    public static class HorizontalContentAlignmentHelper
    {
        public static readonly DependencyProperty HorizontalContentAlignmentProperty = DependencyProperty.RegisterAttached("HorizontalContentAlignment", typeof(EditSettingsHorizontalAlignment?), typeof(HorizontalContentAlignmentHelper), new PropertyMetadata(null, OnHorizontalContentAlignmentPropertyChanged));

        public static EditSettingsHorizontalAlignment? GetHorizontalContentAlignment(DependencyObject o)
        {
            return (EditSettingsHorizontalAlignment?)o.GetValue(HorizontalContentAlignmentProperty);
        }

        public static void SetHorizontalContentAlignment(DependencyObject o, EditSettingsHorizontalAlignment? value)
        {
            o.SetValue(HorizontalContentAlignmentProperty, value);
        }

        private static void OnHorizontalContentAlignmentPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            if(o is GridColumnBase col)
            {
                // Every change adds another Loaded handler, and each handler keeps the new value
                // of the change that created it.
                col.Loaded += (dd, ee) =>
                {
                    col.ActualEditSettings.HorizontalContentAlignment = (EditSettingsHorizontalAlignment)e.NewValue;
                };
            }
        }
    }
}
