namespace NationalInstruments.PackageBuilder.Engine.Models
{
    /// <summary>
    /// When in its step a custom execute runs.
    /// </summary>
    public enum ScheduleType
    {
        Pre,
        Post,
        PostAll
    }
}
