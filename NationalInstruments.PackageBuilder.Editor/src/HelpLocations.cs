namespace NationalInstruments.PackageBuilder.Editor
{
    /// <summary>
    /// Utility class for the relative path of the help files
    /// </summary>
    public class HelpLocations
    {
        /// <summary>
        /// Help document for Release Notes
        /// </summary>
        public const string ReleaseNotesHelp = @"..\Documentation\ReleaseNotes.htm";

        /// <summary>
        /// Help document for Getting Started with Installer Builder
        /// </summary>
        public const string GettingStartedWithInstallerBuilderHelp = @"..\Documentation\getting_started.htm";

        /// <summary>
        /// Help document for Getting Instruments
        /// </summary>
        public const string GettingInstrumentsHelp = @"..\Documentation\getting_instruments.htm";


        /// <summary>
        /// Help document for Organizing a New Application
        /// </summary>
        public const string OrganizingANewApplicationHelp = @"organizing_a_new_application.htm";

        /// <summary>
        /// Help document for InputPane
        /// </summary>
        public const string InputPaneHelp = @"input_pane_pl.htm";

        /// <summary>
        /// Help document for DistributionsPane
        /// </summary>
        public const string DistributionsPaneHelp = @"distributions_pane_pl.htm";

        /// <summary>
        /// Help document for DistributionEditorPane
        /// </summary>
        public const string DistributionEditorPaneHelp = @"distribution_editor_pane_pl.htm";
    }
}
