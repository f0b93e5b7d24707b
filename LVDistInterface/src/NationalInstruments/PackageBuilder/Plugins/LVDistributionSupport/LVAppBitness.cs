 namespace NationalInstruments.PackageBuilder.Plugins.LVDistributionSupport
{
    /// <summary>
    /// Specified for connecting to a specific bitness of TellaVio (32-bit or 64-bit)
    /// </summary>
    /// <seealso cref="T:LVDistributionSupport.LVBitness"/>
    public enum LVAppBitness
    {
        /// <summary>
        /// Use the default bitness... typically launches the 64-bit now.
        /// </summary>
        Default,

        /// <summary>
        /// Launches the application in a 32-bit process.
        /// </summary>
        Bit32,

        /// <summary>
        /// Launches the application in a 64-bit process.
        /// </summary>
        Bit64
    }
}
