/*
 * Turns a collection of custom executes into a list of numbered tool tip lines. Each line shows
 * the root's logical name, a backslash, the executable name and its arguments. The conversion runs
 * one way only.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Editor.Views
{
    /// <summary>
    /// Converts a list of custom execute object to tool tip format
    /// </summary>
    public class CustomExecuteListValueConverter : IValueConverter
    {
        /// <inheritdoc />
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var customExeList = (System.Collections.ObjectModel.ObservableCollection<ICustomExecute>) value;
            var toolTipText = new List<string>();
            var number = 1;
            foreach (var exe in customExeList)
            {
                // Pads each number to the digit count of the total plus one for the dot. With 12
                // entries, "1." becomes " 1." and lines up with "10.".
                var prefix = $"{number}.".PadLeft(customExeList.Count.ToString(CultureInfo.InvariantCulture).Length + 1);
                var suffix = exe.Root.LogicalName + '\\' + exe.ExeName + " " + exe.Arguments;
                toolTipText.Add(prefix + " " + suffix);
                number++;
            }
            return toolTipText;
        }

        /// <inheritdoc />
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
