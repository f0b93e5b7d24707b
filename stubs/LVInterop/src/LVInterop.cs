// Stand-in for the VI runtime's interop session (LVInterop): the one session the support VIs run in.
using System;

// The support code names the runtime's types without a using, so they sit in its namespace.
namespace NationalInstruments.PackageBuilder.Plugins.LVDistributionSupport
{
    /// <summary>
    /// A session of the VI runtime. It carries the runtime's version and the abort flag that
    /// AbortDistribution.vi sets and ResetAbortDistribution.vi clears.
    /// </summary>
    public sealed class LVInterop
    {
        public LVInterop(Version version)
        {
            Version = version;
        }

        /// <summary>
        /// The runtime's version. A VI loaded into the runtime is reported at this version.
        /// </summary>
        public Version Version { get; }

        public bool AbortRequested { get; internal set; }
    }
}
