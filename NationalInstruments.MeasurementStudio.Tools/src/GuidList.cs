using System;

namespace NationalInstruments.MeasurementStudio.Tools
{
    /// <summary>
    /// Helper class that exposes the GUIDs used by this package.
    /// </summary>
    static class GuidList
    {
        /// <summary>
        /// Must be the same value used in the package's Guid attribute and the command table, or
        /// the shell cannot match them.
        /// </summary>
        public const string packageString = "a932a819-d5d1-4c3c-af08-322ec0b6a10d";
        public const string cmdSetString = "7870acc3-e7ae-4b84-bac6-6af0b8bc2427";
        
        /// <summary>
        /// Parsed once from the string constants, so the string and Guid forms always agree.
        /// </summary>
        public static readonly Guid package = new Guid(packageString);
        public static readonly Guid cmdSet = new Guid(cmdSetString);
    };
}
