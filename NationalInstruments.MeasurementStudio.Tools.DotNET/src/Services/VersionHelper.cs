/*
 * Converts a target framework, given either as a moniker string or as a packed integer, into a
 * Version.
 */
using System;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET.Services
{
    internal static class VersionHelper
    {
        internal static Version GetFrameworkVersion(string targetFrameworkString)
        {
            Version targetFrameworkVersion = new Version();
            // Strips the moniker prefix and parses the rest, so ".NETFramework,Version=v4.5" gives
            // 4.5; on a parse failure TryParse returns null.
            Version.TryParse(targetFrameworkString.Replace(".NETFramework,Version=v", string.Empty), out targetFrameworkVersion);

            return targetFrameworkVersion;
        }

        internal static Version GetFrameworkVersion(int encodedTargetFramework)
        {
            int major = (encodedTargetFramework & 0x7FFF0000) >> 16;
            int minor = (encodedTargetFramework & 0x7000FF00) >> 8;
            int build = encodedTargetFramework & 0x700000FF;

            Version version = null;
            // A zero middle byte gives a two-part major.build version, so 0x00040005 gives 4.5;
            // otherwise minor becomes the third part.
            if(minor == 0)
            {
                version = new Version(major, build);
            }
            else
            {
                version = new Version(major, build, minor);
            }

            return version;
        }
    }
}
