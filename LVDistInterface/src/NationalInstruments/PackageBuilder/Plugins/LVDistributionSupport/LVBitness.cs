namespace NationalInstruments.PackageBuilder.Plugins.LVDistributionSupport
{
    /// <summary>
    /// This represents the bitness of a computer or of a TellaVio application.
    /// </summary>
    public enum LVBitness
    {
        /// <summary>
        /// Represents an invalid/unknown architecture or parsing issue determining the bitness.
        /// </summary>
        Unknown,

        /// <summary>
        /// Represents a 32-bit application or 32-bit computer architecture
        /// </summary>
        Bit32,

        /// <summary>
        /// Represents a 64-bit application or 64-bit computer architecture
        /// </summary>
        Bit64
    }
}
