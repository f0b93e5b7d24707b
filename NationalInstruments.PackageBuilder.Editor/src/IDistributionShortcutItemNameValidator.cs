namespace NationalInstruments.PackageBuilder.Editor
{
    /// <summary>
    /// Checks the name of a shortcut in a distribution.
    /// </summary>
    public interface IDistributionShortcutItemNameValidator : IDistributionItemNameValidator
    {
    }
}
