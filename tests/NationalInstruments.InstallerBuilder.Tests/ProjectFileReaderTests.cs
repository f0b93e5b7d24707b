/*
 * Checks how the installer builder reads saved project XML back into objects. Node parses each
 * fragment, and ProjectFileReader.Deserialize or LoadObjectFromXml reads it. The tests compare the
 * results with the expected shared instances and values, and check two strings read from the
 * embedded resources.
 */
using System.Xml;
using NationalInstruments.InstallerBuilder.Internal;
using NationalInstruments.InstallerBuilder.Resources;
using Xunit;

namespace NationalInstruments.InstallerBuilder.Tests
{
    public class ProjectFileReaderTests
    {
        /// <summary>
        /// Returns the root element of a fresh document, which is the input shape the readers take.
        /// </summary>
        private static XmlNode Node(string xml)
        {
            var document = new XmlDocument();
            document.LoadXml(xml);
            return document.DocumentElement;
        }

        [Fact]
        public void SavedNamesOfOperatingSystemsAndDotNetVersionsLoadBackAsTheirValues()
        {
            // Deserialize maps each saved display name to its value; Assert.Same shows the result
            // is the shared static instance, not an equal copy.
            var condition = (InstallerLaunchCondition)ProjectFileReader.Deserialize(
                Node("<LaunchCondition><MaximumOperatingSystem>Windows 8</MaximumOperatingSystem>"
                     + "<MinimumOperatingSystem>Windows 7</MinimumOperatingSystem>"
                     + "<MinimumDotNetVersion>.NET Framework 4.0</MinimumDotNetVersion></LaunchCondition>"),
                typeof(InstallerLaunchCondition));

            Assert.Same(SupportedOperatingSystem.Windows7, condition.MinimumOperatingSystem);
            Assert.Same(SupportedOperatingSystem.Windows8, condition.MaximumOperatingSystem);
            Assert.Same(SupportedDotNetVersion.DotNetVersion40, condition.MinimumDotNetVersion);

            // A None maximum means no upper bound, set as loading sets it.
            condition.MaximumOperatingSystem = SupportedOperatingSystem.None;
            // Building a condition with None as its maximum keeps None.
            Assert.Same(SupportedOperatingSystem.None, new InstallerLaunchCondition(SupportedOperatingSystem.Windows7, SupportedOperatingSystem.None, SupportedDotNetVersion.DotNetVersion40).MaximumOperatingSystem);
        }

        [Fact]
        public void UnknownSavedNameIsRejected()
        {
            // "Windows 95" matches no supported system, so reading stops with ArgumentException.
            Assert.Throws<System.ArgumentException>(() => ProjectFileReader.Deserialize(
                Node("<LaunchCondition><MinimumOperatingSystem>Windows 95</MinimumOperatingSystem></LaunchCondition>"),
                typeof(InstallerLaunchCondition)));
        }

        [Fact]
        public void ThePatchsRequiredProductLoadsBackItsMessageAndTakesALowerVersion()
        {
            var product = new RequiredProductForPatch();
            product.LoadObjectFromXml(Node("<RequiredProduct><Message>Install the runtime first.</Message><Version>2.0</Version></RequiredProduct>"));

            Assert.Equal("Install the runtime first.", product.Message);
            // Version 1.5 is below the 2.0 just loaded, and it is kept as given.
            product.Version = new System.Version(1, 5);
            Assert.Equal(new System.Version(1, 5), product.Version);
        }

        [Fact]
        public void ResourcesTheInstallerReadsAreEmbedded()
        {
            Assert.Equal("Setup.exe", Resource.InstallerExecutableName);
            Assert.Equal("Insert Disk {0}", Resource.DiskPrompt);
        }
    }
}
