/*
 * A wizard step that, when its control is created, fetches the ASP project helper, the .NET
 * project helper, the class library loader and the shell from the service provider and throws a
 * ServiceException for any one that is missing. It then has the loader fill its class library
 * list, choosing how from whether a project exists and which helper accepts the active project.
 * The resulting list is published in the shared wizard settings under
 * SelectedClassLibrariesSetting and passed to a ClassLibraryStepControl for display. For an
 * existing project the Back and Next buttons are hidden before the step is shown.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.VisualStudio.TemplateWizard;
using NationalInstruments.MeasurementStudio.Interfaces80;
using NationalInstruments.MeasurementStudio.Interfaces86;
using NationalInstruments.MeasurementStudio.WizardFramework;
using Project = EnvDTE.Project;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET.Services
{
    /// <summary>
    /// Adds class libraries to the asp application.
    /// </summary>
    internal class ClassLibraryStep : WizardStep
    {
        #region Constructor

        /// <summary>
        /// Key in the shared wizard settings; it holds null from construction until CreateControl
        /// stores the loader's MStudioClassLibraries list under it.
        /// </summary>
        public const string SelectedClassLibrariesSetting = "SELECTED_CLASSLIBRARIES";

        /// <summary>
        /// Creates a new ClassLibraryStep instance.
        /// </summary>
        public ClassLibraryStep(IServiceProvider serviceProvider, Dictionary<string, object> wizardSettings, string helpKeyword, bool projectExists, SupportedProjectType projectType) : base(serviceProvider, wizardSettings, helpKeyword)
        {
            ParameterCheck.ValidateNotNull(serviceProvider, nameof(serviceProvider));
            ParameterCheck.ValidateNotNull(wizardSettings, nameof(wizardSettings));
            ParameterCheck.ValidateNotEmpty(helpKeyword, nameof(helpKeyword));
            ParameterCheck.ValidateEnum(projectType, nameof(projectType));

            _projectExists = projectExists;
            _projectType = projectType;
            // Clearing the key means a reader that looks before CreateControl runs gets null
            // rather than any value already in the dictionary.
            WizardSettings[SelectedClassLibrariesSetting] = null;
        }

        /// <summary>
        /// Creates a new ClassLibraryStep instance.
        /// </summary>
        public ClassLibraryStep(IServiceProvider serviceProvider, string applicationWizardType, Dictionary<string, object> wizardSettings, string helpKeyword, bool projectExists, SupportedProjectType projectType, object[] customParameters) : this(serviceProvider, wizardSettings, helpKeyword, projectExists, projectType)
        {
            ParameterCheck.ValidateNotEmpty(applicationWizardType, nameof(applicationWizardType));
            // Not validated and may be null; the step control reads it only when there is no
            // active project and it has at least two entries.
            _customParameters = customParameters;
            _applicationWizardType = applicationWizardType;
        }

        #endregion Constructor

        #region Wizard Step Overrides

        /// <summary>
        /// Gets the title of the class library step.
        /// </summary>
        public override string Title => Resources.ClassLibraryStep_Title;

        /// <summary>
        /// Gets the decription of the class library step.
        /// </summary>
        public override string Description => Resources.ClassLibraryStep_Description;

        /// <summary>
        /// Creates a class library step control.
        /// </summary>
        public override WizardStepControl CreateControl()
        {
            // All four services are checked before the Load handler is attached or the loader is
            // touched, so a missing service throws before any state changes.
            var projectHelper = GetService(typeof(IMsAspProjectHelper)) as IMsAspProjectHelper;
            if (projectHelper == null)
            {
                throw new ServiceException(typeof(IMsAspProjectHelper), PublicResources.RepairOrReinstallMeasurementStudio, ErrorType.InstallationError);
            }

            var dotNETProjectHelper = GetService(typeof(IMsDotNETProjectHelper)) as IMsDotNETProjectHelper;
            if (dotNETProjectHelper == null)
            {
                throw new ServiceException(typeof(IMsDotNETProjectHelper), PublicResources.RepairOrReinstallMeasurementStudio, ErrorType.InstallationError);
            }

            IMsDotNETClassLibraryLoader2008 loader = GetService(typeof(IMsDotNETClassLibraryLoader2008)) as IMsDotNETClassLibraryLoader2008;
            if (loader == null)
            {
                throw new ServiceException(typeof(IMsDotNETClassLibraryLoader2008), PublicResources.RepairOrReinstallMeasurementStudio, ErrorType.InstallationError);
            }

            var shellService = GetService(typeof(IMsShell)) as IMsShell;

            if (shellService == null)
            {
                throw new ServiceException(typeof(IMsShell), PublicResources.RepairOrReinstallMeasurementStudio, ErrorType.InstallationError);
            }

            // Once the dialog has loaded, the handler moves focus to this step's control.
            WizardDialog.Load += OnWizardDialogLoad;

            Project project = shellService.ActiveProject;

            // For a new project, or when there is no active project, the loader loads by project
            // type only. Otherwise the ASP helper is tried before the .NET helper, and each is
            // initialized with the project first. With the loader shown, libraries the project
            // already references are then initialized as checked. If neither helper supports the
            // project, Load is not called, and the list keeps whatever the loader already held.
            if (!_projectExists)
            {
                loader.Load(_projectType);
            }
            else if (project == null)
            {
                loader.Load(_projectType);
            }
            else if (projectHelper.SupportsProject(project))
            {
                projectHelper.Initialize(project);
                loader.Load(projectHelper);
            }
            else if (dotNETProjectHelper.SupportsProject(project))
            {
                dotNETProjectHelper.Initialize(project);
                loader.Load(dotNETProjectHelper);
            }

            // The step control is given the same list that is stored here, so any selection
            // changes it makes to those library objects are also seen through this setting.
            WizardSettings[SelectedClassLibrariesSetting] = loader.MStudioClassLibraries;

            // The object initializer sets ApplicationWizardType on the user control that the step
            // control's InitializeComponent has already created.
            var stepControl = new ClassLibraryStepControl {
                ClassLibrariesUserControl = {ApplicationWizardType = _applicationWizardType}
            };

            // The project may be null here. In that case the step control takes the target
            // framework from customParameters[1], splitting that string on '=' and reading the
            // part after it.
            stepControl.SetClassLibraries(loader.MStudioClassLibraries, project, _projectExists, _customParameters);
            return stepControl;
        }

        private void OnWizardDialogLoad(object sender, EventArgs e)
        {
            this.Control.Select();
        }

        public override void BeforeShow()
        {
            // For a new project the navigation buttons are left as they are.
            if (_projectExists)
            {
                WizardDialog.WizardBackButton.Visible = false;
                WizardDialog.WizardNextButton.Visible = false;
            }
        }

        #endregion Wizard Step Overrides

        #region Private Properties

        /// <summary>
        /// Gives private access to the base class's settings dictionary under the same name.
        /// </summary>
        private Dictionary<string, object> WizardSettings => base.WizardSettings;

        private string ClassLibrariesKey => SelectedClassLibrariesSetting;

        #endregion Private Properties

        #region Private Fields

        private bool _projectExists;

        private SupportedProjectType _projectType;

        private string _applicationWizardType;

        private readonly object[] _customParameters;

        #endregion Private Fields
    }
}
