namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// How long a logged message stays relevant: for the moment it is logged, until the operation
    /// that logged it runs again, or until it is cleared.
    /// </summary>
    public enum Duration
    {
        Instantaneous,
        Transient,
        Persistent
    }
}
