using System;

namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// Discovery of an input item failed.
    /// </summary>
    public class DiscoveryException : Exception
    {
        public DiscoveryException(string message, Exception innerException = null) : base(message, innerException)
        {
        }
    }
}
