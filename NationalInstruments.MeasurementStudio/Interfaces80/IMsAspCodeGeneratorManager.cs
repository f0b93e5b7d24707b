namespace NationalInstruments.MeasurementStudio.Interfaces80
{
    /// <summary>
    /// Produces text from page templates with the values added to its cache.
    /// </summary>
    public interface IMsAspCodeGeneratorManager
    {
        void AddToCache(string key, object value);
        string Generate(string templatePath);
    }
}
