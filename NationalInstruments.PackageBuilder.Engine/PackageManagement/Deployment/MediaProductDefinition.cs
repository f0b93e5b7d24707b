namespace NationalInstruments.PackageManagement.Deployment
{
    /// <summary>
    /// One product of an installer's suite, as its suite file describes it.
    /// </summary>
    public class MediaProductDefinition
    {
        public string Name { get; set; }

        public string ShortDescription { get; set; }

        public string MajorVersion { get; set; }

        public string PackageName { get; set; }

        public string PackageVersion { get; set; }

        public string Architecture { get; set; }

        public string Section { get; set; }
    }
}
