using NationalInstruments.Restricted;

namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// The internal log is written to the Logs folder of the user's application data.
    /// </summary>
    public class InternalLogPathProvider : IInternalLogPathProvider
    {
        public string InternalLogFolderPath => ObnenoPaths.LogDirectory;
    }
}
