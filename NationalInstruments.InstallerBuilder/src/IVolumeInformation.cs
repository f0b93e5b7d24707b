using System;

namespace NationalInstruments.InstallerBuilder
{
    /// <summary>
    /// Provides access to a set of read-only properties that describe a distribution volume.
    /// </summary>
    public interface IVolumeInformation // Associates volume id to volume info
    {
        /// <summary>
        /// Gets the distribution volume label.
        /// </summary>
        string Label {get;}

        /// <summary>
        /// Gets the distribution volume size in megabytes.
        /// </summary>
        UInt32 ActualMediaSizeInMegaBytes {get;}
    }
}
