namespace NationalInstruments.PackageBuilder.Engine.Models
{
    /// <summary>
    /// What a plugin option is and how it is shown.
    /// </summary>
    public class ConfigurationOptionDefinition : IConfigurationOptionDefinition
    {
        public ConfigurationOptionDefinition(string name, string description, bool isReadOnly = false, bool hideForMultiSelect = false)
        {
            Name = name;
            Description = description;
            IsReadOnly = isReadOnly;
            HideForMultiSelect = hideForMultiSelect;
        }

        public string Name { get; }

        public string Description { get; }

        public bool IsReadOnly { get; }

        public bool HideForMultiSelect { get; }
    }
}
