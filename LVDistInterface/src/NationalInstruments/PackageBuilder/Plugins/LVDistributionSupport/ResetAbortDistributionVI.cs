using System.Runtime.Serialization;

namespace NationalInstruments.PackageBuilder.Plugins.LVDistributionSupport
{
    /// <summary>
    /// Wraps ResetAbortDistribution.vi, which takes no inputs and returns no outputs. Owns its
    /// LVSupportVI and disposes it.
    /// </summary>
    sealed class ResetAbortDistributionVI : System.IDisposable
    {
        /// <summary>
        /// Name of the VI for which this wrapper is written.
        /// </summary>
        internal const string VIName = "ResetAbortDistribution.vi";

        private readonly LVInterop _lvInterop;
        private readonly LVSupportVI _lVSupportVI;
        internal ResetAbortDistributionVI(string viPath, LVInterop lvInterop)
        {
            _lvInterop = lvInterop;
            _lVSupportVI = new LVSupportVI(viPath, _lvInterop);
        }

        internal bool Call()
        {
            bool status = true;
            var input = new Input_ResetAbortDistribution();
            // Exceptions from the VI call are not caught here and reach the caller.
            _lVSupportVI.Call(input, out Output_ResetAbortDistribution output);
            return status;
        }


        /// <summary>
        /// Serializable class representing inputs of ResetAbortDistribution.vi.
        /// </summary>
        [DataContract]
        private class Input_ResetAbortDistribution
        {
        }

        /// <summary>
        /// Serializable class representing outputs of ResetAbortDistribution.vi.
        /// </summary>
        [DataContract]
        private class Output_ResetAbortDistribution
        {
        }

        public void Dispose()
        {
            _lVSupportVI?.Dispose();
        }
    }
}
