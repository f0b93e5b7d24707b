namespace NationalInstruments.PackageBuilder.Editor
{
    /// <summary>
    /// Checks the name of an item in a distribution: a valid file name, unique in its directory.
    /// </summary>
    public interface IDistributionItemNameValidator : INameValidator
    {
    }
}
