namespace NationalInstruments.PackageBuilder.Engine.Models
{
    /// <summary>
    /// A feed on a feed server.
    /// </summary>
    public class SystemLinkFeed : Feed, ISystemLinkFeed
    {
        public SystemLinkFeed(string name)
            : base(name)
        {
        }
    }
}
