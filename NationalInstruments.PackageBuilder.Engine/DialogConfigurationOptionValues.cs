using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// An option value edited in a plugin's own dialog. Its value is the list of values the
    /// dialog edits.
    /// </summary>
    public class DialogConfigurationOptionValues : IDialogConfigurationOptionValues
    {
        public DialogConfigurationOptionValues(IList<IConfigurationOptionValue> values, Func<IList<IConfigurationOptionValue>, object, Task> showDialog)
        {
            Values = values;
            ShowDialog = showDialog;
        }

        public IList<IConfigurationOptionValue> Values { get; private set; }

        public Func<IList<IConfigurationOptionValue>, object, Task> ShowDialog { get; }

        public object GetValue() => Values;

        public void SetValue(object value)
        {
            Values = (IList<IConfigurationOptionValue>)value;
        }
    }
}
