using EnvDTE;

using Microsoft.VisualStudio.Shell.Interop;

using NationalInstruments.MeasurementStudio.Interfaces80;
using NationalInstruments.MeasurementStudio.Tools.DotNET.Services;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;

using VSLangProj;
using VSLangProj80;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET
{
	/// <summary>
	/// Provides functions to update Measurement Studio references.
	/// </summary>
	internal class ProjectUpdater : ServiceProvider
	{
		/// <summary>
		/// Contains the value used for empty version.
		/// </summary>
		private const string EmptyVersion = "0.0.0.0";
		
		/// <summary>
		/// Contains the value used for include element name.
		/// </summary>
		private const string ReferenceNodeName = "Reference";

		/// <summary>
		/// Contains the value used for include attribute name.
		/// </summary>
		private const string IncludeAttributeName = "Include";

		/// <summary>
		/// Holds the DTE project.
		/// </summary>
		private Project _project;
		
		/// <summary>
		/// Holds the DTE object.
		/// </summary>
		private DTE _dte;

		/// <summary>
		/// Holds the WebForms regex.
		/// </summary>
		private readonly Regex WebFormsRegex = new Regex("WebForms");
		
		/// <summary>
		/// Initializes an instance of the <see cref="ProjectUpdater"/> class.
		/// </summary>
		/// <param name="serviceProvider">An <see cref="IServiceProvider"/> object used to retrieve services.</param>
		public ProjectUpdater(IServiceProvider serviceProvider)
			: base(serviceProvider)
		{
			// The null check runs after the base constructor has already received the provider, so
			// only later use here is guarded.
			ParameterCheck.ValidateNotNull(serviceProvider, "serviceProvider");
			
			IMsShell shell = GetService(typeof(IMsShell)) as IMsShell;
			if (shell == null)
				throw new ServiceException(typeof(IMsShell), PublicResources.RepairOrReinstallMeasurementStudio);
			
			// The shell's active project is preferred; the provider is asked for a project only
			// when no project is active, and _project stays null if neither supplies one.
			_project = shell.ActiveProject;
			if (_project == null)
			{
				IMsProjectHelper projectHelper = serviceProvider as IMsProjectHelper;
				if (projectHelper != null && projectHelper.Project != null)
					_project = projectHelper.Project;
			}
		}

		/// <summary>
		/// Gets the <see cref="DTE"/> object used to manipulate Visual Studio.
		/// </summary>
		private DTE DTE
		{
			// The DTE service is looked up once on first use and cached; a missing service throws
			// on every access until it is found.
			get 
			{
				if (_dte == null)
				{
					_dte = GetService(typeof(DTE)) as DTE;
					if (_dte == null)
						throw new ServiceException(typeof(DTE), PublicResources.RepairOrReinstallVisualStudio);
				}

				return _dte;
			}
		}
		
		/// <summary>
		/// Check reference
		/// 1. Compare references against .licx nodes.
		/// 2. Based on differences, create a list of references to update.
		/// </summary>
		/// <param name="projectHelper">An <see cref="IMsDotNETProjectHelper"/> object that will be used to update references.</param>
		/// <param name="assemblies">A collection of <see cref="ClassLibrary"/> objects.</param>
		/// <returns>A list of <see cref="ReferenceInfo"/> objects that need to be updated.</returns>
		public List<ReferenceInfo> FindOutdatedReferences(IMsDotNETProjectHelper projectHelper, Dictionary<String, ClassLibrary> assemblies)
		{
			ParameterCheck.ValidateNotNull(projectHelper, "projectHelper");
			ParameterCheck.ValidateNotNull(assemblies, "assemblies");
			
			List<ReferenceInfo> list = new List<ReferenceInfo>();
			
			// Any failure below, such as an unparsable version string or a missing TargetFramework
			// property, is swallowed and the references found so far are still returned.
			try
			{
				// Skip if the target framework is below the minimum supported one.
				if (VersionHelper.GetFrameworkVersion(Convert.ToInt32(projectHelper.Project.Properties.Item("TargetFramework").Value)) >= Package.MinimumTargetFrameworkSupported)
				{
					// Collect NI References that need to be updated.
					foreach (VSLangProj.Reference sourceReference in GetNIReferences(projectHelper.Project))
					{
						string path = string.Empty;
						// The key comes from the reference and also yields its file path, which is
						// used as a fallback source for the version.
						string key = ClassLibrary.GetDictionaryKey(sourceReference, out path);
						
						// If dictionary contains key, then check version.
						if (assemblies.ContainsKey(key))
						{
							ClassLibrary sourceLibrary = assemblies[key];
							if (sourceLibrary != null)
							{
								// Check path for reference version.
								string version = sourceReference.Version;
								if (version == EmptyVersion || string.IsNullOrWhiteSpace(version))
									version = ClassLibrary.GetVersion(path);
								// new Version throws on a malformed string, which ends the whole
								// scan through the catch above.
								Version reference = new Version(version);
								
								// If there is a difference, add to list.
								if (reference.CompareTo(sourceLibrary.AssemblyName.Version) != 0)
								{
									ReferenceInfo referenceInfo = new ReferenceInfo(sourceLibrary.Path, sourceReference, version);
									// Contains uses ReferenceInfo.Equals, which compares library
									// paths ignoring case, so two references resolving to the same
									// library path are listed only once.
									if (!list.Contains(referenceInfo))
										list.Add(referenceInfo);
								}
							}
						}
					}
				}
			}
			catch
			{
				//ignore
			}
			
			return list;
		}

		/// <summary>
		/// Extracts the full hintpath of a project reference
		/// </summary>
		/// <param name="path">The project path</param>
		/// <param name="referenceName">The reference to extract</param>
		/// <param name="hintPath">The hint path for the reference</param>
		/// <returns>Returns the reference name from the project file</returns>
		internal static string GetReferenceNameFromProject(string path, string referenceName, out string hintPath)
		{
			ParameterCheck.ValidateNotEmpty(path, "path");
			ParameterCheck.ValidateNotEmpty(referenceName, "referenceName");
			hintPath = string.Empty;
			
			XmlDocument document = new XmlDocument();
			// With no resolver, external entities and DTDs in the project file are not fetched
			// while loading.
			document.XmlResolver = null;
			document.Load(path);

			foreach(XmlNode valueNode in document.GetElementsByTagName(ReferenceNodeName))
			{
				// Check value node attribute names for 'Include'.
				XmlNode includeNode = valueNode.Attributes.GetNamedItem(IncludeAttributeName);
				// referenceName is used as a regular expression, so its characters act as pattern
				// syntax and a partial match on the Include value is enough; the first matching
				// element wins.
				if (includeNode != null && new Regex(referenceName).IsMatch(includeNode.Value))
				{
					XmlNode childNode = valueNode["HintPath"];
					if(childNode != null)
						hintPath = childNode.InnerXml;
					// The full Include text is returned, which may carry version and culture parts
					// as well as the name.
					return includeNode.InnerText;
				}
			}

			return EmptyVersion;
		}

		/// <summary>
		/// Gets a list of NI reference objects.
		/// </summary>
		/// <param name="project">A <see cref="Project"/> object used to get the reference names.</param>
		/// <returns>A list of <see cref="Reference"/> objects.</returns>
		private List<VSLangProj.Reference> GetNIReferences(Project project)
		{
			ParameterCheck.ValidateNotNull(project, "project");
			
			List<VSLangProj.Reference> references = new List<VSLangProj.Reference>();
			VSLangProj.VSProject vsProject = project.Object as VSLangProj.VSProject;
			// A project that does not expose VSProject yields an empty list rather than an error.
			if (vsProject != null)
			{
				foreach (VSLangProj.Reference reference in vsProject.References)
				{
					if(Package.IsNIReference(reference.Name))
						references.Add(reference);
				}
			}
			
			return references;
		}

		/// <summary>
		/// Update Project based on application wizard.
		/// </summary>
		/// <param name="project">A <see cref="Project"/> object to be updated.</param>
		/// <param name="outdatedReferences">A list of <see cref="ReferenceInfo"/> objects that need to be updated.</param>
		/// <param name="latestLibraries">A collection of <see cref="ClassLibrary"/> objects to use to update the <paramref name="project"/>.</param>
		public void UpdateOutdatedProject(Project project, List<ReferenceInfo> outdatedReferences, List<ClassLibrary> latestLibraries)
		{
			// Initialize projecthelper.
			IMsDotNETProjectHelper projectHelper = GetService(typeof(IMsDotNETProjectHelper)) as IMsDotNETProjectHelper;
			if (projectHelper == null)
				throw new ServiceException(typeof(IMsDotNETProjectHelper), PublicResources.RepairOrReinstallMeasurementStudio);
			projectHelper.Initialize(project);
			
			VSProject vsProject = project.Object as VSProject;
			// Replacement libraries are resolved before the old references are removed, because
			// the lookup reads from each ReferenceInfo.
			List<ClassLibrary> libraries = GetLibrariesFromReferenceInfo(latestLibraries, outdatedReferences);
			
			// Remove outdated references
			foreach (ReferenceInfo referenceToRemove in outdatedReferences)
			{
				// All outdated references are removed first so the newer files can be added
				// without the old ones still present.
				referenceToRemove.Reference.Remove();
			}

			// Add new references.
			foreach (ClassLibrary libraryToAdd in libraries)
			{
				if (libraryToAdd != null)
				{
					// CopyLocal is turned off so the library is loaded from its installed location
					// and not copied into the build output.
					Reference3 reference = (vsProject.References.Add(libraryToAdd.Path) as Reference3);
					if (reference != null)
						reference.CopyLocal = false;

					// Some managed assemblies may depend on other assemblies. We need those references.
					foreach (ClassLibrary child in libraryToAdd.DependencyClassLibraryList)
					{
						// Failures while adding a dependency are ignored so one missing dependency
						// does not stop the remaining libraries from being added.
						try
						{
							Reference3 childReference = (vsProject.References.Add(child.Path) as Reference3);
							if (childReference != null)
								childReference.CopyLocal = false;
						}
						catch
						{
						}
					}
				}
			}

			// Every licensed library still referenced is marked selected so RefreshLicxFile writes
			// an entry for each of them.
			List<IMsDotNETClassLibrary> licensedLibraries = projectHelper.GetLicensedClassLibraryReferences(project);
			
			// Mark all the MStudio libraries as selected so they are written out in the LICX file
			if (licensedLibraries != null)
				foreach (IMsDotNETClassLibrary classLibrary in licensedLibraries)
					classLibrary.Selected = true;
					
			projectHelper.RefreshLicxFile(licensedLibraries);
		}
		
		/// <summary>
		/// Gets a list of <see cref="ClassLibrary"/> objects from a list of <see cref="ReferenceInfo"/> objects.
		/// </summary>
		/// <param name="latestLibraries">A collection of latest <see cref="ClassLibrary"/> objects to use as lookup table.</param>
		/// <param name="references">A collection of <see cref="ReferenceInfo"/> objects.</param>
		/// <returns>A list of <see cref="ClassLibrary"/> objects.</returns>
		private List<ClassLibrary> GetLibrariesFromReferenceInfo(List<ClassLibrary> latestLibraries, List<ReferenceInfo> references)
		{
			List<ClassLibrary> libraries = new List<ClassLibrary>();

			foreach (ReferenceInfo reference in references)
			{
				ClassLibrary library = ClassLibrary.GetClassLibrary(latestLibraries, reference);
				if (library != null)
					libraries.Add(library);
			}

			return libraries;
		}
		
		/// <summary>
		/// Updates the specified class library in the project.
		/// </summary>
		/// <param name="classLibrary">An <see cref="IMsDotNETClassLibrary"/> object representing a library to update.</param>
		public void Update(IMsDotNETClassLibrary classLibrary)
		{
			ParameterCheck.ValidateNotNull(classLibrary, "classLibrary");
			
			// A single library is wrapped in a one-item list so both overloads share the same
			// update path.
			Update(new List<IMsDotNETClassLibrary>(new IMsDotNETClassLibrary[] { classLibrary }));
		}
		
		/// <summary>
		/// Updates the specified class libraries in the project.
		/// </summary>
		/// <param name="classLibraries">A list of <see cref="IMsDotNETClassLibrary"/> objects representing libraries to update.</param>
		public void Update(List<IMsDotNETClassLibrary> classLibraries)
		{
			ParameterCheck.ValidateNotNull(classLibraries, "classLibraries");
			
			// Initialize project helper.
			IMsProjectHelper projectHelper = GetService(typeof(IMsDotNETProjectHelper)) as IMsDotNETProjectHelper;
			if (projectHelper == null)
				throw new ServiceException(typeof(IMsDotNETProjectHelper), PublicResources.RepairOrReinstallMeasurementStudio);
			// Imports and references are applied to the project captured at construction, not to
			// the currently active one.
			projectHelper.Initialize(_project);
			
			// Update VB imports.
			if (projectHelper.ProjectType == ProjectType.VisualBasic)
				UpdateVBImports(classLibraries);

			// The flag suppresses the package's own reference-change handling while references are
			// changed here; an exception in UpdateReferences leaves it set to true.
			Package.IgnoreHandleReferencesEvent = true;
			// Updates class library references.
			UpdateReferences(classLibraries);
			Package.IgnoreHandleReferencesEvent = false;
		}

		/// <summary>
		/// Updates the project references based on the specified class libraries.
		/// </summary>
		/// <param name="classLibraries">A list of <see cref="IMsDotNETClassLibrary"/> objects representing libraries to update.</param>
		private void UpdateReferences(List<IMsDotNETClassLibrary> classLibraries)
		{
			ParameterCheck.ValidateNotNull(classLibraries, "classLibraries");
			
			List<ClassLibrary> addReferences = new List<ClassLibrary>();
			Dictionary<VSLangProj.Reference, ClassLibrary> deleteReferences = new Dictionary<VSLangProj.Reference, ClassLibrary>();
			List<string> nidotnetReferences = new List<string>();

			VSProject project = _project.Object as VSProject;
			foreach (ClassLibrary classLibrary in classLibraries)
			{
				if (classLibrary.Selected)
					nidotnetReferences.AddRange(classLibrary.ThirdPartyDependencies);
				VSLangProj.Reference reference = project.References.Find(classLibrary.Name);
				if (reference == null)
				{
					if (classLibrary.Selected)
						addReferences.Add(classLibrary);
				}
				else
				{
					// A reference is removed only when it points to this library's exact path, so
					// a same-named reference to another file is left in place.
					if (reference.Path == classLibrary.Path && !classLibrary.Selected)
					{
						// The dictionary key check prevents the duplicate-key exception when the
						// same reference is matched twice.
						if (!deleteReferences.Keys.Contains(reference))	
							deleteReferences.Add(reference, classLibrary);
					}
				}
			}
			
			// Add selected references.
			foreach (ClassLibrary classLibrary in addReferences)
			{
				// Add the reference
				AddReference(project, classLibrary.Path);
				
				// Add the 3rd party dependencies
				foreach (string reference in classLibrary.ThirdPartyDependencies)
					AddReference(project, reference);
			}
			
			// Delete deselected references.
			foreach (VSLangProj.Reference reference in deleteReferences.Keys)
			{
				// The main reference is removed before its dependencies; each dependency is then
				// looked up by name and skipped if already gone.
				reference.Remove();
				
				// Remove the 3rd party dependencies
				foreach (string dependency in deleteReferences[reference].ThirdPartyDependencies)
				{
					// References to nidotnet are a special case - not all libraries use
					// this reference
					if (!nidotnetReferences.Contains(dependency))
					{
						VSLangProj.Reference dependencyReference = project.References.Find(dependency);
						if (dependencyReference != null)
							dependencyReference.Remove();
					}
				}
			}
			
			IMsProjectHelper projectHelper = GetService(typeof(IMsDotNETProjectHelper)) as IMsDotNETProjectHelper;
			if (projectHelper == null)
				throw new ServiceException(typeof(IMsDotNETProjectHelper), PublicResources.RepairOrReinstallMeasurementStudio);
			projectHelper.Initialize(_project);
			// The licence file is updated from the full list, covering both selected and
			// deselected libraries.
			projectHelper.UpdateLicxFile(classLibraries);
		}

		/// <summary>
		/// Adds a reference to the project without copying it locally.
		/// </summary>
		/// <param name="vsProject">The <see cref="VSProject"/> object</param>
		/// <param name="referenceName">The name of the reference</param>
		private void AddReference(VSProject vsProject, string referenceName)
		{
			ParameterCheck.ValidateNotNull(vsProject, "vsProject");
			ParameterCheck.ValidateNotNull(referenceName, "referenceName");
			
			Reference3 reference = (vsProject.References.Add(referenceName) as Reference3);
			if (reference != null)
				reference.CopyLocal = false;
		}
		
		/// <summary>
		/// Updates specified VB project imports.
		/// </summary>
		/// <param name="classLibraries">A list of <see cref="IMsDotNETClassLibrary"/> objects representing libraries that are up for adding.</param>
		private void UpdateVBImports(List<IMsDotNETClassLibrary> classLibraries)
		{
			ParameterCheck.ValidateNotNull(classLibraries, "classLibraries");
			
			// Iterate through class libraries and add\remove namespaces in project imports.
			foreach (IMsDotNETClassLibrary library in classLibraries)
			{
				foreach (string import in library.Namespaces)
				{
					// Namespaces containing "WebForms" are never added to or removed from the
					// project imports.
					if (WebFormsRegex.IsMatch(import))
						continue;
					
					// The import lookup is an exact, case-sensitive string comparison; see
					// FindImport.
					string result = FindImport(import);
					VSProject project = _project.Object as VSProject;
					
					// Check if there is match in project.
					if (result == null)
					{
						// Add import if it is selected.
						if (library.Selected)
							project.Imports.Add(import);
					}
					else
					{
						// Remove import if it is deselected.
						if (!library.Selected)
							project.Imports.Remove(import);
					}
				}
			}
		}

		/// <summary>
		/// Figures out if import is in project imports.
		/// </summary>
		/// <param name="import">A <see cref="String"/> class.</param>
		/// <returns>A <see cref="String"/> class representing the import namespace.</returns>
		private String FindImport(string import)
		{
			ParameterCheck.ValidateNotEmpty(import, "import");
			
			string result = null;
			
			// Now loop through all the imports in the project and check for a match.
			VSProject project = _project.Object as VSProject;
			foreach (String item in project.Imports)
			{
				// The comparison is ordinal and case-sensitive, so an import differing only in
				// case counts as absent.
				if (item == import)
				{
					result = item;
					break;
				}
			}
			
			// null means not found; otherwise the matching project entry is returned.
			return result;
		}
	}
}
