using System;
using System.Collections.Generic;

namespace NationalInstruments.MeasurementStudio.WizardFramework
{
    /// <summary>
    /// One page of a <see cref="WizardDialog"/>: its title and description, the control it shows
    /// and the settings it shares with the other steps.
    /// </summary>
    public abstract class WizardStep : IServiceProvider
    {
        private readonly IServiceProvider _serviceProvider;
        private readonly Dictionary<string, object> _wizardSettings;
        private readonly string _helpKeyword;

        /// <summary>
        /// Initializes a step that shares <paramref name="wizardSettings"/> with the other steps of
        /// its dialog and opens help for <paramref name="helpKeyword"/>.
        /// </summary>
        protected WizardStep(IServiceProvider serviceProvider, Dictionary<string, object> wizardSettings, string helpKeyword)
        {
            ParameterCheck.ValidateNotNull(serviceProvider, "serviceProvider");
            ParameterCheck.ValidateNotNull(wizardSettings, "wizardSettings");

            _serviceProvider = serviceProvider;
            _wizardSettings = wizardSettings;
            _helpKeyword = helpKeyword;
        }

        /// <summary>Gets the title the dialog shows above the step.</summary>
        public abstract string Title { get; }

        /// <summary>Gets the description the dialog shows under the title.</summary>
        public abstract string Description { get; }

        /// <summary>Gets the F1 keyword the dialog's help button opens.</summary>
        public string HelpKeyword
        {
            get { return _helpKeyword; }
        }

        /// <summary>Gets the step's control; null until the dialog first shows the step.</summary>
        public WizardStepControl Control { get; internal set; }

        /// <summary>Gets the dialog that shows the step; null until the dialog first shows it.</summary>
        public WizardDialog WizardDialog { get; internal set; }

        /// <summary>Gets the settings the steps of one dialog share.</summary>
        protected internal Dictionary<string, object> WizardSettings
        {
            get { return _wizardSettings; }
        }

        /// <summary>Creates the control the dialog shows for this step; called once.</summary>
        public abstract WizardStepControl CreateControl();

        /// <summary>Called each time the step is about to be shown, before its control's BeforeShow.</summary>
        public virtual void BeforeShow()
        {
        }

        /// <summary>Called when the user leaves the step with Next or Finish.</summary>
        public virtual void SaveWizardSettings()
        {
        }

        /// <summary>Gets a service from the provider the step was created with.</summary>
        public object GetService(Type serviceType)
        {
            return _serviceProvider.GetService(serviceType);
        }
    }
}
