// Helper class holding the GUIDs of the package and its command set.
using System;

namespace NationalInstruments.MeasurementStudio.Tools.ParameterAssistant
{
    /// <summary>
    /// Contains the GUIDs of the package and its command set.
    /// </summary>
    internal static class GuidList
    {
        /// <summary>
        /// The string forms are consts so they can be used in attributes; the Guid fields hold the
        /// parsed values for runtime use.
        /// </summary>
        public const string packageString = "2b1b3c5e-6f0d-4c43-9a3e-5d7e0f4a8c61";
        public const string cmdSetString = "7c4e1f2a-93b8-4d5c-8e6f-1a2b3c4d5e6f";

        public static readonly Guid package = new Guid(packageString);
        public static readonly Guid cmdSet = new Guid(cmdSetString);
    }
}
