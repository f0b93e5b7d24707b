using System.Collections.Generic;
using System.Linq;

namespace NationalInstruments.PackageBuilder.Engine.Models
{
    /// <summary>
    /// A plugin option and its value.
    /// </summary>
    public class ConfigurationOption : IConfigurationOption
    {
        public ConfigurationOption(IConfigurationOptionDefinition definition, IConfigurationOptionValue value)
        {
            Definition = definition;
            Value = value;
        }

        public IConfigurationOptionDefinition Definition { get; }

        public IConfigurationOptionValue Value { get; }

        /// <summary>
        /// The options a plugin declares, each with its own value that starts from the declared
        /// one (a dialog option's values copied one by one, with the same dialog).
        /// </summary>
        public static List<IConfigurationOption> CopyAll(IEnumerable<IConfigurationOption> options)
        {
            return options.Select(option => (IConfigurationOption)new ConfigurationOption(option.Definition, CopyOf(option.Value))).ToList();
        }

        private static IConfigurationOptionValue CopyOf(IConfigurationOptionValue value)
        {
            return value is IDialogConfigurationOptionValues dialogValues
                ? new DialogConfigurationOptionValues(dialogValues.Values.Select(CopyOf).ToList(), dialogValues.ShowDialog)
                : (IConfigurationOptionValue)new ConfigurationOptionValue(value.GetValue());
        }
    }
}
