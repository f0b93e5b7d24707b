namespace NationalInstruments.PackageBuilder.Engine.Models
{
    /// <summary>
    /// A rule a plugin checks on T during analysis.
    /// </summary>
    public interface IAnalysisRule<T>
    {
    }
}
