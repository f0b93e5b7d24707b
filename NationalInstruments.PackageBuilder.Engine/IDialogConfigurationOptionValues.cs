using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// An option value edited in a plugin's own dialog: the values the dialog edits and the call
    /// that shows it (with the values and the object they belong to).
    /// </summary>
    public interface IDialogConfigurationOptionValues : IConfigurationOptionValue
    {
        IList<IConfigurationOptionValue> Values { get; }

        Func<IList<IConfigurationOptionValue>, object, Task> ShowDialog { get; }
    }
}
