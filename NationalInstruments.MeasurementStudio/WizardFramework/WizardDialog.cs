using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using EnvDTE;
using NationalInstruments.MeasurementStudio.Interfaces80;

namespace NationalInstruments.MeasurementStudio.WizardFramework
{
    /// <summary>
    /// Dialog that walks the user through a list of <see cref="WizardStep"/>s with Back, Next,
    /// Finish, Cancel and Help buttons. <see cref="ShowDialog"/> reports the outcome as a
    /// <see cref="wizardResult"/>.
    /// </summary>
    public class WizardDialog : Form, IServiceProvider
    {
        private readonly IServiceProvider _serviceProvider;
        private readonly List<WizardStep> _steps;
        private readonly Label _titleLabel = new Label();
        private readonly Label _descriptionLabel = new Label();
        private readonly Panel _stepPanel = new Panel();
        private readonly Button _helpButton = new Button();
        private readonly Button _backButton = new Button();
        private readonly Button _nextButton = new Button();
        private readonly Button _finishButton = new Button();
        private readonly Button _cancelButton = new Button();
        /// <summary>
        /// -1 means no step has been shown yet. ShowStep hides the previous control only when this
        /// is 0 or more.
        /// </summary>
        private int _current = -1;
        /// <summary>
        /// Starts as Cancel, so closing the dialog any way other than Finish reports Cancel.
        /// </summary>
        private wizardResult _result = wizardResult.wizardResultCancel;

        /// <summary>
        /// Initializes a dialog with the given title that shows <paramref name="steps"/> in order.
        /// </summary>
        public WizardDialog(IServiceProvider serviceProvider, string title, List<WizardStep> steps)
        {
            ParameterCheck.ValidateNotNull(serviceProvider, "serviceProvider");
            ParameterCheck.ValidateNotNull(steps, "steps");

            _serviceProvider = serviceProvider;
            _steps = steps;

            Text = title;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(600, 400);

            Panel header = new Panel { Dock = DockStyle.Top, Height = 56, BackColor = SystemColors.Window };
            _titleLabel.SetBounds(8, 6, 584, 18);
            _titleLabel.Font = new Font(Font, FontStyle.Bold);
            _descriptionLabel.SetBounds(16, 26, 576, 28);
            header.Controls.Add(_titleLabel);
            header.Controls.Add(_descriptionLabel);

            Panel buttons = new Panel { Dock = DockStyle.Bottom, Height = 40 };
            AddButton(buttons, _helpButton, "&Help", 8, OnHelp);
            AddButton(buttons, _backButton, "< &Back", 272, OnBack);
            AddButton(buttons, _nextButton, "&Next >", 352, OnNext);
            AddButton(buttons, _finishButton, "&Finish", 432, OnFinish);
            AddButton(buttons, _cancelButton, "Cancel", 512, OnCancel);
            // Esc clicks Cancel, which runs OnCancel.
            CancelButton = _cancelButton;

            // The fill panel is added before the header and the button bar. That way it is docked
            // last and takes only the room left between them.
            _stepPanel.Dock = DockStyle.Fill;
            Controls.Add(_stepPanel);
            Controls.Add(buttons);
            Controls.Add(header);
        }

        /// <summary>Gets the Back button.</summary>
        public Button WizardBackButton
        {
            get { return _backButton; }
        }

        /// <summary>Gets the Next button.</summary>
        public Button WizardNextButton
        {
            get { return _nextButton; }
        }

        /// <summary>Gets the Finish button.</summary>
        public Button WizardFinishButton
        {
            get { return _finishButton; }
        }

        /// <summary>Gets the label that shows the current step's description.</summary>
        public Label WizardDescription
        {
            get { return _descriptionLabel; }
        }

        /// <summary>
        /// Shows the dialog from its first step. Finish gives wizardResultSuccess; Cancel or
        /// closing the dialog gives wizardResultCancel.
        /// </summary>
        public new wizardResult ShowDialog()
        {
            // Reset on every show, so a Finish from an earlier run is not reported again.
            _result = wizardResult.wizardResultCancel;
            // With no steps the dialog is never shown and the result stays Cancel.
            if (_steps.Count > 0)
            {
                ShowStep(0);
                base.ShowDialog();
            }
            return _result;
        }

        /// <summary>Gets a service from the provider the dialog was created with.</summary>
        public new object GetService(Type serviceType)
        {
            return _serviceProvider.GetService(serviceType);
        }

        private static void AddButton(Panel panel, Button button, string text, int left, EventHandler handler)
        {
            button.Text = text;
            button.SetBounds(left, 8, 75, 23);
            button.Click += handler;
            panel.Controls.Add(button);
        }

        /// <summary>
        /// Creates the step's control on first use, resets the buttons for its place in the list,
        /// then lets the step and its control adjust them.
        /// </summary>
        private void ShowStep(int index)
        {
            WizardStep step = _steps[index];
            // A step's control is created once and kept on the step. Going Back and Next again
            // reuses it with whatever state it holds.
            if (step.Control == null)
            {
                // Set before CreateControl runs, so the step can already reach the dialog while it
                // builds its control.
                step.WizardDialog = this;
                WizardStepControl control = step.CreateControl();
                control.WizardDialog = this;
                control.Dock = DockStyle.Fill;
                step.Control = control;
                _stepPanel.Controls.Add(control);
            }

            if (_current >= 0)
            {
                _steps[_current].Control.Visible = false;
            }
            _current = index;
            step.Control.Visible = true;

            _titleLabel.Text = step.Title;
            _descriptionLabel.Text = step.Description;
            // The buttons are reset for each step. For 3 steps at index 2: Back on, Next off,
            // Finish on, and Enter clicks Finish.
            _backButton.Enabled = index > 0;
            _nextButton.Enabled = index < _steps.Count - 1;
            _finishButton.Enabled = index == _steps.Count - 1;
            AcceptButton = _nextButton.Enabled ? _nextButton : _finishButton;

            // These run after the defaults are set, so the step and its control can override the
            // button states through the public properties.
            step.BeforeShow();
            step.Control.BeforeShow(step.WizardSettings);
        }

        private void OnBack(object sender, EventArgs e)
        {
            if (_current > 0)
            {
                ShowStep(_current - 1);
            }
        }

        private void OnNext(object sender, EventArgs e)
        {
            if (_current < _steps.Count - 1)
            {
                // Settings are saved only when moving forward. Back does not save the page it
                // leaves.
                _steps[_current].SaveWizardSettings();
                ShowStep(_current + 1);
            }
        }

        private void OnFinish(object sender, EventArgs e)
        {
            // Only the current step is saved here; earlier steps were saved when Next left them.
            _steps[_current].SaveWizardSettings();
            _result = wizardResult.wizardResultSuccess;
            // Setting DialogResult closes the modal dialog. _result is set first so ShowDialog
            // returns it.
            DialogResult = DialogResult.OK;
        }

        private void OnCancel(object sender, EventArgs e)
        {
            _result = wizardResult.wizardResultCancel;
            DialogResult = DialogResult.Cancel;
        }

        private void OnHelp(object sender, EventArgs e)
        {
            string keyword = _steps[_current].HelpKeyword;
            // A step with no keyword makes Help do nothing.
            if (!string.IsNullOrEmpty(keyword))
            {
                ServiceProvider.GetService<IMsHelp>(this, PublicResources.RepairOrReinstallMeasurementStudio).DisplayTopicFromF1Keyword(keyword);
            }
        }
    }
}
