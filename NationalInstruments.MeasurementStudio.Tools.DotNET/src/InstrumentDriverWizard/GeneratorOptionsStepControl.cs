/*
 * Hosts the options property grid for the wizard. Each time it is shown, it reloads the driver
 * from the Path setting and fills the grid from that driver and the class name set beforehand. It
 * reports success or the load error in the wizard header and enables Finish only on success. It
 * then writes the driver, or null after a failure, and the grid's options into the shared settings
 * for later steps.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using NationalInstruments.MeasurementStudio.WizardFramework;
using System.Windows.Forms;
using System.Globalization;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard
{
	/// <summary>
	/// Wizard step control that loads the driver and shows the generator options.
	/// </summary>
	internal class GeneratorOptionsStepControl : WizardStepControl
	{
        private Driver _instrumentDriver;
			/// <summary>
			/// Set through ClassName before BeforeShow; used both to fill the options and as the
			/// argument of the header text.
			/// </summary>
			private string _className;
        private PropertiesControl propertiesControl1;

		public GeneratorOptionsStepControl() : base()
		{
			InitializeComponent();
		}

	  
	 
		public string ClassName
		{
			get { return _className; }
			set 
			{
				ParameterCheck.ValidateNotEmpty(value, "value");

				_className = value; 
			}
		}

		public override void BeforeShow(Dictionary<string, object> wizardSettings)
		{
			ParameterCheck.ValidateNotNull(wizardSettings, "wizardSettings");

			base.WizardDialog.WizardBackButton.Enabled = true;
			string path = wizardSettings["Path"] as string;
			// Cleared before loading so that a failed load leaves null in the settings, not a
			// driver from an earlier visit.
			_instrumentDriver = null;
		    propertiesControl1.SelectedObject = null;
            // The saved cursor is restored after the try/catch, so the wait cursor ends on either
            // outcome.
            Cursor currentCursor = Cursor.Current;
		    Cursor.Current = Cursors.WaitCursor;
			try
			{
                // Load driver and update GeneratorOptions based on that driver.
                _instrumentDriver = Driver.LoadInstrumentDriver(path);
                propertiesControl1.Enabled = true;
                propertiesControl1.UpdateGeneratorOptions(_instrumentDriver, _className);
				
                // _className is passed as the format argument of the description resource.
                base.WizardDialog.WizardDescription.Text = string.Format(CultureInfo.InvariantCulture, Resources.GeneratorOptions_Description, _className);
                base.WizardDialog.WizardDescription.ForeColor = Color.Black;
                base.WizardDialog.WizardFinishButton.Enabled = true;
			}
			catch (Exception exception)
			{
                // After a failure the grid is disabled, the exception message is shown in red, and
                // Finish stays off until a later load succeeds.
                propertiesControl1.Enabled = false;
			    // Couldn't create the InstrumentDriver.
			    base.WizardDialog.WizardDescription.Text = exception.Message;
			    base.WizardDialog.WizardDescription.ForeColor = Color.Red;
			    base.WizardDialog.WizardFinishButton.Enabled = false;
			}
		    Cursor.Current = currentCursor;

            // Update the wizard settings for the successfully loaded driver. 
			wizardSettings[GeneratorOptionsStep.InstrumentDriverSetting] = _instrumentDriver;
            wizardSettings[GeneratorOptionsStep.GeneratorOptionsSetting] = propertiesControl1.GeneratorOptions;
        }

		/// <summary>
		/// Designer-style layout that places the single properties grid inside the step.
		/// </summary>
		private void InitializeComponent()
		{
            this.propertiesControl1 = new NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard.PropertiesControl();
            this.SuspendLayout();
            // 
            // propertiesControl1
            // 
            this.propertiesControl1.Location = new System.Drawing.Point(4, 4);
            this.propertiesControl1.Name = "propertiesControl1";
            this.propertiesControl1.SelectedObject = null;
            this.propertiesControl1.Size = new System.Drawing.Size(577, 260);
            this.propertiesControl1.TabIndex = 31;
            // 
            // GeneratorOptionsStepControl
            // 
            this.Controls.Add(this.propertiesControl1);
            this.Name = "GeneratorOptionsStepControl";
            this.Size = new System.Drawing.Size(584, 267);
            this.ResumeLayout(false);

		}
	}
}
