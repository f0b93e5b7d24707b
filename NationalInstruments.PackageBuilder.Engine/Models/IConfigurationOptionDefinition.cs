namespace NationalInstruments.PackageBuilder.Engine.Models
{
    /// <summary>
    /// What a plugin option is and how it is shown.
    /// </summary>
    public interface IConfigurationOptionDefinition
    {
        string Name { get; }

        string Description { get; }

        bool IsReadOnly { get; }

        bool HideForMultiSelect { get; }
    }
}
