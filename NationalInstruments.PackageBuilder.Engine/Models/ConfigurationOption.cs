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
    }
}
