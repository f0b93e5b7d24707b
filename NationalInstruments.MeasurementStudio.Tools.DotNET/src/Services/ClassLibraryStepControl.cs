using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using NationalInstruments.MeasurementStudio.Interfaces80;
using NationalInstruments.MeasurementStudio.Tools.DotNET.WPFControls;
using NationalInstruments.MeasurementStudio.WizardFramework;
using Project = EnvDTE.Project;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET.Services
{
    /// <summary>
    /// Summary description for ClassLibraryStepControl.
    /// </summary>
    internal class ClassLibraryStepControl : WizardStepControl
    {
        #region Public Methods

        private const int NumberOfTabItems = 1;
        private System.Windows.Forms.Integration.ElementHost _wpfElementHost;

        /// <summary>
        /// Initializes the step control.
        /// </summary>
        public ClassLibraryStepControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Sets the class libraries to show that are supported by the project.
        /// </summary>
        public void SetClassLibraries(List<IMsDotNETClassLibrary> classLibraries, Project project, bool projectExists, object[] customParameters)
        {
            ParameterCheck.ValidateNotNull(classLibraries, nameof(classLibraries));

            // The target framework is read from the second custom parameter only when there is no
            // project, for example in a "key=version" form such as "$targetframeworkversion$=4.5"
            // yielding 4.5.
            if (_classLibrariesUserControl != null && project == null && customParameters != null && customParameters.Length >= 2)
            {
                // A parameter without '=', a non-string parameter, or a text that is not a valid
                // version throws here.
                _classLibrariesUserControl._projectTargetFramework = new System.Version((customParameters[1] as string)?.Split('=')[1]);
            }

            // This call is made even when the earlier guard skipped because the field was null.
            _classLibrariesUserControl.SetClassLibraries(classLibraries, project, projectExists);
        }

        /// <summary>
        /// Cleans up any allocated resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (null != components))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion Public Methods

        #region Public Properties

        /// <summary>
        /// Gets the class libraries user control for the step control.
        /// </summary>
        public ClassLibrariesUserControl ClassLibrariesUserControl => _classLibrariesUserControl;

        #endregion Public Properties

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._wpfElementHost = new System.Windows.Forms.Integration.ElementHost();
            this._classLibrariesUserControl = new ClassLibrariesUserControl();
            this.SuspendLayout();
            // 
            // _wpfElementHost
            // 
            this._wpfElementHost.Dock = System.Windows.Forms.DockStyle.Fill;
            this._wpfElementHost.Location = new System.Drawing.Point(0, 0);
            this._wpfElementHost.Name = "_wpfElementHost";
            this._wpfElementHost.Size = new System.Drawing.Size(200, 200);
            this._wpfElementHost.TabIndex = 0;
            this._wpfElementHost.Text = "_wpfElementHost";
            this._wpfElementHost.Child = this._classLibrariesUserControl;
            this.Controls.Add(this._wpfElementHost);
            // 
            // ClassLibraryStepControl
            // 
            this.Name = "DotNETComponentStepWindow";
            this.Size = new System.Drawing.Size(499, 256);
            this.ResumeLayout(false);
        }

        #endregion Component Designer generated code

        #region Private Fields

        /// <summary>
        /// Created in InitializeComponent and hosted inside the WPF ElementHost, so it is never
        /// null after construction.
        /// </summary>
        private ClassLibrariesUserControl _classLibrariesUserControl;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private Container components = null;

        #endregion Private Fields
    }
}
