namespace NationalInstruments.PackageBuilder.Engine.Models
{
    /// <summary>
    /// How a relationship's version is matched: any version, or exactly that version.
    /// </summary>
    public enum Constraint
    {
        Always,
        Exact
    }
}
