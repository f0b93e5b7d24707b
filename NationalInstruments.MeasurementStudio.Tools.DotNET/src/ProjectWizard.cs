using EnvDTE;

using Microsoft.VisualStudio.TemplateWizard;

using Microsoft.Win32;

using NationalInstruments.MeasurementStudio.Interfaces80;
using NationalInstruments.MeasurementStudio.Interfaces90;

using NationalInstruments.MeasurementStudio.Tools.DotNET.Services;
using NationalInstruments.MeasurementStudio.WizardFramework;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET
{
	/// <summary>
	/// Implements the wizard infrastructure to update measurement studio reference.
	/// </summary>
	public class ProjectWizard : NationalInstruments.MeasurementStudio.WizardFramework.Wizard, IWizard
	{
		#region Constants

		/// <summary>
		/// Contains the value used for Visual C# language.
		/// </summary>
		private const string CSharpLanguageValue = "C#";

		/// <summary>
		/// Contains the value used for Visual Basic language.
		/// </summary>
		private const string VisualBasicLanguageValue = "VB";

		/// <summary>
		/// Contains the value used for Windows Forms application wizard type.
		/// </summary>
		private const string WindowsFormsApplicationWizardTypeValue = "WindowsApplication";

		/// <summary>
		/// Contains the value used for WPF application wizard type.
		/// </summary>
		private const string WpfApplicationWizardTypeValue = "WpfApplication";

		/// <summary>
		/// Contains the value used for class library wizard type.
		/// </summary>
		private const string ClassLibraryWizardTypeValue = "ClassLibrary";

		/// <summary>
		/// Contains the value used for using statement.
		/// </summary>
		private const string UsingStatmentFormat = "using {0};";

		/// <summary>
		/// Contains the value used for csharp MainWindow.
		/// </summary>
		private const string CSharpMainWindowName = "MainWindow.xaml.cs";

		/// <summary>
		/// Contains the value used for csharp Form1.
		/// </summary>
		private const string CSharpFormName = "form1.cs";

		/// <summary>
		/// Contains the value used for csharp class1.
		/// </summary>
		private const string CSharpClassName = "class1.cs";
		
		/// <summary>
		/// Contains the value used for path value.
		/// </summary>
		private const string PathValueName = "Path";

		/// <summary>
		/// Contains the value used for supported platforms value.
		/// </summary>
		private const string SupportedPlatformsValueName = "SupportedPlatforms";

		/// <summary>
		/// Contains the value used for platform configuration setting.
		/// </summary>
		private const string PlatformTargetProperty = "PlatformTarget";

		/// <summary>
		/// Contains the value used for x86 platform configuration setting.
		/// </summary>
		private const string PlatformTargetX86Value = "x86";

		#endregion

		#region Private Fields

		/// <summary>
		/// Holds class libraries collection.
		/// </summary>
		private List<IMsDotNETClassLibrary> _classLibraries;

		/// <summary>
		/// Holds the .NET project helper.
		/// </summary>
		private IMsDotNETProjectHelper _projectHelper;

		/// <summary>
		/// Holds the WebForms regex.
		/// </summary>
		private readonly Regex WebFormsRegex = new Regex("WebForms");

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes an instance of the <see cref="ProjectWizard"/> class.
		/// </summary>
		public ProjectWizard()
		{
		}

		#endregion

		#region Protected Properties

		/// <summary>
		/// Gets the title for the wizard dialog.
		/// </summary>
		protected string Title
		{
			get
			{
				// Any wizard type other than the Windows Forms and WPF ones falls back to the
				// class library title for the language.
				if (Language == CSharpLanguageValue)
				{
					if (WizardType == WindowsFormsApplicationWizardTypeValue)
						return Resources.CSharpWindowsFormsApplicationWizardTitle;
					if (WizardType == WpfApplicationWizardTypeValue)
						return Resources.CSharpWPFApplicationWizardTitle;
					return Resources.CSharpClassLibraryWizardTitle;
				}
				if (Language == VisualBasicLanguageValue)
				{
					if (WizardType == WindowsFormsApplicationWizardTypeValue)
						return Resources.VisualBasicWindowsFormsApplicationWizardTitle;
					if (WizardType == WpfApplicationWizardTypeValue)
						return Resources.VisualBasicWpfApplicationWizardTitle;
					return Resources.VisualBasicClassLibraryWizardTitle;
				}

				// A language other than C# or VB has no title and stops the wizard.
				throw new MStudioException(string.Format(Resources.ProjectTypeNotSupported, Language), PublicResources.ContactNationalInstruments);
			}
		}
		
		/// <summary>
		/// Gets or sets a collection of class libraries.
		/// </summary>
		private List<IMsDotNETClassLibrary> ClassLibraries
		{
			get
			{
				return _classLibraries;
			}
			
			set
			{
				ParameterCheck.ValidateNotNull(value, "value");
				_classLibraries = value;
			}
		}
		
		/// <summary>
		/// Gets a <see cref="IMsDotNETProjectHelper"/> object to use environment specific services.
		/// </summary>
		private IMsDotNETProjectHelper ProjectHelper
		{
			get
			{
				if (_projectHelper == null)
				{
					_projectHelper = GetService(typeof(IMsDotNETProjectHelper)) as IMsDotNETProjectHelper;
					if (_projectHelper == null)
						throw new ServiceException(typeof(IMsDotNETProjectHelper), PublicResources.RepairOrReinstallMeasurementStudio);
				}
				return _projectHelper;
			}
		}

		/// <summary>
		/// Gets the ProjectHelper.
		/// </summary>
		private ProjectHelper ProjectHelperServiceObject
		{
			get
			{
				// This is null when the service is not the concrete ProjectHelper, which
				// RunStarted would then fail to use.
				return ProjectHelper as ProjectHelper;
			}
		}

		#endregion

		#region Wizard Overrides

		/// <summary>
		/// Defines the flow of the wizard.
		/// </summary>
		protected override void RunStarted()
		{
			// Without a Standard licence the wizard is cancelled before any dialog or project
			// change happens.
			using (LicenseManager manager = new LicenseManager(this, false))
			{
				if (!manager.CheckLicenseAndShowDialog(LicensedEdition.Standard))
					throw new WizardCancelledException();
			}
			
			List<IMsDotNETClassLibrary> classLibraries = new List<IMsDotNETClassLibrary>();

			// The dialog fills classLibraries, so the list is only assigned to ClassLibraries
			// after the dialog returns.
			HandleReturnValue(ProjectHelperServiceObject.ShowClassLibrariesDialog(Title, WizardType, false, classLibraries, CustomParams));
			ClassLibraries = classLibraries;

			// This is set only after the licence check and dialog have passed, so a cancelled
			// wizard never sets it.
			Package.IsCreatingNewProject = true;
		}
		
		/// <summary>
		/// Executes custom actions after wizard runs.
		/// </summary>
		/// <param name="project">A <see cref="Project"/> object that was created by the wizard.</param>
		public override void ProjectFinishedGenerating(Project project)
		{
			ParameterCheck.ValidateNotNull(project, "project");
			
			ProjectHelper.Initialize(project);
			// References are added before the framework and platform checks, which read the same
			// selected libraries.
			ProjectHelper.Update(ClassLibraries);
			
			CheckTargetFramework(project);
			
			UpdatePlatformTarget(project, ClassLibraries);
			
			if (ProjectHelper.ProjectType == ProjectType.CSharp)
			{
				UIHierarchyItems references = ProjectHelper.GetReferencesNode();
				if (references != null)
					references.Expanded = false;
				
				// The first item found among form1.cs, class1.cs and MainWindow.xaml.cs receives
				// the using lines; a project with none of them is left unedited.
				ProjectItem projectItem = ProjectHelper.GetItem(CSharpFormName);
				if (projectItem == null)
					projectItem = ProjectHelper.GetItem(CSharpClassName);
				if (projectItem == null)
					projectItem = ProjectHelper.GetItem(CSharpMainWindowName);
				
				if (projectItem == null)
					return;
				projectItem.Open(EnvDTE.Constants.vsViewKindCode);
				
				if (projectItem.Document == null)
					return;
				TextSelection selection = projectItem.Document.Selection as TextSelection;
				if (selection == null)
					return;
				
				selection.GotoLine(1, false);
				
				List<string> processedNamespaces = new List<string>();
				StringBuilder builder = new StringBuilder();
				foreach (IMsDotNETClassLibrary classLibrary in ClassLibraries)
				{
					if (classLibrary.Selected)
					{
						foreach (string import in classLibrary.Namespaces)
						{
							// Duplicates are tracked so a namespace shared by several libraries
							// produces one using line.
							if (!WebFormsRegex.IsMatch(import) && !processedNamespaces.Contains(import))
							{
								builder.AppendLine(string.Format(UsingStatmentFormat, import));
								processedNamespaces.Add(import);
							}
						}
					}
				}
				
				// Inserting at the start of line 1 places the using lines above the template's own
				// using lines.
				selection.Insert(builder.ToString(), (int)vsInsertFlags.vsInsertFlagsInsertAtStart);
				
				// The file is saved and closed so the edit persists without leaving an editor
				// open.
				projectItem.Document.Close(vsSaveChanges.vsSaveChangesYes);
			}
		}

		/// <summary>
		/// Checks the project's target framework and prompts the user, if needed.
		/// </summary>
		/// <param name="project"></param>
		private void CheckTargetFramework(Project project)
		{
			ParameterCheck.ValidateNotNull(project, "project");
			
			// The framework prompt is shown at most once, and only if at least one library is
			// selected.
			foreach (IMsDotNETClassLibrary classLibrary in ClassLibraries)
			{
				if (classLibrary.Selected)
				{
					Package.CheckDotNETTargetFramework(this, project);
					break;
				}
			}
		}

		/// <summary>
		/// Updates platform target combo-box if specified class libraries requires x86 platform.
		/// </summary>
		/// <param name="project">A <see cref="Project"/> object.</param>
		/// <param name="classLibraries">A collection of class <see cref="IMsDotNETClassLibrary"/> class.</param>
		private void UpdatePlatformTarget(Project project, List<IMsDotNETClassLibrary> classLibraries)
		{
			IMsRegistryKeys registryKeys = ServiceProvider.GetService<IMsRegistryKeys>(this, PublicResources.RepairOrReinstallMeasurementStudio);
			bool isX86Requried = false;
			foreach (string productKey in registryKeys.RegistryKey.GetSubKeyNames())
			{
				using (RegistryKey key = registryKeys.RegistryKey.OpenSubKey(productKey))
				{
					// A product key that cannot be opened ends the whole check early, so x86 is
					// not set even if a library earlier in the scan required it.
					if (key == null)
						return;
					
					string[] versionKeys = key.GetSubKeyNames();
					foreach (IMsDotNETClassLibrary library in classLibraries)
					{
						if (library.Selected)
						{
							foreach (string versionSubKey in versionKeys)
							{
								RegistryKey versionSubKeyValue = key.OpenSubKey(versionSubKey);
								object registryPath = versionSubKeyValue.GetValue(PathValueName);
								if (registryPath != null)
								{
									string path = registryPath as string;
									// Check if library name in in Path
									if (path != null && path.Contains(library.Name))
									{
										// Check if supported platform registry value is empty or x86 (meaning x86 is required).
										string supportedPlatforms = versionSubKeyValue.GetValue(SupportedPlatformsValueName, string.Empty).ToString().Trim();
										// An empty or missing SupportedPlatforms value is treated
										// as requiring x86; any value other than exactly "x86"
										// means the library does not need it.
										if (!string.IsNullOrWhiteSpace(supportedPlatforms) && !supportedPlatforms.Equals(PlatformTargetX86Value))
										{
											// This library does not require x86.
											break;
										}
										
										// This library requires x86.
										isX86Requried = true;
										break;
									}
								}
							}
						}
					}
				}
			}
			
			// One x86 library is enough to switch every configuration to x86.
			if (isX86Requried)
			{
				// Get x86 configuration properties and set to x86
				Array properties = project.ConfigurationManager.ConfigurationRowNames as Array;
				if (properties != null)
				{
					// Loop through configuration properties
					foreach (string propertyName in properties)
					{
						// Get configurations for specified property (static typed)
						Configurations configurations = project.ConfigurationManager.ConfigurationRow(propertyName);
						if (configurations != null)
						{
							// Loop through the configuration values
							// Set x86 platform target
							for (int index = 1; index <= configurations.Count; index++)
							{
								Property item = configurations.Item(index).Properties.Item(PlatformTargetProperty);
								if (item != null)
									item.Value = PlatformTargetX86Value;
							}
						}
					}
				}
			}
		}
		#endregion
	}
}
