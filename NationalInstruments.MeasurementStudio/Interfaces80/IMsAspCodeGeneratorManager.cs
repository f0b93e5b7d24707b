using System.Runtime.InteropServices;

namespace NationalInstruments.MeasurementStudio.Interfaces80
{
    /// <summary>
    /// Produces text from page templates with the values added to its cache.
    /// </summary>
    [Guid("49716E7F-425A-41A5-8203-46137A0055E9")]
    public interface IMsAspCodeGeneratorManager
    {
        void AddToCache(string key, object value);
        string Generate(string templatePath);
    }
}
