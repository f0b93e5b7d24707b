namespace NationalInstruments.MeasurementStudio.Tools.Services
{
	using System;
	using System.Collections.Generic;
	using EnvDTE;
	using NationalInstruments.MeasurementStudio.Interfaces80;
	using NationalInstruments.MeasurementStudio.Text;

	///<summary>
	///The base project helper: tells the kind of a project, finds its items and code classes, and
	///hands on to the helper of its kind (C# and Visual Basic, or web) for the rest.
	///</summary>
	internal class ProjectHelperService : ServiceProvider, IMsProjectHelper
	{
		private const string CSharpProjectKind = "{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}";
		private const string VisualBasicProjectKind = "{F184B08F-C81C-45F6-A57F-5ABD9991F28F}";
		private const string WebSiteProjectKind = "{E24C65DC-7377-472B-9ABA-BC803B73C61A}";
		private const string ReferencesNodeName = "References";

		private Project _project;
		private List<CodeClass> _codeTypeCache;

		public ProjectHelperService(IServiceProvider serviceProvider) : base(serviceProvider)
		{
			ParameterCheck.ValidateNotNull(serviceProvider, "serviceProvider");
		}

		public void Initialize(Project project)
		{
			ParameterCheck.ValidateNotNull(project, "project");
			_project = project;
			_codeTypeCache = null;
		}

		public Project Project
		{
			get { return _project; }
		}

		///<summary>
		///UnknownProject before Initialize and for a kind no helper handles.
		///</summary>
		public ProjectType ProjectType
		{
			get { return _project == null ? ProjectType.UnknownProject : ProjectTypeOf(_project); }
		}

		public bool SupportsProject(Project project)
		{
			ParameterCheck.ValidateNotNull(project, "project");
			return ProjectTypeOf(project) != ProjectType.UnknownProject;
		}

		///<summary>
		///The helper of the project's kind, initialized with the project; this helper for any other kind.
		///</summary>
		public IMsProjectHelper SpecificProjectHelper
		{
			get
			{
				IMsProjectHelper helper = null;
				switch (ProjectType)
				{
					case ProjectType.CSharp:
					case ProjectType.VisualBasic:
						helper = GetService(typeof(IMsDotNETProjectHelper)) as IMsProjectHelper;
						break;
					case ProjectType.ASPDotNET:
						helper = GetService(typeof(IMsAspProjectHelper)) as IMsProjectHelper;
						break;
				}
				if (helper == null || helper == this)
				{
					return this;
				}
				helper.Initialize(_project);
				return helper;
			}
		}

		///<summary>
		///The language service of the project's kind; null when its helper has none.
		///</summary>
		public IMsLanguage LanguageService
		{
			get
			{
				IMsProjectHelper helper = SpecificProjectHelper;
				return helper == this ? null : helper.LanguageService;
			}
		}

		///<summary>
		///The project's References node in the solution explorer, or null when it has none.
		///</summary>
		public UIHierarchyItems GetReferencesNode()
		{
			DTE dte = ServiceProvider.GetService<DTE>(this, PublicResources.RepairOrReinstallVisualStudio);
			UIHierarchyItem projectNode = FindNode(((EnvDTE80.DTE2)dte).ToolWindows.SolutionExplorer.UIHierarchyItems, _project);
			if (projectNode == null)
			{
				return null;
			}
			foreach (UIHierarchyItem item in projectNode.UIHierarchyItems)
			{
				if (item.Name == ReferencesNodeName)
				{
					return item.UIHierarchyItems;
				}
			}
			return null;
		}

		///<summary>
		///Reads the classes of the project's code model again.
		///</summary>
		public void RefreshCodeTypeCache()
		{
			List<CodeClass> classes = new List<CodeClass>();
			CollectClasses(ProjectInstance.CodeModel.CodeElements, classes);
			_codeTypeCache = classes;
		}

		///<summary>
		///The full names of the project's classes that derive, directly or not, from the given one.
		///</summary>
		public List<string> GetCodeItemsDerivedFrom(string codeItem)
		{
			ParameterCheck.ValidateNotEmpty(codeItem, "codeItem");
			List<string> derived = new List<string>();
			foreach (CodeClass codeClass in CodeTypeCache)
			{
				if (DerivesFrom(codeClass, codeItem))
				{
					derived.Add(codeClass.FullName);
				}
			}
			return derived;
		}

		///<summary>
		///The project item with the given name, searched through every folder; null when there is none.
		///</summary>
		public ProjectItem GetItem(string name)
		{
			ParameterCheck.ValidateNotEmpty(name, "name");
			return FindItem(ProjectInstance.ProjectItems, name);
		}

		///<summary>
		///The project item that declares the class of the given full name; null when none does.
		///</summary>
		public ProjectItem GetItemContaining(string codeItem)
		{
			ParameterCheck.ValidateNotEmpty(codeItem, "codeItem");
			foreach (CodeClass codeClass in CodeTypeCache)
			{
				if (codeClass.FullName == codeItem)
				{
					return codeClass.ProjectItem;
				}
			}
			return null;
		}

		public void AddReferences(string[] references)
		{
			ParameterCheck.ValidateNotNull(references, "references");
			VSLangProj.References projectReferences = VSProject.References;
			foreach (string reference in references)
			{
				projectReferences.Add(reference);
			}
		}

		public void Save()
		{
			ProjectInstance.Save(string.Empty);
		}

		public void UpdateLicxFile(IMsDotNETClassLibrary classLibrary)
		{
			SpecificHelperOf(classLibrary).UpdateLicxFile(classLibrary);
		}

		public void UpdateLicxFile(List<IMsDotNETClassLibrary> classLibraries)
		{
			SpecificHelperOf(classLibraries).UpdateLicxFile(classLibraries);
		}

		public void RefreshLicxFile(List<IMsDotNETClassLibrary> classLibraries)
		{
			SpecificHelperOf(classLibraries).RefreshLicxFile(classLibraries);
		}

		///<summary>
		///The licenses file belongs to the helper of the project's kind; without one there is none
		///to write.
		///</summary>
		private IMsProjectHelper SpecificHelperOf(object classLibraries)
		{
			ParameterCheck.ValidateNotNull(classLibraries, "classLibraries");
			IMsProjectHelper helper = SpecificProjectHelper;
			if (helper == this)
			{
				throw new InvalidOperationException();
			}
			return helper;
		}

		private Project ProjectInstance
		{
			get
			{
				if (_project == null)
				{
					throw new InvalidOperationException();
				}
				return _project;
			}
		}

		private VSLangProj.VSProject VSProject
		{
			get
			{
				VSLangProj.VSProject vsProject = ProjectInstance.Object as VSLangProj.VSProject;
				if (vsProject == null)
				{
					throw new InvalidOperationException();
				}
				return vsProject;
			}
		}

		private List<CodeClass> CodeTypeCache
		{
			get
			{
				if (_codeTypeCache == null)
				{
					RefreshCodeTypeCache();
				}
				return _codeTypeCache;
			}
		}

		private static ProjectType ProjectTypeOf(Project project)
		{
			string kind = project.Kind;
			if (StringUtility.CompareNoCase(kind, CSharpProjectKind))
			{
				return ProjectType.CSharp;
			}
			if (StringUtility.CompareNoCase(kind, VisualBasicProjectKind))
			{
				return ProjectType.VisualBasic;
			}
			if (StringUtility.CompareNoCase(kind, WebSiteProjectKind))
			{
				return ProjectType.ASPDotNET;
			}
			return ProjectType.UnknownProject;
		}

		private static void CollectClasses(CodeElements elements, List<CodeClass> classes)
		{
			foreach (CodeElement element in elements)
			{
				if (element.Kind == vsCMElement.vsCMElementNamespace)
				{
					CollectClasses(((CodeNamespace)element).Members, classes);
				}
				else if (element.Kind == vsCMElement.vsCMElementClass && element.InfoLocation == vsCMInfoLocation.vsCMInfoLocationProject)
				{
					CodeClass codeClass = (CodeClass)element;
					classes.Add(codeClass);
					CollectClasses(codeClass.Members, classes);
				}
			}
		}

		private static bool DerivesFrom(CodeClass codeClass, string baseName)
		{
			foreach (CodeElement baseElement in codeClass.Bases)
			{
				if (baseElement.FullName == baseName)
				{
					return true;
				}
				CodeClass baseClass = baseElement as CodeClass;
				if (baseClass != null && baseClass.InfoLocation == vsCMInfoLocation.vsCMInfoLocationProject && DerivesFrom(baseClass, baseName))
				{
					return true;
				}
			}
			return false;
		}

		private static ProjectItem FindItem(ProjectItems items, string name)
		{
			if (items == null)
			{
				return null;
			}
			foreach (ProjectItem item in items)
			{
				if (StringUtility.CompareNoCase(item.Name, name))
				{
					return item;
				}
				ProjectItem found = FindItem(item.ProjectItems, name);
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}

		private static UIHierarchyItem FindNode(UIHierarchyItems items, Project project)
		{
			foreach (UIHierarchyItem item in items)
			{
				if (item.Object == project)
				{
					return item;
				}
				UIHierarchyItem found = FindNode(item.UIHierarchyItems, project);
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}
	}
}
