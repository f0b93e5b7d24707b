namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// How ready a feature is, from most ready (NextRelease) to least (Prototype).
    /// </summary>
    public enum CodeReadiness
    {
        NextRelease,
        Incomplete,
        Prototype
    }
}
