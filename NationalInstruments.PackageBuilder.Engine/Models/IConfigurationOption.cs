namespace NationalInstruments.PackageBuilder.Engine.Models
{
    /// <summary>
    /// A plugin option and its value.
    /// </summary>
    public interface IConfigurationOption
    {
        IConfigurationOptionDefinition Definition { get; }

        IConfigurationOptionValue Value { get; }
    }
}
