// Helper class holding the GUID for the package and command set.
using System;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET
{
    /// <summary>
    /// Contains the GUIDs of the package, its command set and the assistant framework component.
    /// </summary>
    internal static class GuidList
    {
        /// <summary>
        /// The string forms are consts so they can be used in attributes; the Guid fields hold the
        /// parsed values for runtime use.
        /// </summary>
        public const string packageString = "12cacf08-7a6a-48f5-9091-4a778ab4ba5f";
        public const string cmdSetString = "961419c8-d7d7-4b2d-b7fa-a4a825410ee5";
        public const string assistantFrameworkComponentString = "0C832FD3-A91F-402c-A7DB-308A0B523B4E";

        public static readonly Guid package = new Guid(packageString);
        public static readonly Guid cmdSet = new Guid(cmdSetString);
        public static readonly Guid assistantFrameworkComponent = new Guid(assistantFrameworkComponentString);
    }
}
