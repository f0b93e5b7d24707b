using System.Collections.Generic;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    /// <summary>
    /// View model of a suite of products on installer media.
    /// </summary>
    public interface IMediaSuiteViewModel
    {
        /// <summary>
        /// Whether the suite is selected, or null if only some of its products are.
        /// </summary>
        bool? Selected { get; set; }

        /// <summary>
        /// Whether the suite can be selected.
        /// </summary>
        bool IsSelectable { get; set; }

        /// <summary>
        /// Path of the suite.
        /// </summary>
        string Path { get; }

        /// <summary>
        /// Name of the suite.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Short description of the suite.
        /// </summary>
        string ShortDescription { get; }

        /// <summary>
        /// Products contained in the suite.
        /// </summary>
        IList<IMediaProductViewModel> SuiteContents { get; }
    }
}
