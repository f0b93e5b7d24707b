namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// A root directory known by a logical name, standing for a physical path.
    /// </summary>
    public class RootDirectory
    {
        public RootDirectory(string logicalName, string physicalPath)
        {
            LogicalName = logicalName;
            PhysicalPath = physicalPath;
        }

        public string LogicalName { get; }

        public string PhysicalPath { get; }
    }
}
