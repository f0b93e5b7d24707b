namespace NationalInstruments.PackageBuilder.Plugins.LVDistributionSupport
{
    /// <summary>
    /// The direction of a VI control or indicator. Note that we do not support
    /// reference parameters (In/Out).
    /// </summary>
    public enum VIParameterDirection
    {
        /// <summary>
        /// An input (reads data from the application).
        /// </summary>
        In,

        /// <summary>
        /// An output (writes data to the application).
        /// </summary>
        Out
    }
}
