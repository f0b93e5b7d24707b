using System;

namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// A plugin could not be initialized or used.
    /// </summary>
    public class PluginFailedException : Exception
    {
        public PluginFailedException(string message) : base(message)
        {
        }
    }
}
