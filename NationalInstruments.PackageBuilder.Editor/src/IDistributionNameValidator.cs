namespace NationalInstruments.PackageBuilder.Editor
{
    /// <summary>
    /// Checks a distribution name: a valid file name, unique among the solution's distributions.
    /// </summary>
    public interface IDistributionNameValidator : INameValidator
    {
    }
}
