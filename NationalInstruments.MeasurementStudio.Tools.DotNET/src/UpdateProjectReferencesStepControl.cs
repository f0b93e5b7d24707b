/*
 * A wizard step that shows the user which project references can be updated, and returns the
 * choices they make. The constructor checks the project map, fills in the prompt texts, then calls
 * Populate. Populate turns each project's references into OutdatedProject and OutdatedReference
 * items inside the hosted WPF control. SelectedProjects later reads the checked items back into a
 * fresh dictionary, and DontDisplayAgain reports the checkbox.
 */
using NationalInstruments.MeasurementStudio.Tools.DotNET.WPFControls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET
{
    /// <summary>
    /// Summary description for UpdateProjectReferencesStepControl.
    /// </summary>
    class UpdateProjectReferencesStepControl : WizardFramework.WizardStepControl
    {
        const string SelectedProjectsSetting = "SELECTED_PROJECTS";

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Saved args
        /// </summary>
        private readonly List<ClassLibrary> _latestLibraries;
        /// <summary>
        /// Each project mapped to its candidate references, as given by the caller; only Populate
        /// reads it.
        /// </summary>
        private Dictionary<EnvDTE.Project, List<ReferenceInfo>> _projects;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="projects"></param>
        public UpdateProjectReferencesStepControl(Dictionary<EnvDTE.Project, List<ReferenceInfo>> projects, List<ClassLibrary> latestLibraries)
            : base()
        {
            // Populate iterates this map, so a null map is rejected here; latestLibraries is
            // stored without a check.
            ParameterCheck.ValidateNotNull(projects, "projects");

            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            _projects = projects;

            _latestLibraries = latestLibraries;

            // The platform newline is passed as the format argument, so the resource text can
            // break across lines.
            _promptLabel1.Text = string.Format(Resources.UpdateProjectReferencesStepControl_Prompt1, Environment.NewLine);
            _promptLabel2.Text = string.Format(Resources.UpdateProjectReferencesStepControl_Prompt2, Environment.NewLine);
            _promptCheckBox.Text = Resources.UpdateProjectReferencesStepControl_DontDisplayAgain;

            // Must follow InitializeComponent, because Populate adds items to the user control
            // created there.
            Populate();
        }

        private void Populate()
        {
            foreach (var project in _projects.Keys)
            {
                if (project != null)
                {
                    var outdatedProject = new OutdatedProject(project);
                    var outdatedReferences = _projects[project];
                    // A project whose reference list is null is skipped entirely.
                    if (outdatedReferences != null)
                    {
                        foreach (var outdatedReference in outdatedReferences)
                        {
                            // A reference is shown only if GetClassLibrary finds a match for it in
                            // the latest libraries; any other reference is dropped silently.
                            var classLibrary = ClassLibrary.GetClassLibrary(_latestLibraries, outdatedReference);
                            if (classLibrary != null)
                            {
                                var outdatedReferenceView = new OutdatedReference(outdatedProject, outdatedReference, classLibrary);
                                outdatedProject.OutdatedReferences.Add(outdatedReferenceView);
                            }
                        }
                        // A project is listed only if at least one reference survived. For
                        // example, if a project has three references and only one matches a
                        // library, it appears with that one reference; if none match, it is not
                        // shown at all.
                        if (outdatedProject.OutdatedReferences.Count > 0)
                        {
                            _updateProjectReferencesUserControl.OutdatedProjects.Add(outdatedProject);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Read live from the checkbox each time, so the caller sees the state at the moment it
        /// asks.
        /// </summary>
        public bool DontDisplayAgain
        {
            get
            {
                return _promptCheckBox.Checked;
            }
        }

        public Dictionary<EnvDTE.Project, List<ReferenceInfo>> SelectedProjects
        {
            get
            {
                var projects = new Dictionary<EnvDTE.Project, List<ReferenceInfo>>();

                foreach (var project in _updateProjectReferencesUserControl.OutdatedProjects)
                {
                    // IsChecked is a nullable bool, so a null (partly checked) project counts as
                    // selected along with fully checked ones.
                    if (project.IsChecked != false)
                    {
                        var references = new List<ReferenceInfo>();
                        foreach (var reference in project.OutdatedReferences)
                        {
                            if (reference.IsChecked != false)
                            {
                                references.Add(reference.ReferenceInfo);
                            }
                        }
                        // The project is added even when none of its references are checked,
                        // leaving an empty list.
                        projects.Add(project.Project, references);
                    }
                }

                return projects;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only designer components are released here; the child controls added in
            // InitializeComponent are left to the base Dispose.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._promptLabel2 = new System.Windows.Forms.Label();
            this._promptCheckBox = new System.Windows.Forms.CheckBox();
            this._promptLabel1 = new System.Windows.Forms.Label();
            this.elementHost = new System.Windows.Forms.Integration.ElementHost();
            this._updateProjectReferencesUserControl = new NationalInstruments.MeasurementStudio.Tools.DotNET.WPFControls.UpdateProjectReferencesUserControl();
            this.SuspendLayout();
            // 
            // _promptLabel2
            // 
            this._promptLabel2.AutoSize = true;
            this._promptLabel2.Location = new System.Drawing.Point(9, 232);
            this._promptLabel2.Name = "_promptLabel2";
            this._promptLabel2.Size = new System.Drawing.Size(35, 13);
            this._promptLabel2.TabIndex = 9;
            this._promptLabel2.Text = "label1";
            // 
            // _promptCheckBox
            // 
            this._promptCheckBox.AutoSize = true;
            this._promptCheckBox.Location = new System.Drawing.Point(12, 253);
            this._promptCheckBox.Name = "_promptCheckBox";
            this._promptCheckBox.Size = new System.Drawing.Size(113, 17);
            this._promptCheckBox.TabIndex = 8;
            this._promptCheckBox.Text = "_promptCheckBox";
            this._promptCheckBox.UseVisualStyleBackColor = true;
            // 
            // _promptLabel1
            // 
            this._promptLabel1.AutoSize = true;
            this._promptLabel1.Location = new System.Drawing.Point(9, -1);
            this._promptLabel1.Name = "_promptLabel1";
            this._promptLabel1.Size = new System.Drawing.Size(35, 13);
            this._promptLabel1.TabIndex = 7;
            this._promptLabel1.Text = "label1";
            // 
            // elementHost
            // 
            this.elementHost.Location = new System.Drawing.Point(12, 15);
            this.elementHost.Name = "elementHost1";
            this.elementHost.Size = new System.Drawing.Size(645, 214);
            this.elementHost.TabIndex = 10;
            this.elementHost.Text = "elementHost1";
            this.elementHost.Child = this._updateProjectReferencesUserControl;
            // 
            // UpdateProjectReferencesStepControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.elementHost);
            this.Controls.Add(this._promptLabel2);
            this.Controls.Add(this._promptCheckBox);
            this.Controls.Add(this._promptLabel1);
            this.Name = "UpdateProjectReferencesStepControl";
            this.Size = new System.Drawing.Size(660, 275);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.Windows.Forms.Label _promptLabel2;
        private System.Windows.Forms.CheckBox _promptCheckBox;
        private System.Windows.Forms.Label _promptLabel1;
        private System.Windows.Forms.Integration.ElementHost elementHost;
        private NationalInstruments.MeasurementStudio.Tools.DotNET.WPFControls.UpdateProjectReferencesUserControl _updateProjectReferencesUserControl;
    }
}
