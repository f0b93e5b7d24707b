using System.Runtime.Serialization;

namespace NationalInstruments.PackageBuilder.Plugins.LVDistributionSupport
{
    /// <summary>
    /// Wraps AbortDistribution.vi, which takes no inputs and returns no outputs. Owns its
    /// LVSupportVI and disposes it.
    /// </summary>
    sealed class AbortDistributionVI : System.IDisposable
    {
        /// <summary>
        /// Name of the VI for which this wrapper is written.
        /// </summary>
        internal const string VIName = "AbortDistribution.vi";

        private readonly LVInterop _lvInterop;
        private readonly LVSupportVI _lVSupportVI;
        internal AbortDistributionVI(string viPath, LVInterop lvInterop)
        {
            _lvInterop = lvInterop;
            _lVSupportVI = new LVSupportVI(viPath, _lvInterop);
        }

        internal bool Call()
        {
            bool status = true;
            var input = new Input_AbortDistribution();
            // Exceptions from the VI call are not caught here and reach the caller.
            _lVSupportVI.Call(input, out Output_AbortDistribution output);
            return status;
        }


        /// <summary>
        /// Serializable class representing inputs of AbortDistribution.vi.
        /// </summary>
        [DataContract]
        private class Input_AbortDistribution
        {
        }

        /// <summary>
        /// Serializable class representing outputs of AbortDistribution.vi.
        /// </summary>
        [DataContract]
        private class Output_AbortDistribution
        {
        }

        public void Dispose()
        {
            _lVSupportVI?.Dispose();
        }
    }
}
