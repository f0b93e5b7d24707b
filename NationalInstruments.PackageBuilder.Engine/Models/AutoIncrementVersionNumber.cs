namespace NationalInstruments.PackageBuilder.Engine.Models
{
    /// <summary>
    /// The version field a package build increments: none, the patch (3rd) or the build (4th) field.
    /// </summary>
    public enum AutoIncrementVersionNumber
    {
        None,
        Update,
        Build
    }
}
