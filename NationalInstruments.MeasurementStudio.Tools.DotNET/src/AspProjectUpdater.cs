using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Reflection;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.IO;

using EnvDTE;
using VsWebSite;
using VSLangProj;
using VSLangProj80;

using NationalInstruments;
using NationalInstruments.MeasurementStudio;
using NationalInstruments.MeasurementStudio.IO;
using NationalInstruments.MeasurementStudio.Text;
using NationalInstruments.MeasurementStudio.Tools.DotNET.Services;
using NationalInstruments.MeasurementStudio.VisualStudio.Shell;
using NationalInstruments.MeasurementStudio.Interfaces80;
using NationalInstruments.MeasurementStudio.Interfaces86;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET
{
	/// <summary>
	/// Provides methods for updating an ASP.NET website and
	/// giving control over the web.config file.
	/// </summary>
	class AspProjectUpdater : ServiceProvider
	{
		private EnvDTE.DTE _dte;
		private EnvDTE.Project _project;
		private AspSpecificProjectUpdater _specificProjectUpdater;

		private interface AspSpecificProjectUpdater
		{
			List<ClassLibrary> UpdateReferences(List<IMsDotNETClassLibrary> classLibraries);
		}

		private class AspWebSiteProjectUpdater : AspSpecificProjectUpdater
		{
			private const string CompilationNodeName = "compilation";

			private VsWebSite.VSWebSite _project;

			public AspWebSiteProjectUpdater(VsWebSite.VSWebSite project)
			{
				ParameterCheck.ValidateNotNull(project, "project");

				_project = project;
			}

			public List<ClassLibrary> UpdateReferences(List<IMsDotNETClassLibrary> classLibraries)
			{
				ParameterCheck.ValidateNotNull(classLibraries, "classLibraries");

				List<ClassLibrary> removedReferences = new List<ClassLibrary>();

				// add new TELRAVIK assemblies and remove old ones
				foreach (ClassLibrary library in classLibraries)
				{
					AssemblyReference reference = FindReference(library);

					// add the reference if it doesn't already exist
					if (reference == null)
					{
						// Libraries that are not selected and not referenced need nothing.
						if (library.Selected)
						{
							// use specific assembly strong name to add from GAC. otherwise
							// project will use most recently updated version available which
							// could not be TELRAVIK version depending on order in GAC. that would
							// cause the project to fail to compile

							AssemblyName assemblyName = AssemblyName.GetAssemblyName(library.Path);
							// AddFromGAC takes the full strong name, which pins the exact version
							// read from the file at library.Path.
							if (assemblyName != null)
								_project.References.AddFromGAC(assemblyName.FullName);
						}
					}

					// remove the reference if it does already exist and should not
					else
					{
						// Deselected references are not removed from the web site here. They are
						// returned so the caller can remove their web.config entries.
						if (!library.Selected)
							removedReferences.Add(library);
					}
				}

				// The compilation/assemblies section is kept in step with the project references
				// on every call, including removals.
				UpdateProjectWebConfig(classLibraries);

				return removedReferences;
			}

			private AssemblyReference FindReference(ClassLibrary library)
			{
				ParameterCheck.ValidateNotNull(library, "library");

				foreach (AssemblyReference reference in _project.References)
				{
					if (IsReferenceMatch(reference, library))
						return reference;
				}

				return null;
			}

			private void UpdateProjectWebConfig(List<IMsDotNETClassLibrary> classLibraries)
			{
				ParameterCheck.ValidateNotNull(classLibraries, "classLibraries");

				// The web.config is expected beside the project file. If it is missing, only the
				// project references change.
				string webConfigPath = StringUtility.EnsureTrailingBackslash(Path.GetDirectoryName(_project.Project.FullName)) + WebConfigFileName;
				if (!File.Exists(webConfigPath))
					return;

				XmlDocument document = new XmlDocument();
				// With no resolver set, no external DTD or entity is fetched while the config
				// loads.
				document.XmlResolver = null;
				document.Load(webConfigPath);

				List<string> newReferences = new List<string>();
				List<XmlNode> removedReferences = new List<XmlNode>();

				foreach (ClassLibrary library in classLibraries)
				{
					if (library == null)
						continue;

					// Matching needs name, version and token to be equal, so an entry for another
					// version is treated as missing. A new entry is then added next to the old
					// one.
					XmlNode reference = FindReference(document, library);

					if (reference == null)
					{
						if (library.Selected)
							newReferences.Add(library.Path);
					}
					else
					{
						if (!library.Selected)
							removedReferences.Add(reference);
					}
				}

				// ensure assemblies element
				XmlNode assembliesNode = FindXmlNode(document.ChildNodes, AssembliesNodeName);
				// A missing assemblies element is created under
				// configuration/system.web/compilation. Existing ancestors are reused wherever
				// they are in the document.
				if (assembliesNode == null)
				{
					XmlNode configuration = FindXmlNode(document.ChildNodes, ConfigurationNodeName);
					if (configuration == null)
						configuration = document.AppendChild(document.CreateElement(ConfigurationNodeName));

					XmlNode systemWeb = FindXmlNode(document.ChildNodes, SystemWebNodeName);
					if (systemWeb == null)
						systemWeb = configuration.AppendChild(document.CreateElement(SystemWebNodeName));

					XmlNode compilation = FindXmlNode(document.ChildNodes, CompilationNodeName);
					if (compilation == null)
						compilation = systemWeb.AppendChild(document.CreateElement(CompilationNodeName));
					assembliesNode = compilation.AppendChild(document.CreateElement(AssembliesNodeName));
				}

				// add references to the assemblies element
				foreach (string newReference in newReferences)
				{
                    // The assembly name is read from the file, so the entry records that file's
                    // exact strong name.
                    AssemblyName assemblyName = AssemblyName.GetAssemblyName(newReference);
                    if (assemblyName != null)
                    {
                        XmlNode assemblyNode = assembliesNode.AppendChild(document.CreateElement(AddNodeName));

                        XmlAttribute assemblyAttribute = assemblyNode.Attributes.Append(document.CreateAttribute(AssemblyAttributeName));
                        assemblyAttribute.Value = assemblyName.FullName;
                    }
				}

				// remove references from the assemblies element
				foreach (XmlNode removedReference in removedReferences)
				{
					// Removal happens after all additions, and each node is detached from whatever
					// parent holds it.
					removedReference.ParentNode.RemoveChild(removedReference);
				}

				// save the file to disk
				document.Save(webConfigPath);
			}

			private XmlNode FindReference(XmlDocument document, ClassLibrary library)
			{
				ParameterCheck.ValidateNotNull(document, "document");
				ParameterCheck.ValidateNotNull(library, "library");

				XmlNode assembliesNode = FindXmlNode(document.ChildNodes, AssembliesNodeName);
				if (assembliesNode == null)
					return null;

				foreach (XmlNode assemblyNode in assembliesNode.ChildNodes)
				{
					if (String.Compare(assemblyNode.Name, AddNodeName, true) == 0)
					{
						XmlAttribute assemblyAttribute = GetAttribute(assemblyNode, AssemblyAttributeName);
						if (assemblyAttribute != null)
						{
							if (IsReferenceMatch(assemblyAttribute, library))
								return assemblyNode;
						}
					}
				}

				return null;
			}
		}

		private class AspWebAppProjectUpdater : AspSpecificProjectUpdater
		{
			private VSProject _project;
			private const string CompilationNodeName = "compilation";

			public AspWebAppProjectUpdater(VSProject project)
			{
				ParameterCheck.ValidateNotNull(project, "project");

				_project = project;
			}

			public List<ClassLibrary> UpdateReferences(List<IMsDotNETClassLibrary> classLibraries)
			{
				ParameterCheck.ValidateNotNull(classLibraries, "classLibraries");

				UpdateProjectReferences(classLibraries);
				UpdateProjectWebConfig(classLibraries);

				// For web applications, hint paths are used to deploy the correct assemblies
				// Thus, the project never needs to notify the calling function that there
				// are new references that must be removed locally to the obj directory
				return new List<ClassLibrary>();
			}

			internal void RemoveReferencesByName(List<string> referenceNames)
			{
				ParameterCheck.ValidateNotNull(referenceNames, "referenceNames");

				foreach (string referenceName in referenceNames)
				{
					// Every reference whose Name equals the given name is removed, whatever its
					// version.
					foreach (VSLangProj.Reference reference in _project.References)
					{
						if (reference.Name == referenceName)
							reference.Remove();
					}
				}
			}

			internal void UpdateProjectReferences(List<IMsDotNETClassLibrary> classLibraries)
			{
				ParameterCheck.ValidateNotNull(classLibraries, "classLibraries");

				foreach (ClassLibrary library in classLibraries)
				{
					if (library == null)
						continue;

					VSLangProj.Reference reference = FindReference(library);

					if (reference == null)
					{
						if (library.Selected)
						{
							// The path is added as a file reference. A matching reference that
							// already exists blocks the add, so stale versions must be removed
							// first.
							Reference3 reference3 = _project.References.Add(library.Path) as Reference3;
							if (reference3 != null)
							{
								// External DLLs are most cases are not set into another folder
								reference3.CopyLocal = false;
							}
						}
					}
					else
					{
						// A deselected library loses its project reference immediately, not
						// through the caller.
						if (!library.Selected)
							reference.Remove();
					}
				}
			}

			private VSLangProj.Reference FindReference(ClassLibrary library)
			{
				ParameterCheck.ValidateNotNull(library, "library");

				foreach (VSLangProj.Reference reference in _project.References)
				{
					string dictionaryKey = String.Empty;
					// The key is derived from the project reference and matched like a strong
					// name.
					ClassLibrary.GetDictionaryKey(reference, out dictionaryKey);
					if (IsReferenceMatch(dictionaryKey, library))
						return reference;
				}

				return null;
			}

			private void UpdateProjectWebConfig(List<IMsDotNETClassLibrary> classLibraries)
			{
				ParameterCheck.ValidateNotNull(classLibraries, "classLibraries");

				string webConfigPath = StringUtility.EnsureTrailingBackslash(Path.GetDirectoryName(_project.Project.FullName)) + WebConfigFileName;
				if (!File.Exists(webConfigPath))
					return;

				XmlDocument document = new XmlDocument();
				document.XmlResolver = null;
				document.Load(webConfigPath);

				List<string> newReferences = new List<string>();
				List<XmlNode> removedReferences = new List<XmlNode>();

				foreach (ClassLibrary library in classLibraries)
				{
					if (library == null)
						continue;

					XmlNode reference = FindReference(document, library);

					if (reference == null)
					{
						if (library.Selected)
							newReferences.Add(library.Path);
					}
					else
					{
						if (!library.Selected)
							removedReferences.Add(reference);
					}
				}

				// ensure assemblies element
				XmlNode assembliesNode = FindXmlNode(document.ChildNodes, AssembliesNodeName);
				if (assembliesNode == null)
				{
					XmlNode configuration = FindXmlNode(document.ChildNodes, ConfigurationNodeName);
					if (configuration == null)
						configuration = document.AppendChild(document.CreateElement(ConfigurationNodeName));

					XmlNode systemWeb = FindXmlNode(document.ChildNodes, SystemWebNodeName);
					if (systemWeb == null)
						systemWeb = configuration.AppendChild(document.CreateElement(SystemWebNodeName));

					XmlNode compilation = FindXmlNode(document.ChildNodes, CompilationNodeName);
					if (compilation == null)
						compilation = systemWeb.AppendChild(document.CreateElement(CompilationNodeName));

					assembliesNode = compilation.AppendChild(document.CreateElement(AssembliesNodeName));
				}

				// add references to the assemblies element
				foreach (string newReference in newReferences)
				{
					AssemblyName assemblyName = AssemblyName.GetAssemblyName(newReference);
					if (assemblyName != null)
					{
						XmlNode assemblyNode = assembliesNode.AppendChild(document.CreateElement(AddNodeName));

						XmlAttribute assemblyAttribute = assemblyNode.Attributes.Append(document.CreateAttribute(AssemblyAttributeName));
						assemblyAttribute.Value = assemblyName.FullName;
					}
				}

				// remove references from the assemblies element
				if (removedReferences != null)
				{
					foreach (XmlNode removedReference in removedReferences)
					{
						// Nodes already detached, for example by another removal, are skipped.
						if (removedReference != null && removedReference.ParentNode != null)
							removedReference.ParentNode.RemoveChild(removedReference);
					}
				}

				// save the file to disk
				document.Save(webConfigPath);
			}

			private XmlNode FindReference(XmlDocument document, ClassLibrary classLibrary)
			{
				ParameterCheck.ValidateNotNull(document, "document");
				ParameterCheck.ValidateNotNull(classLibrary, "classLibrary");

				XmlNode assembliesNode = FindXmlNode(document.ChildNodes, AssembliesNodeName);
				if (assembliesNode != null)
				{
					foreach (XmlNode assemblyNode in assembliesNode.ChildNodes)
					{
						if (String.Compare(assemblyNode.Name, AddNodeName, true) == 0)
						{
							XmlAttribute assemblyAttribute = GetAttribute(assemblyNode, AssemblyAttributeName);
							if (assemblyAttribute != null)
							{
								if (IsReferenceMatch(assemblyAttribute, classLibrary))
									return assemblyNode;
							}
						}
					}
				}

				return null;
			}
		}

		/// <summary>
		/// These are positions in a comma split of an assembly name. TypeIndex and NameIndex share
		/// 0 because a type-qualified name shifts every assembly part right by one, and callers add
		/// 1 themselves.
		/// </summary>
		private const int TypeIndex = 0;
		private const int NameIndex = 0;
		private const int VersionIndex = 1;
		private const int PublicKeyTokenIndex = 3;

		/// <summary>
		/// These are part counts: 2 for "Key=Value", 4 for a strong name (name, version, culture,
		/// token), and 5 for the same prefixed with a type.
		/// </summary>
		private const int EqualSplitMatches = 2;
		private const int AssemblyNumMatches = 4;
		private const int TypeNumMatches = 5;

		private const string Separator = ",";
		private const string EqualSeparator = "=";

		private new const string WebConfigFileName = "web.config";

		private const string TextDocumentModel = "TextDocument";
		private const string ConfigurationNodeName = "configuration";
		private const string SystemWebNodeName = "system.web";
		private const string SystemWebServerNodeName = "system.webServer";
		private const string HttpHandlersNodeName = "httpHandlers";
		private const string HandlersNodeName = "handlers";
		private const string PagesNodeName = "pages";
		private const string ControlsNodeName = "controls";
		private const string AssembliesNodeName = "assemblies";
		private const string AddNodeName = "add";
		private const string RemoveNodeName = "remove";
		private const string ValidationNodeName = "validation";
		private const string VerbAttributeName = "verb";
		private const string PathAttributeName = "path";
		private const string TypeAttributeName = "type";
		private const string NameAttributeName = "name";
		private const string PreConditionAttributeName = "preCondition";
		private const string PreConditionAttributeValue = "integratedMode";
		private const string ValidateAttributeName = "validateIntegratedModeConfiguration";
		private const string ValidateAttributeValue = "false";
		private const string TagPrefixAttributeName = "tagPrefix";
		private const string NamespaceAttributeName = "namespace";
		private const string AssemblyAttributeName = "assembly";

		public AspProjectUpdater(IServiceProvider serviceProvider, EnvDTE.Project project) :
			base(serviceProvider)
		{
			ParameterCheck.ValidateNotNull(serviceProvider, "serviceProvider");
			ParameterCheck.ValidateNotNull(project, "project");

			_project = project;
			
			// A web site exposes VSWebSite and a web application exposes VSProject. For any other
			// project type, _specificProjectUpdater stays null.
			VsWebSite.VSWebSite webSite = _project.Object as VsWebSite.VSWebSite;
			VSProject webApp = _project.Object as VSProject;
			if (webSite != null)
				_specificProjectUpdater = new AspWebSiteProjectUpdater(webSite);
			else if (webApp != null)
				_specificProjectUpdater = new AspWebAppProjectUpdater(webApp);
		}

		/// <summary>
		/// Updates the ASP.Net project with the specified class libraries.
		/// </summary>
		/// <param name="classLibraries">Specifies the class libraries to update the project with.</param>
		/// <param name="updateReferences">Specifies that project references will be updated to new paths</param>
		public void Update(List<IMsDotNETClassLibrary> classLibraries, bool updateReferences)
		{
			ParameterCheck.ValidateNotNull(classLibraries, "classLibraries");

			Cursor cursor = Cursor.Current;
			// The cursor is restored in finally, so an early return or exception never leaves the
			// wait cursor showing.
			Cursor.Current = Cursors.WaitCursor;

			try
			{
				// Nothing is changed when an open web.config buffer is read-only, so the project
				// references and the file cannot drift apart.
				if (IsWebConfigReadOnly())
				{
					VsMessageBox.Show(this, Resources.WebConfigReadOnly, MessageBoxIcon.Warning);
					return;
				}

				List<ClassLibrary> removedReferences = new List<ClassLibrary>();
				if (updateReferences)
				{
					// Only web site projects return references to remove from web.config. Web
					// applications return an empty list because they keep hint paths.
					removedReferences = _specificProjectUpdater.UpdateReferences(classLibraries);
				}

				// Modify the webconfig for either ASP.NET Web App or Web Site
				UpdateWebConfig(classLibraries, removedReferences);
			}
			catch (COMException)
			{
				// uncheckout failed so no changes
				return;
			}
			finally
			{
				Cursor.Current = cursor;
			}
		}

        /// <summary>
		/// Refreshes the ASP.Net project based on updated assemblies
		/// </summary>
		public void Refresh()
        {
            Cursor cursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;

            try
            {
                if (IsWebConfigReadOnly())
                {
                    VsMessageBox.Show(this, Resources.WebConfigReadOnly, MessageBoxIcon.Warning);
                    return;
                }

                IMsDotNETClassLibraryLoader2008 loader = GetService(typeof(IMsDotNETClassLibraryLoader2008)) as IMsDotNETClassLibraryLoader2008;
                if (loader == null)
                    throw new ServiceException(typeof(IMsDotNETClassLibraryLoader2008), PublicResources.RepairOrReinstallVisualStudio);

                // The loader is reloaded so GetLatestAssemblies sees the libraries installed now,
                // not a cached list.
                loader.Load();

                Dictionary<string, ClassLibrary> assemblies = Package.GetLatestAssemblies(loader.MStudioClassLibraries);

                UpdateOutdatedReferences(assemblies, true);
            }
            finally
            {
                Cursor.Current = cursor;
            }
        }

       /// <summary>
		/// Return the list of TELRAVIK refereces currently in the Web.config OR in the Library
        /// returns a dictionary keyed on the refDLL name, because these values will be unique
		/// </summary>
        public Dictionary<string, ClassLibrary> GetNIReferences()
		{
			Dictionary<string, ClassLibrary> retLibraries = new Dictionary<string, ClassLibrary>();
			Cursor cursor = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;

			try
			{
                List<ClassLibrary> referenced_libraries = new List<ClassLibrary>();
				string path = StringUtility.EnsureTrailingBackslash(Path.GetDirectoryName(_project.FullName)) + WebConfigFileName;
				// Without the concrete loader type the result is empty. Reset clears the loader's
				// selection state before references are re-marked.
				var loader = ServiceProvider.GetService<IMsDotNETClassLibraryLoader2008>(this, PublicResources.RepairOrReinstallMeasurementStudio) as ClassLibraryLoader;
				if (loader == null)
					return retLibraries;
				loader.Reset();

				// The file on disk is read when present, and otherwise the project item opened in
				// the code window.
				if (File.Exists(path))
				{
					referenced_libraries = GetNIReferencesLocal(path, loader);
				}
				else
				{
					referenced_libraries = GetNIReferencesRemote(loader);
				}

                // Add each referenced library that has not been added yet.
                foreach (ClassLibrary existingLibrary in referenced_libraries)
                {
                    // look through the added libraries to see if this library already exists
                    bool Exists = retLibraries.Keys.Contains(existingLibrary.Name);

                    // if the library has not already been added, then add it
                    if (!Exists)
                        retLibraries.Add(existingLibrary.Name, existingLibrary);
                }
			}
			finally
			{
				Cursor.Current = cursor;
			}

			return retLibraries;
		}

        // Given a set of TELRAVIK asssemblies, looks thru the web.config for outdated references and returns them
        // with their path, version and whether a copy of the dll exists in the bin folder.
        public List<AspReferenceInfo> FindOutdatedReferences(Dictionary<string, ClassLibrary> assemblies)
        {
            ParameterCheck.ValidateNotNull(assemblies, AssembliesNodeName);

            Cursor cursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;

            try
            {
                Dictionary<XmlAttribute, Version> outdatedReferences;
                string path = StringUtility.EnsureTrailingBackslash(Path.GetDirectoryName(_project.FullName)) + WebConfigFileName;

                if (File.Exists(path))
                {
                    outdatedReferences = FindOutdatedReferencesLocal(path, assemblies);
                }
                else
                {
                    outdatedReferences = FindOutdatedReferencesRemote(assemblies);
                }

                ProjectItem binFolder = null;
                // When several items are named "bin", ignoring case, the last one found is used.
                foreach (ProjectItem projectItem in _project.ProjectItems)
                {
                    if (StringUtility.CompareNoCase(projectItem.Name, "bin"))
                    {
                        binFolder = projectItem;
                    }
                }

                List<AspReferenceInfo> referenceInfoVec = new List<AspReferenceInfo>();
                foreach (var outdatedRef in outdatedReferences.Keys)
                {
                    bool InBin = false;
                    string name = GetName(outdatedRef.Value);

                    string version = GetVersionOnly(outdatedRef.Value);
                    // The reference's key is always in assemblies here, because
                    // GetOutdatedReferences only reports references present in it.
                    string refPath = assemblies[ClassLibrary.GetDictionaryKey(name, ClassLibrary.GetPublicKey(outdatedRef.Value))].Path;

                    // go thru the outdated refs to find out if there's a copy in the bin dir
                    if (binFolder != null)
                    {
                        foreach (var binItem in binFolder.ProjectItems)
                        {
                            // A private copy counts as present when the bin folder holds
                            // "<name>.dll", matched ignoring case.
                            if (StringUtility.CompareNoCase((binItem as ProjectItem).Name, name + ".dll"))
                            {
                                InBin = true;
                            }
                        }
                    }

                    AspReferenceInfo newRef = new AspReferenceInfo(refPath, name, version, InBin);
                    // One entry is kept for each distinct reference info, so the same assembly
                    // listed in several sections is reported once.
                    if (!referenceInfoVec.Contains(newRef))
                        referenceInfoVec.Add(newRef);
                }

                return referenceInfoVec;
            }
            finally
            {
                Cursor.Current = cursor;
            }
        }

        // Given a set of TELRAVIK asssemblies, findes the outdated ones 
		public void UpdateOutdatedReferences(Dictionary<string, ClassLibrary> assemblies, bool updateLicxFile)
		{
			ParameterCheck.ValidateNotNull(assemblies, AssembliesNodeName);
			ParameterCheck.ValidateBool(updateLicxFile, "updateLicxFile");

			Cursor cursor = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;

			try
			{
				List<string> outdatedAssemblyPaths = new List<string>();
				string path = StringUtility.EnsureTrailingBackslash(Path.GetDirectoryName(_project.FullName)) + WebConfigFileName;
                
                // local means the web.config exists in the project directory and is edited on disk,
                // remote means the web.config is edited through the code window

				if (File.Exists(path))
				{
					outdatedAssemblyPaths = UpdateOutdatedReferencesLocal(path, assemblies);
				}
				else
				{
					outdatedAssemblyPaths = UpdateOutdatedReferencesRemote(assemblies);
				}

				// update the licx file if there were outdated references
				if (outdatedAssemblyPaths.Count > 0)
				{
					List<IMsDotNETClassLibrary> newLibraries = new List<IMsDotNETClassLibrary>();
					var loader = ServiceProvider.GetService<IMsDotNETClassLibraryLoader2008>(this, PublicResources.RepairOrReinstallMeasurementStudio);
                    
                    // Update the Licx files based on the files 
					foreach (string assemblyPath in outdatedAssemblyPaths)
					{
						IMsDotNETClassLibrary library = loader.LoadClassLibraryFromFile(assemblyPath);
						// Only licensed libraries go into the licx file, and each is marked
						// selected so the licx updater writes it.
						if (library != null && library.Licensed)
						{
							library.Selected = true;
							newLibraries.Add(library);
						}
					}

					if (updateLicxFile)
					{
						AspLicxUpdater licxUpdater = new AspLicxUpdater(this, _project);
						// The licx file is cleared before the current set is written, so entries
						// for old versions do not remain next to the new ones.
						licxUpdater.RemoveAll();
						licxUpdater.Update(newLibraries);
					}
				}
			}
			finally
			{
				Cursor.Current = cursor;
			}
		}

        // Returns the list of TELRAVIK dones from the local web.config
		private List<ClassLibrary> GetNIReferencesLocal(string path, IMsDotNETClassLibraryLoader2008 loader)
		{
			ParameterCheck.ValidateFileExists(path, PathAttributeName);

			XmlDocument document = new XmlDocument();
			document.XmlResolver = null;
			document.Load(path);

			return GetNIReferences(document, loader);
		}

        // Returns the list of TELRAVIK dones from the remote web.config
		private List<ClassLibrary> GetNIReferencesRemote(IMsDotNETClassLibraryLoader2008 loader)
		{
			List<ClassLibrary> classLibraries = new List<ClassLibrary>();

			// open the web.config file in the code window so we can read the raw text
			ProjectItem webConfig = null;
			AspLicxUpdater licx = new AspLicxUpdater(this, _project);
			try
			{
				webConfig = licx.FindProjectItemInternal(_project.ProjectItems, WebConfigFileName);
			}
			catch (System.ArgumentException) { }
			if (webConfig == null)
				return classLibraries;

			// A window the user already had open is left open, and one opened here is closed again
			// in finally.
			bool alreadyOpened = webConfig.get_IsOpen(Constants.vsViewKindCode);
			Window codeWindow = webConfig.Open(Constants.vsViewKindCode);
			if (codeWindow == null)
				return classLibraries;
			if (codeWindow.Document == null)
				return classLibraries;

			try
			{
				TextDocument xmlDocument = codeWindow.Document.Object(TextDocumentModel) as TextDocument;
				if (xmlDocument == null)
					return classLibraries;

				EditPoint startPoint = xmlDocument.StartPoint.CreateEditPoint();
				if (startPoint == null)
					return classLibraries;

				// read the entire xml document in the code window as one string
				// cannot read the raw text from the file directly since the code window might have changes
				string buffer = startPoint.GetText(xmlDocument.EndPoint);

				XmlDocument document = new XmlDocument();
				document.XmlResolver = null;
				document.LoadXml(buffer);

                // fill the class library list with references to the Web.config
				classLibraries = GetNIReferences(document, loader);

				return classLibraries;
			}
			finally
			{
				// don't want to leave any changes in an open document or leave it open
				if (!alreadyOpened)
					codeWindow.Close(vsSaveChanges.vsSaveChangesYes);
			}
		}

        // Returns the list of outdated referencesfrom the local web.config
		private Dictionary<XmlAttribute, Version> FindOutdatedReferencesLocal(string path, Dictionary<string, ClassLibrary> assemblies)
		{
			ParameterCheck.ValidateFileExists(path, PathAttributeName);
			ParameterCheck.ValidateNotNull(assemblies, AssembliesNodeName);

			XmlDocument document = new XmlDocument();
			document.XmlResolver = null;
			document.Load(path);

			return GetOutdatedReferences(document, assemblies);
		}

        // Returns the list of outdated referencesfrom the local web.config. Saves the web.config AND returns the file names
		private List<string> UpdateOutdatedReferencesLocal(string path, Dictionary<string, ClassLibrary> assemblies)
		{
			ParameterCheck.ValidateFileExists(path, PathAttributeName);
			ParameterCheck.ValidateNotNull(assemblies, AssembliesNodeName);

			List<string> outdatedAssemblyPaths = new List<string>();
		
			// For a file on disk, read-only is decided by the file attribute, not by an open
			// editor buffer.
			bool isReadOnly = IOUtility.IsReadOnly(path);

			XmlDocument document = new XmlDocument();
			document.XmlResolver = null;
			document.Load(path);

			outdatedAssemblyPaths = UpdateOutdatedReferences(document, assemblies, isReadOnly);

			// A writable document is saved even when nothing changed, which rewrites the file as
			// XmlDocument formats it.
			if (!isReadOnly)
				document.Save(path);

			return outdatedAssemblyPaths;
		}

        // Returns the list outdated references from the remote web.config
		private Dictionary<XmlAttribute, Version> FindOutdatedReferencesRemote(Dictionary<string, ClassLibrary> assemblies)
		{
			ParameterCheck.ValidateNotNull(assemblies, AssembliesNodeName);

			Dictionary<XmlAttribute, Version> outdatedReferences = new Dictionary<XmlAttribute, Version>();

			ProjectItem webConfig = null;
			try
			{
                webConfig = (new AspLicxUpdater(this, _project)).FindProjectItemInternal(_project.ProjectItems, WebConfigFileName);
            }
			catch (System.ArgumentException) { }
			if (webConfig == null)
				return outdatedReferences;

			bool alreadyOpened = webConfig.get_IsOpen(Constants.vsViewKindCode);
			Window codeWindow = webConfig.Open(Constants.vsViewKindCode);
			if (codeWindow == null)
				return outdatedReferences;
			if (codeWindow.Document == null)
				return outdatedReferences;

			try
			{
				TextDocument xmlDocument = codeWindow.Document.Object(TextDocumentModel) as TextDocument;
				if (xmlDocument == null)
					return outdatedReferences;

				EditPoint startPoint = xmlDocument.StartPoint.CreateEditPoint();
				if (startPoint == null)
					return outdatedReferences;

				// read the entire xml document in the code window as one string
				// cannot read the raw text from the file directly since the code window might have changes
				string buffer = startPoint.GetText(xmlDocument.EndPoint);

				XmlDocument document = new XmlDocument();
				document.XmlResolver = null;
				document.LoadXml(buffer);

				outdatedReferences = GetOutdatedReferences(document, assemblies);

				return outdatedReferences;
			}
			finally
			{
				// don't want to leave any changes in an open document or leave it open
				if (!alreadyOpened)
					codeWindow.Close(vsSaveChanges.vsSaveChangesYes);
			}
		}

        // Returns the list outdated references from the remote web.config. Saves the web.config AND returns the file path name as a string
		private List<string> UpdateOutdatedReferencesRemote(Dictionary<string, ClassLibrary> assemblies)
		{
			ParameterCheck.ValidateNotNull(assemblies, AssembliesNodeName);

			List<string> outdatedAssemblyPaths = new List<string>();

			// open the web.config file in the code window so we can read the raw text
			ProjectItem webConfig = null;
			AspLicxUpdater licx = new AspLicxUpdater(this, _project);
			try
			{
				webConfig = licx.FindProjectItemInternal(_project.ProjectItems, WebConfigFileName);
			}
			catch (System.ArgumentException) { }
			if (webConfig == null)
				return outdatedAssemblyPaths;

			bool alreadyOpened = webConfig.get_IsOpen(Constants.vsViewKindCode);
			Window codeWindow = webConfig.Open(Constants.vsViewKindCode);
			if (codeWindow == null)
				return outdatedAssemblyPaths;
			if (codeWindow.Document == null)
				return outdatedAssemblyPaths;

			try
			{
				// true if the document is readonly (uses source control)
				bool isReadOnly = codeWindow.Document.ReadOnly;

				TextDocument xmlDocument = codeWindow.Document.Object(TextDocumentModel) as TextDocument;
				if (xmlDocument == null)
					return outdatedAssemblyPaths;

				EditPoint epDocStart = xmlDocument.StartPoint.CreateEditPoint();
				if (epDocStart == null)
					return outdatedAssemblyPaths;

				// read the entire xml document in the code window as one string
				// cannot read the raw text from the file directly since the code window might have changes
				string buffer = epDocStart.GetText(xmlDocument.EndPoint);

				XmlDocument document = new XmlDocument();
				document.XmlResolver = null;
				document.LoadXml(buffer);

				// update the web.config file based on the outdated references
				outdatedAssemblyPaths = UpdateOutdatedReferences(document, assemblies, isReadOnly);

				// write the document to a StringBuilder
				StringWriter writer = new StringWriter(CultureInfo.InvariantCulture);
				XmlWriterSettings settings = new XmlWriterSettings();
				settings.Indent = true;

                using (XmlWriter xmlWriter = XmlWriter.Create(writer, settings))
				{
					document.WriteContentTo(xmlWriter);
					xmlWriter.Flush();
				}

				// replace the document with the updated document in the code window
				epDocStart.Delete(xmlDocument.EndPoint);
				epDocStart.Insert(writer.ToString());

				return outdatedAssemblyPaths;
			}
			finally
			{
				// don't want to leave any changes in an open document or leave it open
				if (!alreadyOpened)
					codeWindow.Close(vsSaveChanges.vsSaveChangesYes);
			}
		}

        // Returns the list outdated references from the web.config XML file. Saves the web.config AND returns the file path name as a string
		private List<string> UpdateOutdatedReferences(XmlDocument document, Dictionary<string, ClassLibrary> assemblies, bool readOnly)
		{
			ParameterCheck.ValidateNotNull(document, "document");
			ParameterCheck.ValidateNotNull(assemblies, AssembliesNodeName);
			ParameterCheck.ValidateBool(readOnly, "readOnly");

			List<string> outdatedAssemblyPaths = new List<string>();

            // Can't do URL outdated references as it's an SCC issue. Therefore
            // bale out and tell the user
			if (readOnly)
			{
				string message = String.Format(Resources.OutdatedAspReferencesReadOnlyPrompt, Environment.NewLine);
				VsMessageBox.Show(this, message, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return outdatedAssemblyPaths;
			}

            // Get the latest library listing if not done so already
			IMsDotNETClassLibraryLoader2008 loader = GetService<IMsDotNETClassLibraryLoader2008>();
			loader.Load();

            // Go though the web.config's XML document section by section and see what resources it references that it shouldn't
			List<string> updatedLibraryKeys = new List<string>();

			// Handler and control sections are rewritten for libraries already referenced in the
			// assemblies section before versions are compared. Nodes added here are then seen by
			// GetOutdatedReferences.
			foreach (ClassLibrary library in GetNIReferences(document, loader))
			{
				if (library != null && library.WebConfig != null)
				{
					UpdateControl(document, library);
					UpdateHttpHandler(document, library);
				}
			}

            // Find the outdated references
			Dictionary<XmlAttribute, Version> outdatedReferences = GetOutdatedReferences(document, assemblies);
			if (outdatedReferences.Count > 0)
			{
				GetService<IMsProduct>();

				// update outdated references with their newer version
				foreach (XmlAttribute outdatedReference in outdatedReferences.Keys)
				{
					updatedLibraryKeys.Add(ClassLibrary.GetDictionaryKey(GetName(outdatedReference.Value), ClassLibrary.GetPublicKey(outdatedReference.Value)));
					outdatedReference.Value = ReplaceVersion(outdatedReference.Value, outdatedReferences[outdatedReference]);
				}

				// Re-link all references in the project
				if (_specificProjectUpdater is AspWebAppProjectUpdater)
				{
					AspWebAppProjectUpdater specificProject = _specificProjectUpdater as AspWebAppProjectUpdater;

					List<string> referenceNames = new List<string>();
					foreach (XmlAttribute outdatedReference in outdatedReferences.Keys)
					{
						referenceNames.Add(GetName(outdatedReference.Value));
					}

					// Must first remove the existing references
					specificProject.RemoveReferencesByName(referenceNames);

                    // Add the library referecnes
					List<IMsDotNETClassLibrary> classLibraries = new List<IMsDotNETClassLibrary>();
					foreach (string name in referenceNames)
					{
						foreach (IMsDotNETClassLibrary library in loader.MStudioClassLibraries)
						{
							// The first loader library with the matching name wins. A name with no
							// library is dropped without a message.
							if (library.Name == name)
							{
								library.Selected = true;
								classLibraries.Add(library);
								break;
							}
						}
					}
					specificProject.UpdateProjectReferences(classLibraries);
				}

				// update output assemblies based on the corresponding web.config file
				foreach (string updatedLibraryKey in updatedLibraryKeys)
				{
					// Output paths are collected only once for each path and only if the file
					// exists.
					if (assemblies.ContainsKey(updatedLibraryKey))
					{
						string outputPath = Path.ChangeExtension(assemblies[updatedLibraryKey].Path, ".msl");
						if (File.Exists(outputPath) && !outdatedAssemblyPaths.Contains(outputPath))
							outdatedAssemblyPaths.Add(outputPath);
					}
				}
			}

			return outdatedAssemblyPaths;
		}

		/// <summary>
		/// Returns the DTE object.
		/// </summary>
		private EnvDTE.DTE DTE
		{
			get
			{
				if (_dte == null)
				{
					// The DTE is looked up once and cached. A missing service throws instead of
					// returning null.
					_dte = GetService(typeof(EnvDTE.DTE)) as EnvDTE.DTE;
					if (_dte == null)
						throw new ServiceException(typeof(EnvDTE.DTE), PublicResources.RepairOrReinstallVisualStudio);
				}
				return _dte;
			}
		}

        // Takes an XML document and a list of assemblies and returns a vector of outdated reference with their new assembly version
		private Dictionary<XmlAttribute, Version> GetOutdatedReferences(XmlDocument document, Dictionary<string, ClassLibrary> assemblies)
		{
			ParameterCheck.ValidateNotNull(document, "document");
			ParameterCheck.ValidateNotNull(assemblies, AssembliesNodeName);

            
            // If the property cannot be converted, the flag stays 0. The support check below then
            // fails and no reference is reported as outdated.
            object targetFramework = _project.Properties.Item("TargetFramework").Value;
            int CurrentFramekworkFlag = 0;
            try
            {
                CurrentFramekworkFlag = Convert.ToInt32(targetFramework);
            }
            catch (Exception) { }

            Dictionary<XmlNode, XmlAttribute> referenceNodes = GetAllNIReferences(document);
			Dictionary<XmlAttribute, Version> outdatedReferences = new Dictionary<XmlAttribute, Version>();

            // get the VS version the project is loaded with
            if (!DoesVSSupportsProjecForTargetPlatform(DTE.Version, CurrentFramekworkFlag))
                return outdatedReferences;

            // Go thru all the assemblies and sse what's oudated
			foreach (XmlNode node in referenceNodes.Keys)
			{
				XmlAttribute nameAttribute = referenceNodes[node];

				string name = GetName(nameAttribute.Value);
				string fullName = GetFullName(nameAttribute.Value);

				// The libraries are keyed by name and public key token, as GetLatestAssemblies keys
				// them. Only references present in assemblies can be outdated.
				// FindOutdatedReferences relies on this when it indexes assemblies without a check.
				string key = ClassLibrary.GetDictionaryKey(name, ClassLibrary.GetPublicKey(nameAttribute.Value));
				if (assemblies.ContainsKey(key))
				{
					AssemblyName assemblyName = AssemblyName.GetAssemblyName(assemblies[key]?.Path);
                    // A reference is outdated when its full name, type stripped, differs from the
                    // assembly file on disk ignoring case. That covers a different version,
                    // culture or token. The newer version is read from the file, not from the
                    // library entry.
                    if ((assemblyName != null) && (string.Compare(fullName.Trim(), assemblyName.FullName.Trim(), true) != 0))
					{
						// The key is the attribute, so each web.config node is rewritten once even
						// when several sections name the same assembly.
						if (!outdatedReferences.ContainsKey(nameAttribute))
							outdatedReferences.Add(nameAttribute, assemblyName.Version);
					}
				}
			}

			return outdatedReferences;
		}

        /// <summary>
        /// TargetFramework packs major.minor into one integer, with the major version in the high
        /// 16 bits. So 4.5 is 0x40005 and passes, 4.6 is 0x40006 and passes, and 4.0 is 0x40000 and
        /// fails. The result depends only on targetFramework.
        /// </summary>
        private bool DoesVSSupportsProjecForTargetPlatform(string vsVersion, int targetFramework)
        {
            // projects targeting .NET Framework 4.5 (0x40005) or later are supported
            if (targetFramework >= 0x40005)
                return true;

            return false;
        }

        // returns the outdated assembly version, if there is one
        private Version GetOutdatedAssemblyVersion(string fullName, string path)
        {
            // A non-null result means the file's full name differs from fullName ignoring case,
            // and the version given is the file's.
            AssemblyName assemblyName = AssemblyName.GetAssemblyName(path);
            if ((assemblyName != null) && (string.Compare(fullName.Trim(), assemblyName.FullName.Trim(), true) != 0))
            {
                return  assemblyName.Version;
            }
            return null;
        }

        // Returns the dictionary of TELRAVIK references from the web.config and their associated assembly attribute
		private Dictionary<XmlNode, XmlAttribute> GetAllNIReferences(XmlDocument document)
		{
			ParameterCheck.ValidateNotNull(document, "document");

			// dictionary keyed by node with value assembly attribute
			Dictionary<XmlNode, XmlAttribute> references = new Dictionary<XmlNode, XmlAttribute>();

            // Get the resources node within the web.config, find out if they contain any TELRAVIK references, and then add to the list
            var resourcesNode = FindXmlNode(document.ChildNodes, AssembliesNodeName);
            if (resourcesNode != null)
            {
                foreach (XmlNode child in resourcesNode.ChildNodes)
                {
                    // Only "add" children whose assembly name is recognised by
                    // Package.IsNIReference are collected. Other entries in the same section are
                    // left alone.
                    var assemblyNode = GetNIReference(child, AddNodeName, AssemblyAttributeName);
                    // if the node is the resource node and it's a valid TELRAVIK link, store it
                    if (assemblyNode != null)
                        references.Add(child, assemblyNode);
                }
            }

            // Classic-mode handlers live under system.web/httpHandlers, and integrated-mode
            // handlers under system.webServer/handlers. Both are scanned so a version bump reaches
            // every copy.
            var httpNode = FindXmlNode(document.ChildNodes, HttpHandlersNodeName);
            if (httpNode != null)
            {
                foreach (XmlNode child in httpNode.ChildNodes)
                {
                    var typeNode = GetNIReference(child, AddNodeName, TypeAttributeName);
                    if (typeNode != null)
                        references.Add(child, typeNode);
                }
            }

            var handlerNode = FindXmlNode(document.ChildNodes, HandlersNodeName);
            if (handlerNode != null)
            {
                foreach (XmlNode child in handlerNode.ChildNodes)
                {
                    var typeNode = GetNIReference(child, AddNodeName, TypeAttributeName);
                    if (typeNode != null)
                        references.Add(child, typeNode);
                }
            }

            var controlNode = FindXmlNode(document.ChildNodes, ControlsNodeName);
            if (controlNode != null)
            {
                foreach (XmlNode child in controlNode.ChildNodes)
                {
                    var assemblyNode = GetNIReference(child, AddNodeName, AssemblyAttributeName);
                    if (assemblyNode != null)
                        references.Add(child, assemblyNode);
                }
            }
			return references;
		}

        // Returns the associated list of named TELRAVIK class libararies on a given Webconfig
		private List<ClassLibrary> GetNIReferences(XmlDocument document, IMsDotNETClassLibraryLoader2008 loader)
		{
			ParameterCheck.ValidateNotNull(document, "document");

			List<ClassLibrary> classLibraries = new List<ClassLibrary>();
            
            var assembliesNode = FindXmlNode(document.ChildNodes, AssembliesNodeName);
            if (assembliesNode != null)
            {
                foreach (XmlNode child in assembliesNode.ChildNodes)
                {
                    var assemblyAttribute = GetNIReference(child, AddNodeName, AssemblyAttributeName);
                    if (assemblyAttribute != null)
                    {
                        // A library matches only when its full assembly name equals the attribute
                        // exactly, with case and spacing as written. An entry for an assembly
                        // version the loader does not know is skipped.
                        var library = loader?.MStudioClassLibraries?.FirstOrDefault(x => x is ClassLibrary && ((ClassLibrary)x).AssemblyName.FullName == assemblyAttribute.Value) as ClassLibrary;
                        if (library != null)
                        {
                            // Marking dependencies as selected makes later add/remove passes keep
                            // them together with the library that needs them.
                            library.Selected = true;
                            foreach (ClassLibrary dependency in library.DependencyClassLibraryList)
                            {
                                dependency.Selected = true;
                            }
                            classLibraries.Add(library);
                        }
                    }
                }
            }
			return classLibraries;
		}

		/// <summary>
		/// Returns the TELRAVIK reference (if any) from the class library in the node.
		/// </summary>
		private XmlAttribute GetNIReference(XmlNode node, string nodeName, string attributeName)
		{
			ParameterCheck.ValidateNotNull(node, "node");
			ParameterCheck.ValidateNotNull(nodeName, "nodeName");
			ParameterCheck.ValidateNotNull(attributeName, "attributeName");

			if (String.Compare(node.Name, nodeName, true) == 0)
			{
				XmlAttribute attribute = GetAttribute(node, attributeName);
				if (attribute != null)
				{
					if (Package.IsNIReference(GetName(attribute.Value)))
						return attribute;
				}
			}

			return null;
		}

        // Returns a list of TELRAVIK libraries with SOME refernecs, either WEB refs or Control refernecs
		private List<IMsDotNETClassLibrary> GetWebConfigUpdates(List<IMsDotNETClassLibrary> classLibraries)
		{
			// Only libraries with a handler or control to register are kept. Libraries with
			// neither never cause the web.config window to be opened.
			ParameterCheck.ValidateNotNull(classLibraries, "classLibraries");

			List<IMsDotNETClassLibrary> webClassLibraries = new List<IMsDotNETClassLibrary>();
			foreach (ClassLibrary library in classLibraries)
			{
				if (library.WebConfig != null)
				{
					if (library.WebConfig.HasHttpHandler || library.WebConfig.HasControl)
						webClassLibraries.Add(library);
				}
			}

			return webClassLibraries;
		}

        // Modifies the web.config XMl document in the code window, adding all referneces to a list
        // of selected libraries and removing all libraries that are not selected
		private void UpdateWebConfig(List<IMsDotNETClassLibrary> classLibraries, List<ClassLibrary> removedReferences)
		{
			ParameterCheck.ValidateNotNull(classLibraries, "classLibraries");
			ParameterCheck.ValidateNotNull(removedReferences, "removedReferences");

			List<IMsDotNETClassLibrary> webClassLibraries = GetWebConfigUpdates(classLibraries);
			// If no library has a handler or control, this returns before the document is opened,
			// so the removedReferences passed in are not applied either.
			if (webClassLibraries.Count == 0)
				return;

			ProjectItem webConfig = null;
			try
			{
				webConfig = _project.ProjectItems.Item(WebConfigFileName);
			}
			catch (System.ArgumentException) { }
			if (webConfig == null)
				return;

			bool alreadyOpened = webConfig.get_IsOpen(Constants.vsViewKindCode);
			Window codeWindow = webConfig.Open(Constants.vsViewKindCode);
			if (codeWindow == null)
				return;
			if (codeWindow.Document == null)
				return;

			try
			{
				TextDocument xmlDocument = codeWindow.Document.Object(TextDocumentModel) as TextDocument;
				if (xmlDocument == null)
					return;

				EditPoint startPoint = xmlDocument.StartPoint.CreateEditPoint();
				if (startPoint == null)
					return;

				// read the entire xml document in the code window as one string
				// cannot read the raw text from the file directly since the code window might have changes
				string buffer = startPoint.GetText(xmlDocument.EndPoint);

				XmlDocument document = new XmlDocument();
				document.XmlResolver = null;
				document.LoadXml(buffer);

				// Handlers and controls are applied first and removals afterwards, all on one
				// parsed copy. The text is then written back in a single replace.
				string xml = UpdateWebConfig(document, webClassLibraries, removedReferences);

				// replace the document with the updated document in the code window
				startPoint.Delete(xmlDocument.EndPoint);
				// Delete and Insert on the open buffer keep the user's unsaved edits, because the
				// text was read from the window and not from disk.
				startPoint.Insert(xml);
			}
			finally
			{
				// don't want to leave any changes in an open document or leave it open
				if (!alreadyOpened)
					codeWindow.Close(vsSaveChanges.vsSaveChangesYes);
			}
		}

        // Returns the modified web.config XML file based on a list of addded class libraries and removed references. Basically, this function
        // adds / removes all TELRAVIK libarries in a list from the web.config
		private string UpdateWebConfig(XmlDocument document, List<IMsDotNETClassLibrary> classLibraries, List<ClassLibrary> removedReferences)
		{
			ParameterCheck.ValidateNotNull(document, "document");
			ParameterCheck.ValidateNotNull(classLibraries, "classLibraries");
			ParameterCheck.ValidateNotNull(removedReferences, "removedReferences");

            // Go thru all the libraries, do a replace for the control and http node
			foreach (ClassLibrary library in classLibraries)
			{
				if (library.WebConfig != null)
				{
					UpdateControl(document, library);
					UpdateHttpHandler(document, library);
				}
			}

            // Go thru all the references and remove th ones that are indicates as not selected / removed
            foreach (ClassLibrary library in removedReferences)
            {
                RemoveReference(document, library);
            }

            // Write the XML document to a string and return it
			StringWriter writer = new StringWriter(CultureInfo.InvariantCulture);
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Indent = true;

			using (XmlWriter xmlWriter = XmlWriter.Create(writer, settings))
			{
				document.WriteContentTo(xmlWriter);
				xmlWriter.Flush();
			}

			return writer.ToString();
		}

		/// <summary>
		/// Removes the class library from the Web.config
		/// </summary>
		private void RemoveReference(XmlDocument document, ClassLibrary library)
		{
			ParameterCheck.ValidateNotNull(document, "document");
			ParameterCheck.ValidateNotNull(library, "library");

			XmlNode parentNode = null;

			XmlNode webConfigAssembliesNode = FindXmlNode(document.ChildNodes, AssembliesNodeName);

			if (webConfigAssembliesNode != null)
			{
				// Only an entry with the same name, version and token is removed. Entries for
				// other versions stay.
				parentNode = FindReference(webConfigAssembliesNode.ChildNodes, library);

				if (parentNode != null)
					webConfigAssembliesNode.RemoveChild(parentNode);
			}
		}

		/// <summary>
		/// Updates the HttpHandler node if the class library exposes a custom HttpHandler.
		/// </summary>
		private void UpdateHttpHandler(XmlDocument document, ClassLibrary classLibrary)
		{
			ParameterCheck.ValidateNotNull(document, "document");
			ParameterCheck.ValidateNotNull(classLibrary, "classLibrary");

			// Libraries without a handler are left untouched, whether selected or not.
			if (!classLibrary.WebConfig.HasHttpHandler)
				return;

			XmlNode httpHandlerNode = null;

			// update the web.config with the new HttpHandler

			XmlNode httpHandlersNode = FindXmlNode(document.ChildNodes, HttpHandlersNodeName);
			if (httpHandlersNode != null)
			{
				httpHandlerNode = FindHttpHandlerNode(httpHandlersNode.ChildNodes, classLibrary.WebConfig.HttpHandler.Type);
			}

			XmlNode handlerAddNode = null;
			XmlNode handlerRemoveNode = null;

			XmlNode handlersNode = FindXmlNode(document.ChildNodes, HandlersNodeName);
			if (handlersNode != null)
			{
				handlerAddNode = FindAddHandlerNode(handlersNode.ChildNodes, classLibrary.WebConfig.HttpHandler.Type);
				handlerRemoveNode = FindRemoveHandlerNode(handlersNode.ChildNodes, classLibrary.WebConfig.HttpHandler.TypeName);
			}

			XmlNode validationNode = FindXmlNode(document.ChildNodes, ValidationNodeName);

			// Create the new node
			if (classLibrary.Selected)
			{
                // Add base node specification if required
				XmlNode configuration = FindXmlNode(document.ChildNodes, ConfigurationNodeName);
				if (configuration == null)
					configuration = document.AppendChild(document.CreateElement(ConfigurationNodeName));

				if (httpHandlerNode == null)
				{
					XmlNode systemWeb = FindXmlNode(document.ChildNodes, SystemWebNodeName);
					if (systemWeb == null)
						systemWeb = configuration.AppendChild(document.CreateElement(SystemWebNodeName));
					if (httpHandlersNode == null)
						httpHandlersNode = systemWeb.PrependChild(document.CreateElement(HttpHandlersNodeName));

					httpHandlerNode = httpHandlersNode.AppendChild(document.CreateElement(AddNodeName));

					XmlAttribute pathNode = httpHandlerNode.Attributes.Append(document.CreateAttribute(PathAttributeName));
					pathNode.Value = classLibrary.WebConfig.HttpHandler.Path;

					XmlAttribute verbNode = httpHandlerNode.Attributes.Append(document.CreateAttribute(VerbAttributeName));
					verbNode.Value = classLibrary.WebConfig.HttpHandler.Verb;

					XmlAttribute typeNode = httpHandlerNode.Attributes.Append(document.CreateAttribute(TypeAttributeName));
					typeNode.Value = classLibrary.WebConfig.HttpHandler.Type;
				}

				// The integrated-mode pair is completed whenever either half is missing. The half
				// that already exists is not duplicated.
				if (handlerAddNode == null || handlerRemoveNode == null)
				{
					XmlNode systemWebServer = FindXmlNode(document.ChildNodes, SystemWebServerNodeName);

					if (systemWebServer == null)
						systemWebServer = configuration.AppendChild(document.CreateElement(SystemWebServerNodeName));

					if (handlersNode == null)
						handlersNode = systemWebServer.PrependChild(document.CreateElement(HandlersNodeName));
					if (handlerRemoveNode == null)
					{
						// The remove element is appended before the add, so an inherited handler
						// of the same name is cleared before this one is registered.
						handlerRemoveNode = handlersNode.AppendChild(document.CreateElement(RemoveNodeName));

						XmlAttribute removeTypeNode = handlerRemoveNode.Attributes.Append(document.CreateAttribute(NameAttributeName));
						removeTypeNode.Value = classLibrary.WebConfig.HttpHandler.TypeName;
					}
					if (handlerAddNode == null)
					{
						handlerAddNode = handlersNode.AppendChild(document.CreateElement(AddNodeName));

						XmlAttribute nameNode = handlerAddNode.Attributes.Append(document.CreateAttribute(NameAttributeName));
						nameNode.Value = classLibrary.WebConfig.HttpHandler.TypeName;

						XmlAttribute preConditionNode = handlerAddNode.Attributes.Append(document.CreateAttribute(PreConditionAttributeName));
						preConditionNode.Value = PreConditionAttributeValue;

						XmlAttribute pathNode = handlerAddNode.Attributes.Append(document.CreateAttribute(PathAttributeName));
						pathNode.Value = classLibrary.WebConfig.HttpHandler.Path;

						XmlAttribute verbNode = handlerAddNode.Attributes.Append(document.CreateAttribute(VerbAttributeName));
						verbNode.Value = classLibrary.WebConfig.HttpHandler.Verb;

						XmlAttribute typeNode = handlerAddNode.Attributes.Append(document.CreateAttribute(TypeAttributeName));
						typeNode.Value = classLibrary.WebConfig.HttpHandler.Type;
					}
				}

				// validateIntegratedModeConfiguration=false stops IIS rejecting the site because
				// it also has a classic-mode httpHandlers section.
				if (validationNode == null)
				{
					XmlNode systemWebServer = FindXmlNode(document.ChildNodes, SystemWebServerNodeName);

					if (systemWebServer == null)
						systemWebServer = configuration.AppendChild(document.CreateElement(SystemWebServerNodeName));

					validationNode = systemWebServer.PrependChild(document.CreateElement(ValidationNodeName));

					XmlAttribute validationAttribute = validationNode.Attributes.Append(document.CreateAttribute(ValidateAttributeName));
					validationAttribute.Value = ValidateAttributeValue;
				}
				else
				{
					XmlAttribute validationAttribute = validationNode.Attributes[ValidateAttributeName];
					if (validationAttribute == null)
					{
						validationAttribute = validationNode.Attributes.Append(document.CreateAttribute(ValidateAttributeName));
						validationAttribute.Value = ValidateAttributeValue;
					}
					else if (validationAttribute.Value != ValidateAttributeValue)
					{
						validationAttribute.Value = ValidateAttributeValue;
					}
				}
			}
			else
			{
				// When the library is deselected, its entries are removed from both registrations,
				// but the validation setting is kept.
				if (httpHandlerNode != null)
					httpHandlersNode.RemoveChild(httpHandlerNode);

				if (handlerAddNode != null)
					handlersNode.RemoveChild(handlerAddNode);
				if (handlerRemoveNode != null)
					handlersNode.RemoveChild(handlerRemoveNode);

				// keep the validation node as it might include other custom HttpHandlers
				// the developer can remove the node manually afterwards if desired
			}
		}

        /// <summary>
        /// Updates the Control element if the class library exposes one custom Control.
        /// </summary>
		private void UpdateControl(XmlDocument document, ClassLibrary classLibrary)
		{
			ParameterCheck.ValidateNotNull(document, "document");
			ParameterCheck.ValidateNotNull(classLibrary, "classLibrary");

			// Libraries without a control are left untouched, whether selected or not.
			if (!classLibrary.WebConfig.HasControl)
				return;

			XmlNode controlNode = null;

			XmlNode controlsNode = FindXmlNode(document.ChildNodes, ControlsNodeName);
			if (controlsNode != null)
			{
				// A control entry is found by assembly name only, ignoring case. So an entry for
				// any version of the assembly counts as present and is neither duplicated nor
				// rewritten here.
				controlNode = FindControlNode(controlsNode.ChildNodes, classLibrary.WebConfig.Control.Assembly);
			}

			if (controlNode == null)
			{
				if (classLibrary.Selected)
				{
					// Add base node specification if required
					XmlNode configuration = FindXmlNode(document.ChildNodes, ConfigurationNodeName);

					if (configuration == null)
						configuration = document.AppendChild(document.CreateElement(ConfigurationNodeName));

					XmlNode systemWeb = FindXmlNode(document.ChildNodes, SystemWebNodeName);

					if (systemWeb == null)
						systemWeb = configuration.AppendChild(document.CreateElement(SystemWebNodeName));

					// The pages element is searched anywhere in the document, and a new one is
					// prepended under system.web.
					XmlNode pages = FindXmlNode(document.ChildNodes, PagesNodeName);

					if (pages == null)
						pages = systemWeb.PrependChild(document.CreateElement(PagesNodeName));

					if (controlsNode == null)
						controlsNode = pages.AppendChild(document.CreateElement(ControlsNodeName));

					controlNode = controlsNode.AppendChild(document.CreateElement(AddNodeName));

					XmlAttribute tagNode = controlNode.Attributes.Append(document.CreateAttribute(TagPrefixAttributeName));
					tagNode.Value = classLibrary.WebConfig.Control.TagPrefix;

					XmlAttribute namespaceNode = controlNode.Attributes.Append(document.CreateAttribute(NamespaceAttributeName));
					namespaceNode.Value = classLibrary.WebConfig.Control.Namespace;

					XmlAttribute assemblyNode = controlNode.Attributes.Append(document.CreateAttribute(AssemblyAttributeName));
					assemblyNode.Value = classLibrary.WebConfig.Control.Assembly;
				}
			}
			else
			{
				if (!classLibrary.Selected)
					controlsNode.RemoveChild(controlNode);
			}
		}

        /// <summary>
        /// Locates a node referencing the specified <paramref name="library"/>.
        /// </summary>
		private XmlNode FindReference(XmlNodeList assemblyNodes, ClassLibrary library)
		{
			ParameterCheck.ValidateNotNull(assemblyNodes, "assemblyNodes");
			ParameterCheck.ValidateNotNull(library, "library");

			foreach (XmlNode node in assemblyNodes)
			{
				if (String.Compare(node.Name, AddNodeName, true) == 0)
				{
					XmlAttribute assemblyAttribute = GetAttribute(node, AssemblyAttributeName);

					if (assemblyAttribute != null)
					{
						if (IsReferenceMatch(assemblyAttribute, library))
							return node;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Locates the first XmlNode with the specified <paramref name="name"/> from the <paramref name="nodes"/>.
		/// </summary>
		private static XmlNode FindXmlNode(XmlNodeList nodes, string name)
		{
			ParameterCheck.ValidateNotNull(nodes, "nodes");
			ParameterCheck.ValidateNotEmpty(name, NameAttributeName);

			foreach (XmlNode node in nodes)
			{
				// The search is depth-first and recursive, and it returns the first element with
				// this name anywhere in the document, whatever its parent. Every section lookup in
				// this class depends on that. For example, "add" or "controls" is found without
				// knowing the path to it, and only the first section of a given name is ever seen.
				// The name match ignores case.
				if (StringUtility.CompareNoCase(node.Name, name))
					return node;
				XmlNode childNode = FindXmlNode(node.ChildNodes, name);
				if (childNode != null)
					return childNode;
			}

			return null;
		}

		/// <summary>
		/// Locates the type URI with the specified <paramref name="type"/> in <paramref name="httpHandlerNodes"/>.
		/// </summary>
		private XmlNode FindHttpHandlerNode(XmlNodeList httpHandlerNodes, string type)
		{
			ParameterCheck.ValidateNotNull(httpHandlerNodes, "httpHandlerNodes");
			ParameterCheck.ValidateNotEmpty(type, TypeAttributeName);

			foreach (XmlNode node in httpHandlerNodes)
			{
				if (StringUtility.CompareNoCase(node.Name, AddNodeName))
				{
					XmlAttribute typeAttribute = GetAttribute(node, TypeAttributeName);
					// A handler entry is identified by the type part alone, ignoring case,
					// whatever assembly version follows it.
					if (typeAttribute != null && String.Compare(GetType(typeAttribute.Value), GetType(type), true) == 0)
						return node;
				}
			}

			return null;
		}

		/// <summary>
		/// Locates the add type URI with the specified <paramref name="type"/> in <paramref name="handlersNodes"/>.
		/// </summary>
		private XmlNode FindAddHandlerNode(XmlNodeList handlersNodes, string type)
		{
			ParameterCheck.ValidateNotNull(handlersNodes, "handlersNodes");
			ParameterCheck.ValidateNotEmpty(type, TypeAttributeName);

			foreach (XmlNode node in handlersNodes)
			{
				if (StringUtility.CompareNoCase(node.Name, AddNodeName))
				{
					XmlAttribute typeAttribute = GetAttribute(node, TypeAttributeName);
					if (typeAttribute != null && String.Compare(GetType(typeAttribute.Value), GetType(type), true) == 0)
						return node;
				}
			}

			return null;
		}

		/// <summary>
		/// Locates the remove type URI with the specified <paramref name="typeName"/> in <paramref name="handlerNodes"/>.
		/// </summary>
		private XmlNode FindRemoveHandlerNode(XmlNodeList handlerNodes, string typeName)
		{
			ParameterCheck.ValidateNotNull(handlerNodes, "handlerNodes");
			ParameterCheck.ValidateNotEmpty(typeName, "typeName");

			foreach (XmlNode node in handlerNodes)
			{
				if (StringUtility.CompareNoCase(node.Name, RemoveNodeName))
				{
					XmlAttribute nameAttribute = GetAttribute(node, NameAttributeName);
					if (nameAttribute != null)
					{
						// A remove entry is matched on its name attribute, which is the handler's
						// TypeName, not its type string.
						if (String.Compare(nameAttribute.Value, typeName, true) == 0)
							return node;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Locates the assembly with the specified <paramref name="assembly"/> from the <paramref name="controlNodes"/>.
		/// </summary>
		private XmlNode FindControlNode(XmlNodeList controlNodes, string assembly)
		{
			ParameterCheck.ValidateNotNull(controlNodes, "controlNodes");
			ParameterCheck.ValidateNotEmpty(assembly, AssemblyAttributeName);

			foreach (XmlNode node in controlNodes)
			{
				if (StringUtility.CompareNoCase(node.Name, AddNodeName))
				{
					XmlAttribute assemblyAttribute = GetAttribute(node, AssemblyAttributeName);
					if (assemblyAttribute != null && String.Compare(GetName(assemblyAttribute.Value), GetName(assembly), true) == 0)
						return node;
				}
			}

			return null;
		}

		/// <summary>
		/// Locates a XmlAttribute with the specified <paramref name="name"/> from the <paramref name="node"/>.
		/// </summary>
		private static XmlAttribute GetAttribute(XmlNode node, string name)
		{
			ParameterCheck.ValidateNotNull(name, NameAttributeName);

			// Attribute names are matched ignoring case, so "Assembly" and "assembly" are the same
			// attribute.
			foreach (XmlAttribute attribute in node.Attributes)
			{
				if (String.Compare(attribute.Name, name, true) == 0)
					return attribute;
			}

			return null;
		}

		/// <summary>
		/// Returns the assembly name portion of the <paramref name="name"/>.
		/// </summary>
		private static string GetName(string name)
		{
			ParameterCheck.ValidateNotNull(name, NameAttributeName);

			string[] split = Regex.Split(name, Separator);

			if (split.Length == 4)
			{
				return split[NameIndex].Trim();
			}
			if (split.Length == 5)
			{
				return split[NameIndex + 1].Trim();
			}

			// invalid assembly name
			return String.Empty;
		}

		/// <summary>
		/// Returns the type portion of the <paramref name="name"/>.
		/// </summary>
		private string GetType(string name)
		{
			ParameterCheck.ValidateNotNull(name, NameAttributeName);

			string[] split = Regex.Split(name, Separator);

			// Only a 5-part, type-qualified value has a type. A plain assembly name gives an empty
			// string, so two plain assembly names compare equal in the handler lookups.
			if (split.Length == TypeNumMatches)
			{
				return split[TypeIndex].Trim();
			}

			// assembly or invalid type
			return String.Empty;
		}

		/// <summary>
		/// Returns the full name portion of the <paramref name="name"/> portion.
		/// </summary>
		private string GetFullName(string name)
		{
			ParameterCheck.ValidateNotNull(name, NameAttributeName);

			string[] split = Regex.Split(name, Separator);
			// A 4-part value is already a full assembly name and is returned unchanged. A 5-part
			// value has its type stripped, so both shapes can be compared with
			// AssemblyName.FullName.
			if (split.Length == AssemblyNumMatches)
			{
				return name;
			}
			if (split.Length == TypeNumMatches)
			{
				return RemoveType(name);
			}

			// invalid name
			return String.Empty;
		}

		/// <summary>
		/// Returns the version portion of the <paramref name="name"/>.
		/// </summary>
		private static string GetVersionOnly(string name)
		{
			ParameterCheck.ValidateNotNull(name, NameAttributeName);

			string fullName = name;

			string[] split = Regex.Split(fullName, Separator);

			string version = String.Empty;

			if (split.Length == AssemblyNumMatches)
			{
				version = split[VersionIndex].Trim();
			}
			else if (split.Length == TypeNumMatches)
			{
				version = split[VersionIndex + 1].Trim();
			}

			split = Regex.Split(version, EqualSeparator);
			if (split.Length == EqualSplitMatches)
			{
				return split[1];
			}

			return String.Empty;
		}

		/// <summary>
		/// Replaces the version portion of the <paramref name="name"/> with <paramref name="newVersion"/>.
		/// </summary>
		private string ReplaceVersion(string name, Version newVersion)
		{
			ParameterCheck.ValidateNotNull(name, NameAttributeName);
			ParameterCheck.ValidateNotNull(newVersion, "newVersion");

			string fullName = name;

			string[] split = Regex.Split(fullName, Separator);

			if (split.Length == AssemblyNumMatches)
			{
				string[] array = new string[split.Length];
				for (int j = 0; j < split.Length; ++j)
				{
					if (j == VersionIndex)
					{
						array[j] = String.Format(" Version={0}", newVersion);
					}
					else
					{
						array[j] = split[j];
					}
				}
				return String.Join(",", array);
			}
			// In a type-qualified name the version sits one slot later, because part 0 is the
			// type.
			if (split.Length == TypeNumMatches)
			{
				string[] array = new string[split.Length];
				for (int j = 0; j < split.Length; ++j)
				{
					if (j == VersionIndex + 1)
					{
						array[j] = String.Format(" Version={0}", newVersion);
					}
					else
					{
						array[j] = split[j];
					}
				}
				return String.Join(",", array);
			}

			// Names that are neither 4 nor 5 parts come back empty. Assigning that result to an
			// attribute clears its value.
			return String.Empty;
		}

		/// <summary>
		/// Replaces the public key token portion of the <paramref name="name"/> with <paramref name="publicKeyToken"/>.
		/// </summary>
		private string ReplacePublicKeyToken(string name, string publicKeyToken)
		{
			ParameterCheck.ValidateNotNull(name, NameAttributeName);

			string fullName = name;

			string[] split = Regex.Split(fullName, Separator);

			if (split.Length == AssemblyNumMatches)
			{
				string[] array = new string[split.Length];
				for (int j = 0; j < split.Length; ++j)
				{
					if (j == PublicKeyTokenIndex)
					{
						array[j] = String.Format(" PublicKeyToken={0}", publicKeyToken);
					}
					else
					{
						array[j] = split[j];
					}
				}
				return String.Join(",", array);
			}
			if (split.Length == TypeNumMatches)
			{
				string[] array = new string[split.Length];
				for (int j = 0; j < split.Length; ++j)
				{
					if (j == PublicKeyTokenIndex + 1)
					{
						array[j] = String.Format(" PublicKeyToken={0}", publicKeyToken);
					}
					else
					{
						array[j] = split[j];
					}
				}
				return String.Join(",", array);
			}

			return String.Empty;
		}

		/// <summary>
		/// Removes the version portion of the <paramref name="name"/>.
		/// </summary>
		private string RemoveVersion(string name)
		{
			ParameterCheck.ValidateNotNull(name, NameAttributeName);

			string fullName = name;

			string[] split = Regex.Split(fullName, Separator);

			if (split.Length == AssemblyNumMatches)
			{
				string[] array = new string[split.Length - 1];
				int i = 0;
				for (int j = 0; j < split.Length; ++j)
				{
					if (j != VersionIndex)
					{
						array[i++] = split[j];
					}
				}
				return String.Join(",", array);
			}
			if (split.Length == TypeNumMatches)
			{
				string[] array = new string[split.Length - 1];
				int i = 0;
				for (int j = 0; j < split.Length; ++j)
				{
					if (j != VersionIndex + 1)
					{
						array[i++] = split[j];
					}
				}
				return String.Join(",", array);
			}

			return String.Empty;
		}

		/// <summary>
		/// Removes the type portion of the <paramref name="name"/>.
		/// </summary>
		private string RemoveType(string name)
		{
			ParameterCheck.ValidateNotNull(name, NameAttributeName);

			string fullName = name;

			string[] split = Regex.Split(fullName, Separator);

			// "Ns.Type, Lib, Version=…, Culture=…, PublicKeyToken=…" becomes "Lib, Version=…,
			// Culture=…, PublicKeyToken=…". The leading space of the first kept part stays.
			if (split.Length == TypeNumMatches)
			{
				string[] array = new string[split.Length - 1];
				int i = 0;
				for (int j = 0; j < split.Length; ++j)
				{
					if (j != TypeIndex)
					{
						array[i++] = split[j];
					}
				}
				return String.Join(",", array);
			}

			return String.Empty;
		}

		/// <summary>
		/// Returns <i>true</i> if the Web.config file is open in the code window and is read-only.
		/// </summary>
		private bool IsWebConfigReadOnly()
		{
			ProjectItem webConfig = null;
			try
			{
				webConfig = _project.ProjectItems.Item(WebConfigFileName);
			}
			catch (System.ArgumentException)
			{
				// A project with no web.config item is treated as writable, and callers go on to
				// their own "not found" handling.
				return false;
			}
			if (webConfig == null)
				return false;

			bool alreadyOpened = webConfig.get_IsOpen(Constants.vsViewKindCode);
			Window codeWindow = webConfig.Open(Constants.vsViewKindCode);
			if (codeWindow == null)
				return false;

			try
			{
				if (codeWindow.Document == null)
					return false;

				bool readOnly = codeWindow.Document.ReadOnly;

				return readOnly;
			}
			finally
			{
				// This probe changes nothing, so a window opened here is closed without saving.
				if (!alreadyOpened)
					codeWindow.Close(vsSaveChanges.vsSaveChangesNo);
			}
		}

		protected static bool IsReferenceMatch(string assemblyStrongName, ClassLibrary library)
		{
			string nameFromAssembly = GetName(assemblyStrongName);
			string versionFromAssemlby = GetVersionOnly(assemblyStrongName);
			string publicKeyFromAssembly = ClassLibrary.GetPublicKey(assemblyStrongName);

			// A match needs the same name ignoring case, exactly the same four-part version, and
			// the same public key token ignoring case. A reference to another version of the same
			// library does not match, so it is treated as absent.
			if (nameFromAssembly.Equals(library.Name, StringComparison.InvariantCultureIgnoreCase)
					&& new Version(versionFromAssemlby) == library.AssemblyName.Version
					&& publicKeyFromAssembly.Equals(library.PublicKeyToken, StringComparison.InvariantCultureIgnoreCase))
			{
				return true;
			}

			return false;
		}

		protected static bool IsReferenceMatch(XmlAttribute assemblyAttribute, ClassLibrary library)
		{
			return IsReferenceMatch(assemblyAttribute.Value, library);
		}

		protected static bool IsReferenceMatch(VsWebSite.AssemblyReference reference, ClassLibrary library)
		{
			// For ASP.NET web site projects, the reference might just a filename which doesn't
			// contain the strong name information. First check the "StrongName" attribute then fallback
			// to reading the assembly name from the file if necessary.

			string assemblyName = string.Empty;
			// A web site reference may be only a file. If StrongName is blank, the name is read
			// from the file at FullPath. If neither gives a name, the reference never matches.
			if (!string.IsNullOrWhiteSpace(reference.StrongName))
			{
				assemblyName = reference.StrongName;
			}
			if (string.IsNullOrWhiteSpace(assemblyName))
			{
				assemblyName = AssemblyName.GetAssemblyName(reference.FullPath)?.FullName;
			}

			return (!string.IsNullOrWhiteSpace(assemblyName)) && IsReferenceMatch(assemblyName, library);
		}
	}
}
