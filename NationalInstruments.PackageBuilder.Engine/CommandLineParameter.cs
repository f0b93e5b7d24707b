namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// A command line parameter a plugin takes, with its help text.
    /// </summary>
    public class CommandLineParameter
    {
        public CommandLineParameter(string name, string description)
        {
            Name = name;
            Description = description;
        }

        public string Name { get; }

        public string Description { get; }
    }
}
