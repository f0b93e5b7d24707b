using System.Collections.Generic;

namespace NationalInstruments.PackageManagement.Deployment
{
    /// <summary>
    /// The suite an installer on disk holds: its name, description and products.
    /// </summary>
    public class MediaSuiteDefinition
    {
        public string Name { get; set; }

        public string ShortDescription { get; set; }

        public List<MediaProductDefinition> SuiteContents { get; } = new List<MediaProductDefinition>();
    }
}
