/*
 * Shows a fixed-size notice with an OK button confirming that licenses were checked in, followed
 * by a sentence whose middle part is a link to a help topic. The constructor checks the service
 * provider, builds the controls, stores the provider, hooks the link's click handler and then
 * replaces the designer text with resource strings. Clicking the link looks up the IMsHelp service
 * from the stored provider and asks it to show the topic for a fixed F1 keyword.
 */
using System;
using System.Windows.Forms;

namespace NationalInstruments.MeasurementStudio.Tools
{
    /// <summary>
    /// Represents the dialog that tells us we checked our licenses back in.
    /// </summary>
    public class CheckInLicensesDialog : Form
    {
        /// <summary>
        /// F1 keyword handed to the help service when the link is clicked.
        /// </summary>
        private const string HelpKeyword = "MoreInfoActivation";

        //This is the IServiceProvider that we will be using to callback to the IDE.
        private IServiceProvider _serviceProvider;

        /// <summary>
        /// Disposed together with the form in Dispose, and only when it has been set.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private Button buttonOK;
        private Label _contentLabel;
        private Label _helpStartLabel;
        private Label _helpEndLabel;
        private LinkLabel _helpLinkLabel;

        #region Constructor/Destructor

        /// <summary>
        /// Creates a new CheckInLicensesDialog instance.
        /// </summary>
        /// <param name="serviceProvider">The IServiceProvider for this package.</param>
        public CheckInLicensesDialog(IServiceProvider serviceProvider)
        {
            ParameterCheck.ValidateNotNull(serviceProvider, "serviceProvider");
            
            // The control fields are null until InitializeComponent runs, so it has to come before
            // the event hookup and text assignments below.
            InitializeComponent();
            _serviceProvider = serviceProvider;
            
            _helpLinkLabel.LinkClicked += OnHelpLinkClicked;

            // These assignments overwrite the literal texts set in InitializeComponent, so the
            // displayed wording comes from the resources.
            _contentLabel.Text = Resources.CheckInLicensesDialog_Content;
            _helpStartLabel.Text = Resources.CheckInLicensesDialog_HelpStart;
            _helpLinkLabel.Text = Resources.CheckInLicensesDialog_HelpLink;
            _helpEndLabel.Text = Resources.CheckInLicensesDialog_HelpEnd;
        }

        private void OnHelpLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The service is looked up on every click rather than once in the constructor; the as
            // cast gives null when the provider returns nothing or an object of another type.
            NationalInstruments.MeasurementStudio.Interfaces80.IMsHelp msHelp = _serviceProvider.GetService(typeof(NationalInstruments.MeasurementStudio.Interfaces80.IMsHelp)) as NationalInstruments.MeasurementStudio.Interfaces80.IMsHelp;
            if (null == msHelp)
            {
                // Raised from inside the click handler, so it propagates out of the LinkClicked
                // event.
                throw new ServiceException(typeof(NationalInstruments.MeasurementStudio.Interfaces80.IMsHelp), PublicResources.RepairOrReinstallMeasurementStudio, NationalInstruments.MeasurementStudio.Interfaces80.ErrorType.VisualStudio);
            }
            
            msHelp.DisplayTopicFromF1Keyword(HelpKeyword);
        }
        
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Cleans up the unmanaged resources held by this object.
        /// </summary>
        /// <param name="disposing">Whether or not the object is disposing.</param>
        protected override void Dispose(bool disposing)
        {
            // Managed components are released only on an explicit Dispose, not when called from a
            // finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CheckInLicensesDialog));
            this.buttonOK = new System.Windows.Forms.Button();
            this._contentLabel = new System.Windows.Forms.Label();
            this._helpStartLabel = new System.Windows.Forms.Label();
            this._helpEndLabel = new System.Windows.Forms.Label();
            this._helpLinkLabel = new System.Windows.Forms.LinkLabel();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(186, 60);
            this.buttonOK.Margin = new System.Windows.Forms.Padding(1, 3, 3, 3);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 2;
            this.buttonOK.Text = "OK";
            // 
            // _contentLabel
            // 
            this._contentLabel.AutoSize = true;
            this._contentLabel.Location = new System.Drawing.Point(12, 9);
            this._contentLabel.Name = "_contentLabel";
            this._contentLabel.Size = new System.Drawing.Size(272, 13);
            this._contentLabel.TabIndex = 3;
            this._contentLabel.Text = "NI Volume License Manager (VLM) licenses checked in.";
            // 
            // _helpStartLabel
            // 
            this._helpStartLabel.AutoSize = true;
            this._helpStartLabel.Location = new System.Drawing.Point(12, 31);
            this._helpStartLabel.Name = "_helpStartLabel";
            this._helpStartLabel.Size = new System.Drawing.Size(45, 13);
            this._helpStartLabel.TabIndex = 4;
            this._helpStartLabel.Text = "Refer to";
            // 
            // _helpEndLabel
            // 
            this._helpEndLabel.AutoSize = true;
            this._helpEndLabel.Location = new System.Drawing.Point(334, 31);
            this._helpEndLabel.Name = "_helpEndLabel";
            this._helpEndLabel.Size = new System.Drawing.Size(102, 13);
            this._helpEndLabel.TabIndex = 5;
            this._helpEndLabel.Text = "for more information.";
            // 
            // _helpLinkLabel
            // 
            this._helpLinkLabel.AutoSize = true;
            this._helpLinkLabel.Location = new System.Drawing.Point(54, 31);
            this._helpLinkLabel.Name = "_helpLinkLabel";
            this._helpLinkLabel.Size = new System.Drawing.Size(282, 13);
            this._helpLinkLabel.TabIndex = 6;
            this._helpLinkLabel.TabStop = true;
            this._helpLinkLabel.Text = "Evaluating, Activating, and Licensing Measurement Studio";
            // 
            // CheckInLicensesDialog
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(442, 95);
            this.Controls.Add(this._helpLinkLabel);
            this.Controls.Add(this._helpEndLabel);
            this.Controls.Add(this._helpStartLabel);
            this.Controls.Add(this._contentLabel);
            this.Controls.Add(this.buttonOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CheckInLicensesDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "National Instruments";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
