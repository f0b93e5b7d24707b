using System.ComponentModel;
using Microsoft.VisualStudio.Shell;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET
{
    /// <summary>
    /// Measurement Studio project options for Visual Studio
    /// </summary>
    public class Options : DialogPage
    {
        /// <summary>
        /// Specifies the category for the settings with Visual Studio
        /// </summary>
        public const string OptionsMainCategoryMStudio = "Measurement Studio";

        /// <summary>
        /// Specifies the category for the settings with Visual Studio
        /// </summary>
        public const string OptionsMainPageName = "Project Options";

        /// <summary>
        /// Specifies the category for the settings with Visual Studio
        /// </summary>
        public const string OptionCategoryName = "Project Options";


        /// <summary>
        /// Automatically update Measurment Studio references.
        /// </summary>
        public const string AutomaticallyUpdateProjectsDisplayName = "Automatically Update Projects";

        /// <summary>
        /// Description for Automatically update Measurment Studio references option.
        /// </summary>
        public const string AutomaticallyUpdateProjectsDisplayDiscription = "Specifies whether to automatically update licensing in projects.";


        /// <summary>
        /// Automatically update Web.config in web project
        /// </summary>
        public const string AutoUpdateWebConfigDisplayName = "Automatically Update ASP.NET Projects";

        /// <summary>
        /// Description for Automatically update Web.config in web projects option
        /// </summary>
        public const string AutoUpdateWebConfigDisplayDiscription = "Specifies whether to automatically update web.config files in ASP.NET projects.";

        /// <summary>
        /// Automatically add dependent references.
        /// </summary>
        public const string AddDependentReferencesDisplayName = "Automatically Add Dependent References";

        /// <summary>
        /// Description for automatically add dependent references option
        /// </summary>
        public const string AddDependentReferencesDisplayDiscription = "Specifies whether to automatically add any dependent references to a project when adding a Measurement Studio reference.";


        /// <summary>
        /// Changes tip to displayed regarding updating the project after outdated references are found
        /// </summary>
        public const string UpdateOutdatedReferencesDisplayName = "Update Outdated References";

        /// <summary>
        /// Description for Changes tip to displayed regarding updating the project after outdated references are found option
        /// </summary>
        public const string UpdateOutdatedReferencesDisplayDiscription = "Specifies whether to check for outdated Measurement Studio references and display a prompt to update a project when outdated references are found.";

        /// <summary>
        /// Checked - Update all projects
        /// Unchecked - You will be prompted to update licensing in projects
        /// </summary>
        [Category(OptionCategoryName)]
        [DisplayName(AutomaticallyUpdateProjectsDisplayName)]
        [Description(AutomaticallyUpdateProjectsDisplayDiscription)]
        public bool AutomaticallyUpdateProjects
        {
            // The backing field is static, so every Options instance reads and writes the same
            // value within the process.
            get { return _automaticallyUpdateProjects; }
            set { _automaticallyUpdateProjects = value; }
        }
        /// <summary>
        /// Defaults to true, so licensing is updated automatically until the user turns this off.
        /// </summary>
        private static bool _automaticallyUpdateProjects = true;

        /// <summary>
        /// Checked -  Add dependent references any time a Measurement Studio dll is added
        /// Unchecked - Manually declare dependent references
        /// </summary>
        [Category(OptionCategoryName)]
        [DisplayName(AddDependentReferencesDisplayName)]
        [Description(AddDependentReferencesDisplayDiscription)]
        public bool AddDependentReferences
        {
            // This is shared statically like the other options, so a change made through one page
            // instance is visible to all of them.
            get { return _addDependentReferences; }
            set { _addDependentReferences = value; }
        }
        /// <summary>
        /// Defaults to true, so dependent references are added automatically until the user turns
        /// this off.
        /// </summary>
        private static bool _addDependentReferences = true;

        /// <summary>
        /// Checked - Automatically update web.config in web projects
        /// Uncecked - You will be prompted to update web.config in web projects
        /// </summary>
        [Category(OptionCategoryName)]
        [DisplayName(AutoUpdateWebConfigDisplayName)]
        [Description(AutoUpdateWebConfigDisplayDiscription)]
        public bool AutoUpdateWebConfig
        {
            // The static backing field means this setting applies process-wide, not per project.
            get { return _autoUpdateWebConfig; }
            set { _autoUpdateWebConfig = value; }
        }

        /// <summary>
        /// Defaults to true, so web.config is updated automatically until the user turns this off.
        /// </summary>
        private static bool _autoUpdateWebConfig = true;

        /// <summary>
        /// Checked - Measurement Studio will check to see if there are outdated Measement Studio references and
        /// display a prompt if the application should update the project.
        /// Unchecked - No checking will take place.
        /// </summary>
        [Category(OptionCategoryName)]
        [DisplayName(UpdateOutdatedReferencesDisplayName)]
        [Description(UpdateOutdatedReferencesDisplayDiscription)]
        public bool UpdateOutdatedReferences
        {
            // When this is false, no outdated-reference check runs, so no update prompt is shown.
            get { return _updateOutdatedReferences; }
            set { _updateOutdatedReferences = value; }
        }
        /// <summary>
        /// Defaults to true, so the outdated-reference check is on until the user turns it off.
        /// </summary>
        private static bool _updateOutdatedReferences = true;
    }
}
