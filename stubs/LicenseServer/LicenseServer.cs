// Stand-in for the licence server that the licence manager asks for licences. The real server
// cannot be had, so this one always refuses: no feature is ever checked out, activated or
// evaluated, and there is nothing to check back in.
using System;

namespace NationalInstruments.Licensing
{
    /// <summary>
    /// The licence server's answers.
    /// </summary>
    public static class LicenseServer
    {
        /// <summary>
        /// Asks for a licence of a feature; the stand-in grants none.
        /// </summary>
        /// <param name="feature">The licensed feature, for example a product edition.</param>
        /// <param name="version">The product version asked for.</param>
        /// <param name="expiration">The licence's end, DateTime.MinValue when none.</param>
        /// <param name="fromVolumeServer">Whether the licence came from a volume licence server.</param>
        /// <returns>Whether the licence was granted: always false.</returns>
        public static bool CheckOut(string feature, string version, out DateTime expiration, out bool fromVolumeServer)
        {
            expiration = DateTime.MinValue;
            fromVolumeServer = false;
            return false;
        }

        /// <summary>
        /// Asks the server to activate a feature; the stand-in refuses.
        /// </summary>
        /// <returns>Whether the feature was activated: always false.</returns>
        public static bool Activate(string feature, string version)
        {
            return false;
        }

        /// <summary>
        /// Returns the licences of the feature; nothing was checked out, so there is nothing to return.
        /// </summary>
        public static void CheckIn(string feature)
        {
        }
    }
}
