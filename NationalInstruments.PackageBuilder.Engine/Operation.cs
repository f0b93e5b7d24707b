namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// The engine operation a log entry belongs to.
    /// </summary>
    public enum Operation
    {
        None,
        ApplicationLifecycle,
        LoadPlugins,
        Loading,
        Discovery,
        BuildTree,
        Analysis,
        Scripting,
        Staging,
        Publishing,
        Cleaning,
        Metrics
    }
}
