namespace NationalInstruments.PackageBuilder.Editor
{
    /// <summary>
    /// Checks a feed name: a valid file name, unique among the solution's feeds.
    /// </summary>
    public interface IFeedNameValidator : INameValidator
    {
    }
}
