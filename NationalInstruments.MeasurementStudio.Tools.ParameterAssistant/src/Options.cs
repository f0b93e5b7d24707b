using System.ComponentModel;
using Microsoft.VisualStudio.Shell;

namespace NationalInstruments.MeasurementStudio.Tools.ParameterAssistant
{
    /// <summary>
    /// Parameter assistant options for Visual Studio.
    /// </summary>
    public class Options : DialogPage
    {
        /// <summary>
        /// Specifies the category for the settings with Visual Studio.
        /// </summary>
        public const string OptionsMainCategory = "Measurement Studio";

        /// <summary>
        /// Specifies the page name for the settings with Visual Studio.
        /// </summary>
        public const string OptionsMainPageName = "Parameter Assistant";

        private bool _automaticallyUpdateFilter = true;

        /// <summary>
        /// Gets or sets whether the filter follows the references of the active project.
        /// </summary>
        [Category(OptionsMainPageName)]
        [DisplayName("Automatically Update Filter")]
        [Description("Specifies whether the parameter assistant filter is updated from the references of the active project.")]
        public bool AutomaticallyUpdateFilter
        {
            get { return _automaticallyUpdateFilter; }
            set { _automaticallyUpdateFilter = value; }
        }
    }
}
