namespace NationalInstruments.PackageManagement.Deployment
{
    /// <summary>
    /// Fixed names of the package manager's installer media.
    /// </summary>
    public static class PackageManagerConstants
    {
        /// <summary>
        /// The suite file, relative to the folder of the installer executable.
        /// </summary>
        public const string SuiteFileRelativePath = "suite.xml";
    }
}
