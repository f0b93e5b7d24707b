/*
 * Runs as a Visual Studio template wizard that produces instrument driver code for a new project
 * item. RunStarted checks the license, fetches four services, validates the item name, loads two
 * native parser libraries and then shows a two-step dialog whose steps share the _wizardSettings
 * dictionary. GetCode then reads the generator options and the driver from that dictionary, runs
 * SimpleGenerator while a failure handler collects messages into _generatorErrors, and stores the
 * result under the $instrumentdriver$ token. InitializeServices must run before any service field
 * is used, since those fields start out null.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Globalization;
using System.CodeDom;
using System.CodeDom.Compiler;
using Microsoft.Win32;
using EnvDTE;

using NationalInstruments.MeasurementStudio;
using NationalInstruments.MeasurementStudio.WizardFramework;
using NationalInstruments.MeasurementStudio.Interfaces80;
using NationalInstruments.MeasurementStudio.Interfaces90;
using Microsoft.CSharp;
using Microsoft.VisualBasic;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard
{
    public class Wizard : WizardFramework.Wizard, Microsoft.VisualStudio.TemplateWizard.IWizard
    {
		#region Constants

		/// <summary>
		/// Template token whose replacement text is the generated driver code, set as the last step
		/// of RunStarted.
		/// </summary>
		const string INSTRUMENT_DRIVER_KEY = "$instrumentdriver$";

		#endregion

		#region Data Members

		/// <summary>
		/// Collects failure messages and driver warnings; GetCode recreates it before generating,
		/// so only messages from that generation reach the output.
		/// </summary>
		private StringBuilder _generatorErrors;
		/// <summary>
		/// Passed to each wizard step; GetCode reads the GeneratorOptions and InstrumentDriver
		/// entries, and the indexer or cast throws if either is missing or of another type.
		/// </summary>
		private Dictionary<string, object> _wizardSettings = new Dictionary<string, object>();
		private IMsDotNETProjectHelper _dotNETProjectHelper;
		private IMsShell _shellService;
		private IMsProduct _productService;
		private IMsDirectories _directoryService;
		
		#endregion

		#region Constructor

		public Wizard()
		{
		}

		#endregion

		#region Wizard Methods

        /// <summary>
        /// Looks up each service through GetService and throws a fatal ServiceException at the
        /// first one that is missing, so the fields after it stay unset.
        /// </summary>
        private void InitializeServices()
        {
            _dotNETProjectHelper = GetService(typeof(IMsDotNETProjectHelper)) as IMsDotNETProjectHelper;
            if ((null == _dotNETProjectHelper))
            {
                throw new ServiceException(typeof(IMsProjectHelper), PublicResources.RepairOrReinstallMeasurementStudio, ErrorType.Fatal);
            }

            _shellService = GetService(typeof(IMsShell)) as IMsShell;
            if ((null == _shellService))
            {
                throw new ServiceException(typeof(IMsShell), PublicResources.RepairOrReinstallMeasurementStudio, ErrorType.Fatal);
            }

            _productService = GetService(typeof(IMsProduct)) as IMsProduct;
            if ((null == _productService))
            {
                throw new ServiceException(typeof(IMsProduct), PublicResources.RepairOrReinstallMeasurementStudio, ErrorType.Fatal);
            }

            _directoryService = GetService(typeof(IMsDirectories)) as IMsDirectories;
            if ((null == _directoryService))
            {
                throw new ServiceException(typeof(IMsDirectories), PublicResources.RepairOrReinstallMeasurementStudio, ErrorType.Fatal);
            }
        } 

		protected override void RunStarted()
		{
            // The license check comes first; if it fails, WizardCancelledException makes the
            // template engine cancel, so no services are fetched and nothing is generated.
            using (LicenseManager licenseManager = new LicenseManager(this, false))
            {
                if (false == licenseManager.CheckLicenseAndShowDialog(LicensedEdition.Base))
                {
                    throw new Microsoft.VisualStudio.TemplateWizard.WizardCancelledException();
                }
            }

            InitializeServices();
            // The project helper must be bound to the active project before its language service
            // and project type are read here and in GetCode.
            _dotNETProjectHelper.Initialize(_shellService.ActiveProject);
			// For example, a RootName of "Scope.cs" yields "Scope", which must be a valid class
			// name in the project's language.
			string projectTypeName = Path.GetFileNameWithoutExtension(RootName); 
			if(!_dotNETProjectHelper.LanguageService.IsValidClassName(projectTypeName))
				throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, Resources.InvalidIdentifier, projectTypeName));
			// If the extension differs from the language default, $rootname$ is rewritten; with a
			// default of ".cs", "Scope.txt" becomes "Scope.cs".
			if (Path.GetExtension(RootName) != _dotNETProjectHelper.LanguageService.DottedDefaultExtension)
				ReplacementsDictionary["$rootname$"] = Path.ChangeExtension(RootName, _dotNETProjectHelper.LanguageService.DottedDefaultExtension);
            // Both parser libraries are loaded from the common directory before the dialog opens.
            NativeMethods.LoadHeaderFileParserDll(_directoryService.CommonDirectory);
            NativeMethods.LoadSubFileParserDll(_directoryService.CommonDirectory);
            ShowDialog();
			// Runs after the dialog closes, using whatever the steps left in _wizardSettings.
			ReplacementsDictionary[INSTRUMENT_DRIVER_KEY] = GetCode();
		}

		private void ShowDialog()
		{
			_generatorErrors = new StringBuilder();

            // Steps are shown in the order they are added to this list.
            List<WizardFramework.WizardStep> stepList = new List<WizardFramework.WizardStep>();
			stepList.Add(new SelectInstrumentDriverStep(this, _wizardSettings));
			stepList.Add(new GeneratorOptionsStep(this, _wizardSettings));
            using (WizardFramework.WizardDialog wizardDialog = new WizardFramework.WizardDialog(this, Resources.WizardTitle, stepList))
			{
				HandleReturnValue(wizardDialog.ShowDialog());
			}
	    }

		private string GetCode()
		{
			StringBuilder text = new StringBuilder();
			// The current cursor is saved so the finally block restores it even if generation
			// throws.
			Cursor state = Cursor.Current;
			try
			{
				Cursor.Current = Cursors.WaitCursor;

				GeneratorOptions options = (GeneratorOptions)_wizardSettings["GeneratorOptions"];
				options.Namespace = _dotNETProjectHelper.DefaultNamespace; 

				// If the project is neither C# nor Visual Basic, options.Language keeps the value
				// it already had.
				if (_dotNETProjectHelper.ProjectType == ProjectType.CSharp)
					options.Language = GeneratorOptions.SupportedLanguage.CSharp;
				else if (_dotNETProjectHelper.ProjectType == ProjectType.VisualBasic)
					options.Language = GeneratorOptions.SupportedLanguage.VisualBasic;
				
                _generatorErrors = new StringBuilder();
				// The handler is registered only for the span of generation; the finally block
				// removes a new delegate for the same method and instance, which compares equal to
				// the one added.
				SoftFailure.AddHandler(new SoftFailure.Failure(HandleDriverWizardFailure));

				Driver instrumentDriver = (Driver)_wizardSettings["InstrumentDriver"];
				string generatedCode = SimpleGenerator.Generate(instrumentDriver, options);
				// Driver warnings are appended after any failures reported during generation.
				_generatorErrors.Append(instrumentDriver.Warnings);

				//If there are errors, generate code with the errors turned into comments
				if(_generatorErrors.Length != 0)
				{
					CodeDomProvider generator = GetCodeGenerator(_dotNETProjectHelper.LanguageService.Name);
					StringWriter stringWriter = new StringWriter(CultureInfo.InvariantCulture);
					// Trim drops the leading space of the first message and the final newline; the
					// whole text becomes one comment statement in the project's language, placed
					// above the generated code.
					generator.GenerateCodeFromStatement(new CodeCommentStatement(_generatorErrors.ToString().Trim()), stringWriter, new CodeGeneratorOptions());
					StringBuilder tempCode = stringWriter.GetStringBuilder();
					text.Append(tempCode.ToString());
					text.Append(Environment.NewLine);
				}
				text.Append(generatedCode);
			}
			finally
			{
				SoftFailure.RemoveHandler(new SoftFailure.Failure(HandleDriverWizardFailure));
				Cursor.Current = state;
			}
			return text.ToString();
		}

        /// <summary>
        /// Maps the language service name to a CodeDOM provider by exact, case-sensitive match; any
        /// other name yields null.
        /// </summary>
        private static CodeDomProvider GetCodeGenerator(string languageName)
        {
            ParameterCheck.ValidateNotEmpty(languageName, "languageName");

            switch (languageName)
            {
                case "CSharp":
                    return new CSharpCodeProvider();
                case "VisualBasic":
                    return new VBCodeProvider();
                default:
                    return null;
            }
        }

        /// <summary>
        /// Appends one line per failure; severity "Warning" with description "Bad type" gives "
        /// Warning: Bad type" followed by a newline.
        /// </summary>
        private void HandleDriverWizardFailure(string severity, string description)
        {
            ParameterCheck.ValidateNotEmpty(severity, "severity");
            ParameterCheck.ValidateNotEmpty(description, "description");

            _generatorErrors.Append(String.Format(CultureInfo.InvariantCulture, " {0}: {1}" + Environment.NewLine, severity, description, Environment.NewLine));
        }

        /// <summary>
        /// Forwards an IFailure's severity and description to the string overload, which does the
        /// formatting.
        /// </summary>
        private void HandleDriverWizardFailure(IFailure failure)
        {
            ParameterCheck.ValidateNotNull(failure, "failure");

            HandleDriverWizardFailure(failure.SeverityLevel, failure.Description);
        }

        /// <summary>
        /// Opens the item in the given view kind and, when a window comes back, activates, focuses
        /// and shows it; a null window is ignored.
        /// </summary>
        private void OpenEditor(ProjectItem newItem, string kind)
        {
            ParameterCheck.ValidateNotNull(newItem, "newItem");
            ParameterCheck.ValidateNotEmpty(kind, "kind");

            Window window = newItem.Open(kind);
            if (null == window)
            {
                return;
            }
            window.Activate();
            window.SetFocus();
            window.Visible = true;
        }

		#endregion
	}
}
