/*
 * A wizard step that takes its title and description from resources and creates a
 * GeneratorOptionsStepControl. Before the step is shown, it turns the file name under the Path
 * setting into a class name made only of letters, digits and underscores, and hands that name to
 * the control.
 */
using System;
using System.Collections.Generic;
using System.IO;

using NationalInstruments.MeasurementStudio.WizardFramework;
using System.ComponentModel;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard
{
    /// <summary>
    /// Defines a wizard framework step designed to collect options from the 
    /// user.
    /// </summary>
    internal class GeneratorOptionsStep : WizardStep
    {
        /// <summary>
        /// Keys under which GeneratorOptionsStepControl stores the loaded driver and the options in
        /// the shared settings dictionary.
        /// </summary>
        public const string InstrumentDriverSetting = "InstrumentDriver";
        public const string GeneratorOptionsSetting = "GeneratorOptions";

        public GeneratorOptionsStep(IServiceProvider serviceProvider, Dictionary<string,object> wizardSettings) 
            : base(serviceProvider, wizardSettings, @"FInstrumentDriverWizard")
        {
            ParameterCheck.ValidateNotNull(serviceProvider, "serviceProvider");
            ParameterCheck.ValidateNotNull(wizardSettings, "wizardSettings");
        }

        public override string Title
        {
            get
            {
                return Resources.GeneratorOptions_Title;
            }
        }

        public override string Description
        {
            get
            {
                return Resources.GeneratorOptions_Description;
            }
        }

        public override WizardStepControl CreateControl()
        {
            return new GeneratorOptionsStepControl();
        }

		public override void BeforeShow()
		{

			// Path must already be in the settings, or the dictionary indexer throws
			// KeyNotFoundException; for dir\my-drv.x the name becomes my-drv.
			String driverClassName = Path.GetFileNameWithoutExtension(WizardSettings["Path"] as String);    // popuating class name

			(Control as GeneratorOptionsStepControl).ClassName = ConvertNameToValidClassName(driverClassName);
			// The control's ClassName is assigned before base.BeforeShow runs.
			base.BeforeShow();
		}

		private string ConvertNameToValidClassName(string className)		 
		{
			// Replace swaps every occurrence of the offending character, and the length never
			// changes, so the index stays valid. For my-drv.v2, the '-' at index 2 gives
			// my_drv.v2, then the '.' at index 6 gives my_drv_v2.
			for (int i = 0; i < className.Length; i++)
			{
				if (!char.IsLetterOrDigit(className,i) && className[i] != '_')
				{
					className = className.Replace(className[i],'_');
				}
			}
			return className;
		}
    }
}
