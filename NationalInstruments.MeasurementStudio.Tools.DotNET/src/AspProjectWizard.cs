using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

using Microsoft.VisualStudio.TemplateWizard;

using NationalInstruments.MeasurementStudio.Interfaces80;
using NationalInstruments.MeasurementStudio.WizardFramework;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET
{
    /// <summary>
    /// Implements the <see cref="Microsoft.VisualStudio.TemplateWizard.IWizard"/>
    /// interface for ASP.NET web application projects and web site projects.
    /// </summary>
    /// <seealso cref="Microsoft.VisualStudio.TemplateWizard.IWizard"/>
    public class AspProjectWizard : Wizard, IWizard
    {
        /// <summary>
        /// Type value passed to the class libraries dialog so it offers the libraries that apply to
        /// ASP.NET web sites.
        /// </summary>
        internal static readonly string AspNetWebSiteWizardTypeValue = "AspNetWebSite";

        private const string CSharpLanguageKeyType = "C#";
        private const string VisualBasicLanguageKeyType = "VB";
        private const string CSharpCodeBehindPageName = "Default.aspx.cs";
        private const string UsingStatementFormat = "using {0};";
        private const string VBCodeBehindPageName = "Default.aspx.vb";
        private const string ImportsStatementFormat = "Imports {0}";
        private const string TextDocumentObject = "TextDocument";

        private IMsAspProjectHelper _projectHelper;
        private List<IMsDotNETClassLibrary> _classLibraries;

        /// <summary>
        /// Namespaces matching this pattern are left out of the generated imports, since a web page
        /// has no use for Windows Forms namespaces.
        /// </summary>
        private readonly Regex WindowsFormsRegex = new Regex("WindowsForms");

        private Dictionary<string, String> ReplacementsDictionary 
        {
            get 
            {
                return base.ReplacementsDictionary;
            }
        }
        private string CSharpCodeBehindPage
        {
            get
            {
                return CSharpCodeBehindPageName; 
            }
        }
        private string VBCodeBehindPage
        {
            get
            {
                return VBCodeBehindPageName; 
            }
        }
        private string UsingStatement
        {
            get
            { 
                return UsingStatementFormat;
            }
        }
        private string ImportsStatement
        {
            get
            { 
                return ImportsStatementFormat;
            }
        }
        /// <summary>
        /// Picks the code-behind file by template language; any language other than "C#" or "VB"
        /// throws instead of guessing a file name.
        /// </summary>
        private string CodeBehindPage
        {
            get
            {
                if (Language == CSharpLanguageKeyType)
                {
                    return CSharpCodeBehindPageName;
                }

                if (Language == VisualBasicLanguageKeyType)
                {
                    return VBCodeBehindPageName;
                }

                throw new MStudioException(string.Format(Resources.ProjectTypeNotSupported, Language), PublicResources.ContactNationalInstruments);
            }
        }
        /// <summary>
        /// Chooses the import line format by language, using the same rule as CodeBehindPage, so
        /// the two always agree on which language is in use.
        /// </summary>
        private string StatementFormat
        {
            get
            {
                if (Language == CSharpLanguageKeyType)
                {
                    return UsingStatementFormat;
                }

                if (Language == VisualBasicLanguageKeyType)
                {
                    return ImportsStatementFormat;
                }

                throw new MStudioException(string.Format(Resources.ProjectTypeNotSupported, Language), PublicResources.ContactNationalInstruments);
            }
        }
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
        /// Resolves the helper service once and caches it; if the service is not registered this
        /// throws on every access instead of returning null.
        /// </summary>
        private IMsAspProjectHelper ProjectHelper
        {
            get
            {
                if (_projectHelper == null)
                {
                    _projectHelper = GetService(typeof(IMsAspProjectHelper)) as IMsAspProjectHelper;
                    if (_projectHelper == null)
                    {
                        throw new ServiceException(typeof(IMsAspProjectHelper), PublicResources.RepairOrReinstallMeasurementStudio);
                    }
                }

                return _projectHelper;
            }
        }
        /// <summary>
        /// Yields null when the registered service is some other implementation of
        /// IMsAspProjectHelper, so RunStarted would then fail with a null reference.
        /// </summary>
        private Services.AspProjectHelper AspProjectHelperServiceObject
        {
            get
            {
                return ProjectHelper as Services.AspProjectHelper;
            }
        }

        #region IWizard Members

        /// <summary>
        /// This method is called at the beginning of the wizard run.
        /// </summary>
        /// <remarks>
        /// See the <see href="http://msdn.microsoft.com/en-us/library/Microsoft.VisualStudio.TemplateWizard.IWizard.RunStarted(System.Collections.Generic.Dictionary(System.String,System.String),Microsoft.VisualStudio.TemplateWizard.WizardRunKind,System.Object[])">Microsoft Visual Studio Template Wizard Documentation</see> for more details.
        /// </remarks>
        protected override void RunStarted()
        {
            // The licence check comes first so that a cancelled or unlicensed run throws
            // WizardCancelledException before any dialog is shown or the project is touched.
            using (LicenseManager licenseManager = new LicenseManager(this, false))
            {
                if (!licenseManager.CheckLicenseAndShowDialog(NationalInstruments.MeasurementStudio.Interfaces90.LicensedEdition.Development))
                {
                    throw new Microsoft.VisualStudio.TemplateWizard.WizardCancelledException();
                }
            }

            // The dialog fills this list; it is stored only after HandleReturnValue returns, so a
            // cancelled dialog leaves ClassLibraries unset.
            var node = new List<IMsDotNETClassLibrary>();

            HandleReturnValue(AspProjectHelperServiceObject.ShowClassLibrariesDialog(Resources.AspWizardTitle, AspNetWebSiteWizardTypeValue, false, node, CustomParams));

            ClassLibraries = node;

            // If the user provides an existing project as the option to open, we don't want to
            // catch the BeforeOpeningFile event because they are not creating a new project
            Package.IsCreatingNewProject = true;
        }

        /// <summary>
        /// This method is only called if the wizard is being run. It provides your last opportunity to do something with the generated solution before it is opened.
        /// </summary>
        public override void RunFinished()
        {
        }

        /// <summary>
        /// This method is only called if the wizard is being run. It signifies that the project element has
        /// finished generating. It provides one more opportunity to perform a custom action on the project before it is opened.
        /// </summary>
        public override void ProjectFinishedGenerating(EnvDTE.Project project)
        {
            ParameterCheck.ValidateNotNull(project, "project");

            // Initialize must run before Update, and before the code-behind edit, because the
            // helper works on the project given here.
            ProjectHelper.Initialize(project);

            // The framework check and the import insertion run before the references are added by
            // Update.
            CheckTargetFramework(project);
            AddCodeBehindStatements(project);
            ProjectHelper.Update(ClassLibraries, true, true);
        }

        /// <summary>
        /// This method is called before a project item is opened in the editor.
        /// </summary>
        public override void BeforeOpeningFile(EnvDTE.ProjectItem projectItem)
        {
        }

        /// <summary>
        /// This method is only called if the wizard is being run. It signifies that the project item has
        /// finished generating. It provides one more opportunity to perform a custom action on the project item before it is opened.
        /// </summary>
        public override void ProjectItemFinishedGenerating(EnvDTE.ProjectItem projectItem)
        {
        }

        /// <summary>
        /// This method is only called for item templates. Return <see langword="false"/> to instruct the wizard to not add the current 
        /// item to the project, e.g. because the user opted not to add it.
        /// </summary>
        public override bool ShouldAddProjectItem(string filePath)
        {
            return true;
        }
        #endregion

        #region Helper Methods

        private void AddCodeBehindStatements(EnvDTE.Project project)
        {
            ParameterCheck.ValidateNotNull(project, "project");

            // Nothing is inserted when the template has no page with the expected code-behind
            // name.
            EnvDTE.ProjectItem projectItem = project.ProjectItems.Item(CodeBehindPage);
            if (projectItem != null)
            {
                // An all-zero GUID is passed as the view kind to Open.
                string viewKind = "{00000000-0000-0000-0000-000000000000}";
                EnvDTE.Window window = projectItem.Open(viewKind);
                if (window != null)
                {
                    // Focus is set first because the text document is taken from the environment's
                    // active document and not from the window itself.
                    window.SetFocus();
                    EnvDTE.TextDocument textDocument = (window.DTE as EnvDTE._DTE).ActiveDocument.Object(TextDocumentObject) as EnvDTE.TextDocument;
                    if (textDocument != null)
                    {
                        EnvDTE.EditPoint editPoint = textDocument.StartPoint.CreateEditPoint();
                        if (editPoint != null)
                        {
                            // Insertion at the start point puts the imports above any code already
                            // in the template.
                            editPoint.Insert(GenerateStatements());
                        }
                    }

                    // The window is closed and saved even when nothing was inserted, so the file
                    // stays on disk as it was opened.
                    window.Close(EnvDTE.vsSaveChanges.vsSaveChangesYes);
                }
            }
        }

        /// <summary>
        /// Builds one line per distinct namespace of the selected libraries, in list order,
        /// skipping Windows Forms namespaces. For example, two selected libraries that both list
        /// "A.B" give a single import line for it.
        /// </summary>
        private string GenerateStatements()
        {
            List<string> statements = new List<string>();
            StringBuilder builder = new StringBuilder();
            string statement;
            foreach (IMsDotNETClassLibrary item in ClassLibraries)
            {
                if (item.Selected)
                {
                    foreach (string s in item.Namespaces)
                    {
                        if (!WindowsFormsRegex.IsMatch(s))
                        {
                            // Duplicates are detected by exact, case-sensitive string comparison.
                            if (!statements.Contains(s))
                            {
                                statement = String.Format(StatementFormat, s);
                                builder.AppendLine(statement);
                                statements.Add(s);
                            }
                        }
                    }
                }
            }

            // An empty string is returned when nothing is selected, so the insert then changes
            // nothing.
            return builder.ToString();
        }

        // Checks the project's target framework once if any class library is selected
        private void CheckTargetFramework(EnvDTE.Project project)
        {
            ParameterCheck.ValidateNotNull(project, "project");

            // The break ensures the target framework check runs at most once, however many
            // libraries are selected.
            foreach (IMsDotNETClassLibrary item in ClassLibraries)
            {
                if (item.Selected)
                {
                    Package.CheckDotNETTargetFramework(this, project);
                    break;
                }
            }
        }
        #endregion
    }
}
