/*
 * Maps each DragDropType to the matching WPF DragDropEffects value so drag handlers can set the
 * drop cursor.
 */
using System;
using System.Windows;

namespace NationalInstruments.PackageBuilder.Editor.Views
{
    public static class DragDropHelpers
    {
        public static DragDropEffects ConvertToDragDropEffects(DragDropType dragDropType)
        {
            switch (dragDropType)
            {
                // NotAllowed becomes None, which tells WPF to refuse the drop.
                case DragDropType.NotAllowed:
                    return DragDropEffects.None;
                case DragDropType.Move:
                    return DragDropEffects.Move;
                case DragDropType.Copy:
                    return DragDropEffects.Copy;
                case DragDropType.Link:
                    return DragDropEffects.Link;
                default:
                    // Any value outside the four cases throws rather than choosing an effect.
                    throw new ArgumentOutOfRangeException(nameof(dragDropType), dragDropType, null);
            }
        }
    }
}
