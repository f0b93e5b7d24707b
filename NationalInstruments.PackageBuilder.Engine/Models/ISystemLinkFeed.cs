namespace NationalInstruments.PackageBuilder.Engine.Models
{
    /// <summary>
    /// A feed on a feed server.
    /// </summary>
    public interface ISystemLinkFeed : IFeed
    {
    }
}
