/*
 * Exception that carries both the required minimum version and the version found. Both go into the
 * message and are kept as properties, so callers can read them without parsing text.
 */
using System;

namespace LVDistInterface.Exceptions
{
    public class MinimumTellavioVersionNotFoundException : Exception
    {
        public Version MinimumVersion { get; }
        public Version FoundVersion { get; }

        public MinimumTellavioVersionNotFoundException(Version minimumVersion, Version foundVersion)
            : base(
                $"The minimum required version of TellaVio is {minimumVersion}. The version of TellaVio found is {foundVersion}.")
        {
            MinimumVersion = minimumVersion;
            FoundVersion = foundVersion;
        }
    }
}
