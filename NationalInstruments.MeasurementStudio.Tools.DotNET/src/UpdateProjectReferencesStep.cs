/*
 * A wizard step that lets the user pick which projects and outdated references to update. It
 * mirrors UpdateAspProjectReferencesStep, but its map holds ReferenceInfo lists and its control
 * gets no help keyword. CreateControl passes the projects and latest libraries to the step
 * control. BeforeShow hides Back and Next and relabels Finish. SaveWizardSettings stores the
 * control's selection in the shared wizard settings.
 */
using System;
using System.Collections.Generic;
using EnvDTE;
using NationalInstruments.MeasurementStudio.WizardFramework;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET
{
    internal class UpdateProjectReferencesStep : WizardStep
    {
      private const string FinishButtonText = "Update";
      private const string UpdateProjectReferencesHelpKeyword = "FUpgradeNET";

      /// <summary>
      /// This key matches the one the ASP.NET step uses, so a reader of the settings finds either
      /// step's selection under the same name.
      /// </summary>
      public const string SelectedProjectsSetting = "SELECTED_PROJECTS";

      private Dictionary<Project, List<ReferenceInfo>> _projects;
      private readonly List<ClassLibrary> _latestLibraries;
      public UpdateProjectReferencesStep(IServiceProvider serviceProvider, Dictionary<string, object> wizardSettings, Dictionary<Project, List<ReferenceInfo>> projects, List<ClassLibrary> latestLibraries)
         : base(serviceProvider, wizardSettings, UpdateProjectReferencesHelpKeyword)
      {
         ParameterCheck.ValidateNotNull(serviceProvider, "serviceProvider");
            ParameterCheck.ValidateNotNull<string, object>(wizardSettings, "wizardSettings");
            ParameterCheck.ValidateNotNull<Project, List<ReferenceInfo>>(projects, "projects");
            _projects = projects;
            _latestLibraries = latestLibraries;
        }

        public override string Title => Resources.UpdateProjectReferencesStep_Title;

        public override string Description => Resources.UpdateProjectReferencesStep_Description;

        public override WizardStepControl CreateControl() 
        {
            return new UpdateProjectReferencesStepControl(_projects, _latestLibraries);
        }

        public override void BeforeShow()
        {
            WizardDialog.WizardBackButton.Visible = false;
            WizardDialog.WizardNextButton.Visible = false;
            WizardDialog.WizardFinishButton.Text = FinishButtonText;
        }

        public override void SaveWizardSettings()
        {
            var control = Control as UpdateProjectReferencesStepControl;
            // This stores only the checked projects and references, as built by the control.
            WizardSettings[SelectedProjectsSetting] = control.SelectedProjects;
        }   

        /// <summary>
        /// This reads the "don't display again" checkbox on the control built by CreateControl.
        /// </summary>
        public bool DontDisplayAgain => (Control as UpdateProjectReferencesStepControl).DontDisplayAgain;
   }
}
