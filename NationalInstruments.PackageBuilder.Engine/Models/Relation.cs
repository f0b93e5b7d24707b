namespace NationalInstruments.PackageBuilder.Engine.Models
{
    /// <summary>
    /// The kind of relationship from a package to another package: the other package is required,
    /// recommended or suggested. Each name is the control field the relationship is written under.
    /// </summary>
    public enum Relation
    {
        Depends,
        Recommends,
        Suggests
    }
}
