/*
 * A wizard step that lets the user pick which ASP.NET projects and outdated references to update.
 * The constructor keeps the map of projects to outdated references and the list of latest class
 * libraries. CreateControl passes both, plus this step's help keyword, to the step control that
 * builds the selectable list. BeforeShow hides Back and Next and relabels Finish, so the dialog
 * can only finish from here. SaveWizardSettings then copies the user's choice from that control
 * into the shared wizard settings.
 */
using System;
using System.Collections.Generic;
using EnvDTE;
using NationalInstruments.MeasurementStudio.WizardFramework;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET
{
    internal class UpdateAspProjectReferencesStep : WizardStep
    {
        private const string FinishButtonText = "Update";
        private const string UpdateProjectReferencesHelpKeyword = "FUpgradeASPNET";

        /// <summary>
        /// This is the key under which SaveWizardSettings stores the selection; readers of the
        /// wizard settings look it up by this name.
        /// </summary>
        public const string SelectedProjectsSetting = "SELECTED_PROJECTS";

        private Dictionary<Project, List<AspReferenceInfo>> _projects;
        private readonly List<ClassLibrary> _latestLibraries;

        public UpdateAspProjectReferencesStep(IServiceProvider serviceProvider, Dictionary<string, object> wizardSettings, Dictionary<Project, List<AspReferenceInfo>> projects, List<ClassLibrary> latestLibraries)
            : base(serviceProvider, wizardSettings, UpdateProjectReferencesHelpKeyword)
        {    
            ParameterCheck.ValidateNotNull(serviceProvider, "serviceProvider");
            ParameterCheck.ValidateNotNull<string, object>(wizardSettings, "wizardSettings");
            ParameterCheck.ValidateNotNull<Project, List<AspReferenceInfo>>(projects, "projects");
            _projects = projects;
            _latestLibraries = latestLibraries;
        }

        public override string Title => Resources.UpdateAspProjectReferencesStep_Title;

        public override string Description => Resources.UpdateAspProjectReferencesStep_Description;

        public override WizardStepControl CreateControl() 
        {
            return new UpdateAspProjectReferencesStepControl(_projects, _latestLibraries, UpdateProjectReferencesHelpKeyword);
        }

        public override void BeforeShow()
        {
            WizardDialog.WizardBackButton.Visible = false;
            WizardDialog.WizardNextButton.Visible = false;
            WizardDialog.WizardFinishButton.Text = FinishButtonText;
        }

        public override void SaveWizardSettings()
        {
            // Control is expected to be the UpdateAspProjectReferencesStepControl built by
            // CreateControl.
            var control = Control as UpdateAspProjectReferencesStepControl;
            // This stores a freshly built map of only the checked projects and references, not the
            // original _projects.
            WizardSettings[SelectedProjectsSetting] = control.SelectedProjects;
        }   

        /// <summary>
        /// This reads the "don't display again" checkbox on the control built by CreateControl.
        /// </summary>
        public bool DontDisplayAgain => (Control as UpdateAspProjectReferencesStepControl).DontDisplayAgain;
   }
}
