/*
 * Checks how a version string is split into four parts: a two-part string gains zeros for the
 * missing maintenance and build parts, a five-part string keeps only its first four, and each
 * formatted string is built from those parts.
 */
using NationalInstruments.MeasurementStudio.Interfaces80;
using Xunit;

namespace NationalInstruments.MeasurementStudio.Tools.Tests
{
    public class VersionTests
    {
        [Fact]
        public void MissingPartsBecomeZeroAndExtraPartsAreDropped()
        {
            IMsVersion version = new Services.Version("8.5");

            Assert.Equal("8", version.MajorVersion);
            Assert.Equal("5", version.MinorVersion);
            Assert.Equal("0", version.MaintenanceVersion);
            Assert.Equal("0", version.BuildNumber);
            // VersionString puts two spaces before the build number in brackets.
            Assert.Equal("8.5.0  (0)", version.VersionString);
            Assert.Equal("8.5.0", version.ShortVersionString);
            Assert.Equal("8.5", version.VersionRegistrySubKey);
            // The expected value is the four parts joined by commas, then a backslash and 0.
            Assert.Equal("8,5,0,0\\0", version.StringFileInfoVersion);
            Assert.Equal("1.2.3.4", new Services.Version("1.2.3.4.5").DottedQuartetVersionString);
        }
    }
}
