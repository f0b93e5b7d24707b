using System;

namespace NationalInstruments.Internal
{
    /// <summary>
    /// Holds the version information of this assembly.
    /// </summary>
    internal class MStudioAssemblyInfo
    {
        public const string VersionYear = "2019";
        public const short MajorVersion = 19;
        public const short MinorVersion = 0;
        public const short MaintVersion = 1;
        internal const int BuildVersion = 49152;
        public const string Version = "19.0.1.49152";

        internal static readonly DateTime StartDate = new DateTime(2018, 9, 24);
        internal static readonly DateTime ExpireDate = new DateTime(2019, 7, 31);

        /// <summary>
        /// Gets whether the current date lies outside the beta period.
        /// </summary>
        /// <returns>True if the beta has expired or not yet started.</returns>
        public static bool IsBetaExpired()
        {
            DateTime now = DateTime.Now;
            return now >= ExpireDate || now < StartDate;
        }
    }
}
