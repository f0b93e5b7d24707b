/*
 * A wizard page that lists ASP.NET projects with outdated assembly references so the user can
 * choose which to update. The constructor fills the prompt text from resources and wires the help
 * link. Populate then pairs each project's outdated references with the latest class library of
 * the same assembly name and adds projects with at least one match to a hosted WPF control.
 * SelectedProjects later reads that WPF control's check states back into a project-to-references
 * map. DontDisplayAgain exposes the checkbox.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using EnvDTE;
using NationalInstruments.MeasurementStudio.Interfaces80;
using NationalInstruments.MeasurementStudio.Tools.DotNET.WPFControls;
using NationalInstruments.MeasurementStudio.WizardFramework;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET
{
    internal class UpdateAspProjectReferencesStepControl : WizardStepControl
    {
        private const string SelectedProjectsSetting = "SELECTED_PROJECTS";

        private Dictionary<Project, List<AspReferenceInfo>> _projects;
        private readonly List<ClassLibrary> _latestLibraries;

        private string _helpKeyword;
        private bool _containsBinReferences;

        private IContainer components;
        private Label _promptLabel2;
        private CheckBox _promptCheckBox;
        private Label _promptLabel1;
        private Label _promptLabel3;
        private PictureBox _promptPictureBox;
        private Label _promptLabel4;
        private LinkLabel _promptLinkLabel;
        private Label _promptLabel5;
        private ElementHost elementHost1;
        private UpdateProjectReferencesUserControl _updateProjectReferencesUserControl;

        public UpdateAspProjectReferencesStepControl(
           Dictionary<Project, List<AspReferenceInfo>> projects,
           List<ClassLibrary> latestLibraries,
           string helpKeyword)
        {
            ParameterCheck.ValidateNotNull<Project, List<AspReferenceInfo>>(projects, "projects");
            ParameterCheck.ValidateNotNull(helpKeyword, "helpKeyword");

            // InitializeComponent has to run first because the lines below set properties on the
            // controls it creates.
            InitializeComponent();

            _projects = projects;
            _latestLibraries = latestLibraries;
            _helpKeyword = helpKeyword;

            // Environment.NewLine is passed as the format argument so the resource text can place
            // line breaks through its placeholder.
            _promptLabel1.Text = String.Format(Resources.UpdateAspProjectReferencesStepControl_Prompt1, Environment.NewLine);
            _promptLabel2.Text = String.Format(Resources.UpdateAspProjectReferencesStepControl_Prompt2, Environment.NewLine);
            _promptLabel3.Text = Resources.UpdateAspProjectReferencesStepControl_Prompt3;
            _promptLabel4.Text = Resources.UpdateAspProjectReferencesStepControl_Prompt4;
            _promptLabel5.Text = Resources.UpdateAspProjectReferencesStepControl_Prompt5;
            _promptLinkLabel.Text = Resources.UpdateAspProjectReferencesStepControl_HelpLink;

            _promptCheckBox.Text = Resources.UpdateAspProjectReferencesStepControl_DontDisplayAgain;
            _promptLinkLabel.Click += OnPromptLinkLabelClick;

            // When set, this shows the warning icon, the extra prompt lines and the help link, all
            // of which InitializeComponent creates hidden.
            if (_containsBinReferences)
            {
                _promptPictureBox.Image = IconToImage(SystemIcons.Warning);
                _promptPictureBox.Visible = true;
                _promptLabel3.Visible = true;
                _promptLabel4.Visible = true;
                _promptLabel5.Visible = true;
                _promptLinkLabel.Visible = true;
            }

            // Populate runs last because it reads _projects and _latestLibraries, which are
            // assigned above.
            Populate();
        }

        private void OnPromptLinkLabelClick(object sender, EventArgs e)
        {
            // This opens the help topic for the keyword the step passed in.
            ServiceProvider.GetService<IMsHelp>(this).DisplayTopicFromF1Keyword(_helpKeyword);
        }

        public bool DontDisplayAgain => _promptCheckBox.Checked;

      /// <summary>
      /// Matching works by comparing each AspReferenceInfo.Name with AssemblyName.Name of the
      /// latest libraries, and the first match wins. References without a match are dropped. A
      /// project whose list is null or has no matches is left out, so it never shows in the list or
      /// in SelectedProjects. Example: if a project has references A and B and only A has a latest
      /// library, one project row with one reference, A, is added.
      /// </summary>
      private void Populate()
      {
         foreach (var project in _projects.Keys)
         {
            if (project != null)
            {
               var outdatedProject = new OutdatedProject(project);
               var outdatedReferenceInfos = _projects[project];

               if (outdatedReferenceInfos != null)
               {
                  foreach (var reference in outdatedReferenceInfos)
                  {
                     var latestLibrary = _latestLibraries.FirstOrDefault(x => reference.Name == x.AssemblyName.Name);
                     if (latestLibrary != null)
                     {
                        var outdatedReference = new OutdatedReference(outdatedProject, reference, latestLibrary);

                        outdatedProject.OutdatedReferences.Add(outdatedReference);
                     }
                  }

                  if (outdatedProject.OutdatedReferences.Count > 0)
                  {
                     _updateProjectReferencesUserControl.OutdatedProjects.Add(outdatedProject);
                  }
               }
            }
         }
      }

      /// <summary>
      /// The icon's bitmap is scaled to 16x16 to fit the 16x16 picture box.
      /// </summary>
      private Image IconToImage(Icon icon)
        {
            return new Bitmap(icon.ToBitmap(), 16, 16);
        }

        /// <summary>
        /// The `!= false` tests count both true and null as selected. A project that passes is
        /// added even when none of its references pass, giving it an empty list. Keys are unique
        /// because each OutdatedProject came from a distinct key of _projects.
        /// </summary>
        public Dictionary<Project, List<AspReferenceInfo>> SelectedProjects 
        {
            get
            {
                Dictionary<Project, List<AspReferenceInfo>> selectedProjects = new Dictionary<Project, List<AspReferenceInfo>>();
                foreach (OutdatedProject outdatedProject in _updateProjectReferencesUserControl.OutdatedProjects)
                {
                    if (outdatedProject.IsChecked != false)
                    {
                        List<AspReferenceInfo> selectedReferences = new List<AspReferenceInfo>();
                        foreach (OutdatedReference outdatedReference in outdatedProject.OutdatedReferences)
                        {
                            if (outdatedReference.IsChecked != false)
                            {
                                selectedReferences.Add(outdatedReference.AspReferenceInfo);
                            }
                        }
                        selectedProjects.Add(outdatedProject.Project, selectedReferences);
                    }
                }
                return selectedProjects;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// This lays out the prompt labels at the top and bottom, a hidden warning row (icon, text
        /// and help link), the checkbox, and an ElementHost that embeds the WPF reference list.
        /// </summary>
        private void InitializeComponent()
        {
            _promptLabel2 = new Label();
            _promptCheckBox = new CheckBox();
            _promptLabel1 = new Label();
            _promptLabel3 = new Label();
            _promptPictureBox = new PictureBox();
            _promptLabel4 = new Label();
            _promptLinkLabel = new LinkLabel();
            _promptLabel5 = new Label();
            elementHost1 = new ElementHost();
            _updateProjectReferencesUserControl = new UpdateProjectReferencesUserControl();
            ((ISupportInitialize)_promptPictureBox).BeginInit();
            SuspendLayout();
            // 
            // _promptLabel2
            // 
            _promptLabel2.AutoSize = true;
            _promptLabel2.Location = new Point(9, 236);
            _promptLabel2.Name = "_promptLabel2";
            _promptLabel2.Size = new Size(35, 13);
            _promptLabel2.TabIndex = 19;
            _promptLabel2.Text = "label1";
            // 
            // _promptCheckBox
            // 
            _promptCheckBox.AutoSize = true;
            _promptCheckBox.Location = new Point(12, 281);
            _promptCheckBox.Name = "_promptCheckBox";
            _promptCheckBox.Size = new Size(113, 17);
            _promptCheckBox.TabIndex = 18;
            _promptCheckBox.Text = "_promptCheckBox";
            _promptCheckBox.UseVisualStyleBackColor = true;
            // 
            // _promptLabel1
            // 
            _promptLabel1.AutoSize = true;
            _promptLabel1.Location = new Point(9, -1);
            _promptLabel1.Name = "_promptLabel1";
            _promptLabel1.Size = new Size(35, 13);
            _promptLabel1.TabIndex = 17;
            _promptLabel1.Text = "label1";
            // 
            // _promptLabel3
            // 
            _promptLabel3.AutoSize = true;
            _promptLabel3.Location = new Point(34, 252);
            _promptLabel3.Name = "_promptLabel3";
            _promptLabel3.Size = new Size(35, 13);
            _promptLabel3.TabIndex = 21;
            _promptLabel3.Text = "label1";
            _promptLabel3.Visible = false;
            // 
            // _promptPictureBox
            // 
            _promptPictureBox.Location = new Point(12, 252);
            _promptPictureBox.Name = "_promptPictureBox";
            _promptPictureBox.Size = new Size(16, 16);
            _promptPictureBox.TabIndex = 22;
            _promptPictureBox.TabStop = false;
            _promptPictureBox.Visible = false;
            // 
            // _promptLabel4
            // 
            _promptLabel4.AutoSize = true;
            _promptLabel4.Location = new Point(34, 265);
            _promptLabel4.Name = "_promptLabel4";
            _promptLabel4.Size = new Size(29, 13);
            _promptLabel4.TabIndex = 23;
            _promptLabel4.Text = "See ";
            _promptLabel4.Visible = false;
            // 
            // _promptLinkLabel
            // 
            _promptLinkLabel.AutoSize = true;
            _promptLinkLabel.Location = new Point(59, 265);
            _promptLinkLabel.Name = "_promptLinkLabel";
            _promptLinkLabel.Size = new Size(216, 13);
            _promptLinkLabel.TabIndex = 24;
            _promptLinkLabel.TabStop = true;
            _promptLinkLabel.Text = "Updating ASP.NET Web Forms Applications";
            _promptLinkLabel.Visible = false;
            // 
            // _promptLabel5
            // 
            _promptLabel5.AutoSize = true;
            _promptLabel5.Location = new Point(271, 265);
            _promptLabel5.Name = "_promptLabel5";
            _promptLabel5.Size = new Size(105, 13);
            _promptLabel5.TabIndex = 25;
            _promptLabel5.Text = " for more information.";
            _promptLabel5.Visible = false;
            // 
            // elementHost1
            // 
            elementHost1.Location = new Point(12, 43);
            elementHost1.Name = "elementHost1";
            elementHost1.Size = new Size(706, 190);
            elementHost1.TabIndex = 26;
            elementHost1.Text = "elementHost1";
            elementHost1.Child = _updateProjectReferencesUserControl;
            // 
            // UpdateAspProjectReferencesStepControl
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(elementHost1);
            Controls.Add(_promptLabel5);
            Controls.Add(_promptLinkLabel);
            Controls.Add(_promptLabel4);
            Controls.Add(_promptPictureBox);
            Controls.Add(_promptLabel3);
            Controls.Add(_promptLabel2);
            Controls.Add(_promptCheckBox);
            Controls.Add(_promptLabel1);
            Name = "UpdateAspProjectReferencesStepControl";
            Size = new Size(726, 340);
            ((ISupportInitialize)_promptPictureBox).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
