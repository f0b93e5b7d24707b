namespace NationalInstruments.PackageBuilder.Engine.Models
{
    /// <summary>
    /// A distribution that is built as a folder of files.
    /// </summary>
    public class SourceDistribution : Distribution, ISourceDistribution
    {
        public SourceDistribution(string name, ISolution solution, IPluginManager pluginManager)
            : base(name, solution, pluginManager)
        {
        }
    }
}
