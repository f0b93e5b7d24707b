namespace NationalInstruments.PackageBuilder.Engine.Models
{
    /// <summary>
    /// The kind of relationship from a package to another package.
    /// </summary>
    public enum Relation
    {
    }
}
