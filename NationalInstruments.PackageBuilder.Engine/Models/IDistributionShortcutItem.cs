namespace NationalInstruments.PackageBuilder.Engine.Models
{
    /// <summary>
    /// A shortcut in a distribution that points at another distribution item.
    /// </summary>
    public interface IDistributionShortcutItem : IDistributionItem
    {
        IDistributionItem Target { get; set; }

        string TargetPath { get; }
    }
}
