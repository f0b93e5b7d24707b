namespace NationalInstruments.PackageBuilder.Engine.Models
{
    /// <summary>
    /// When a custom execute runs: on install or on uninstall.
    /// </summary>
    public enum StepType
    {
        Install,
        Uninstall
    }
}
