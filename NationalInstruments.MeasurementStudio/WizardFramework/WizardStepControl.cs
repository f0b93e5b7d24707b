using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace NationalInstruments.MeasurementStudio.WizardFramework
{
    /// <summary>
    /// Base of the controls that <see cref="WizardStep"/>s show inside a <see cref="WizardDialog"/>.
    /// Services come from the dialog's provider.
    /// </summary>
    public class WizardStepControl : UserControl, IServiceProvider
    {
        /// <summary>Gets the dialog that shows this control; null until the step is shown.</summary>
        public WizardDialog WizardDialog { get; internal set; }

        /// <summary>Called each time the step is shown, after the step's own BeforeShow.</summary>
        public virtual void BeforeShow(Dictionary<string, object> wizardSettings)
        {
        }

        /// <summary>Gets a service from the dialog's provider, or from the control's site.</summary>
        protected override object GetService(Type service)
        {
            return WizardDialog != null ? WizardDialog.GetService(service) : base.GetService(service);
        }

        object IServiceProvider.GetService(Type serviceType)
        {
            return GetService(serviceType);
        }
    }
}
