using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    /// <summary>
    /// Pairs a package section name with the text used to display it.
    /// </summary>
    public sealed class PackageCategory
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="sectionValue">The name of the section.</param>
        /// <param name="displayText">The friendly name used to display the section name.</param>
        public PackageCategory(string sectionValue, string displayText)
        {
            // Both values are stored exactly as given, including null.
            SectionValue = sectionValue;
            DisplayText = displayText;
        }

        /// <summary>
        /// The section name.
        /// </summary>
        public string SectionValue { get; }

        /// <summary>
        /// The text to be displayed for the section.
        /// </summary>
        public string DisplayText { get; }
    }
}
