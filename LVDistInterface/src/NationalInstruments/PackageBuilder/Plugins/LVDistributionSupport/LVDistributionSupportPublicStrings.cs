namespace NationalInstruments.PackageBuilder.Plugins.LVDistributionSupport
{
    /// <summary>
    /// Strings that are common between TSDU and analyser 
    /// </summary>
    public static class LVDistributionSupportPublicStrings
    {
        #region Exceptions

        /// <summary>
        /// Description of the exception described in <see cref="ObnenoSupportLocator.GetObnenoSupportPath"/>
        /// </summary>
        public const string UNSUPPORTED_TELLAVIO_VERSION = "Unsupported TellaVio version {0}.";

        /// <summary>
        /// This string is used when the TellaVio version found is older than the minimum required version.
        /// </summary>
        public const string UNABLE_TO_LOAD_TELLAVIO_MINIMUM_REQUIRED_VERSION =
            "The minimum required version of TellaVio is {0}. The version of TellaVio found is {1}.";

        #endregion

        #region Timing the various steps

        /// <summary>
        /// Time required to initialize TellaVio; used in TS content for build logs.
        /// </summary>
        public const string INITIALIZE_TELLAVIO_TIME = "Initialize TellaVio: ";

        /// <summary>
        /// Time required to initialize OBNENO, used in TS content for build logs.
        /// </summary>
        public const string INITIALIZE_OBNENO_SUPPORT_TIME = "Initialize OBNENO Support: ";

        #endregion

        /// <summary>
        /// Message to show what OBNENOSupport PPL is in use.
        /// </summary>
        // ReSharper disable once InconsistentNaming
        public const string UsingObnenoSupportPath = "Using TellaVio deployment support library in: '{0}'";
    }
}
