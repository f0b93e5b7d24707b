/*
 * A wizard step whose control collects an instrument driver path. CreateControl hooks the dialog's
 * Load event so the control gets focus when the dialog appears. SaveWizardSettings writes the
 * control's path into the shared settings dictionary under the Path key.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using NationalInstruments.MeasurementStudio.WizardFramework;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard
{
    internal class SelectInstrumentDriverStep : WizardStep
    {
        /// <summary>
        /// Key under which SaveWizardSettings stores the chosen path.
        /// </summary>
        public const String PathSetting = "Path";

        #region Construction

        public SelectInstrumentDriverStep(IServiceProvider serviceProvider, Dictionary<String, Object> wizardSettings)
            : base(serviceProvider, wizardSettings, "FInstrumentDriverWizard")
        {
            ParameterCheck.ValidateNotNull(serviceProvider, "serviceProvider");
            ParameterCheck.ValidateNotNull(wizardSettings, "wizardSettings");
        }

        #endregion

        #region WizardStep

        public override String Title
        {
            get { return Resources.SelectInstrumentDriver_Title; }
        }

        public override String Description
        {
            get { return Resources.SelectInstrumentDriver_Description; }
        }

        public override void SaveWizardSettings()
        {
            // If Control is not a SelectInstrumentDriverStepControl, the as cast yields null and
            // the next line throws, so this needs the control that CreateControl returns.
            SelectInstrumentDriverStepControl control = this.Control as SelectInstrumentDriverStepControl;
            this.WizardSettings[PathSetting] = control.Path;
        }

        #endregion

        #region Private

        public override WizardStepControl CreateControl()
        {
            ((Form)this.WizardDialog).Load += OnWizardDialogLoad;
            return new SelectInstrumentDriverStepControl();
        }

        private void OnWizardDialogLoad(object sender, EventArgs e)
        {
            // Gives the step's control focus once the dialog has loaded.
            this.Control.Select();
        }
        #endregion
    }
}
