namespace NationalInstruments.PackageBuilder.Engine.Models
{
    /// <summary>
    /// Whether a relationship's version follows the package's last build (auto-update) or is set
    /// by hand (custom).
    /// </summary>
    public enum VersionType
    {
        AutoUpdate,
        Custom
    }
}
