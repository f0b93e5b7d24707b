using System.ComponentModel;

namespace NationalInstruments.MeasurementStudio.Tools
{
    /// <summary>
    /// Represents the Measurement Studio Visual Studio options.
    /// </summary>
    public class Options : Microsoft.VisualStudio.Shell.DialogPage
    {
        /// <summary>
        /// Holds the Measurement Studio Options category.
        /// </summary>
        public const string OptionsMainCategoryMStudio = "NI Measurement Studio";

        /// <summary>
        /// Holds the Measurement Studio Main page name.
        /// </summary>
        public const string OptionsMainPageName = "General";

        /// <summary>
        /// Defaults to false until the settings store loads a saved value.
        /// </summary>
        private bool _showActivationStartupDialog;

        #region StartupDialog option
        /// <summary>
        /// Holds the name of the group that these options are attached to.
        /// </summary>
        public const string OptionCategoryName = "Misc";

        /// <summary>
        /// Holds the display description of the ShowActivationStartupDialog option.
        /// </summary>
        public const string ShowActivationStartupDialogDisplayDiscription = "Specifies whether to run the Measurement Studio activation process when Visual Studio launches. Set this option to false to prevent an activation"
            + " dialog on startup";

        /// <summary>
        /// Holds the display name of the ShowActivationStartupDialog option.
        /// </summary>
        public const string ShowActivationStartupDialogDisplayName = "Run Activation On Startup";

        /// <summary>
        /// Gets or sets whether the activation startup dialog should be displayed.
        /// </summary>
        [ Category(OptionCategoryName),
        DisplayName( ShowActivationStartupDialogDisplayName),
        Description( ShowActivationStartupDialogDisplayDiscription)]
        public bool ShowActivationStartupDialog
        {
            // The DialogPage saves and loads this public property, so renaming it loses users'
            // stored values.
            get
            {
                return _showActivationStartupDialog;
            }

            set
            {
                // Saved to the settings store by the DialogPage base class, not here.
                _showActivationStartupDialog = value;
            }
        }
        #endregion
    }
}
