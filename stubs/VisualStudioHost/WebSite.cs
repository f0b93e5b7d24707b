// Stand-in for the IDE's web site projects (VsWebSite): a folder of the solution that holds a
// web.config and no project file. Its items are the folder's files; its assembly references are
// those its web.config's compilation section lists (AddFromGAC writes one there) and the
// assemblies in its Bin folder. Only the members the packages call do work; the others throw
// NotImplementedException.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using EnvDTE;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;
using VsWebSite;

namespace VisualStudioHost
{
    /// <summary>
    /// A web site: a folder with a web.config.
    /// </summary>
    public sealed class WebSiteModel : SolutionProject, Project, VSWebSite, AssemblyReferences, VSWebSiteEvents, AssemblyReferencesEvents
    {
        internal const string WebSiteKind = "{E24C65DC-7377-472B-9ABA-BC803B73C61A}";

        private readonly SolutionModel _solution;

        internal WebSiteModel(SolutionModel solution, string folder)
        {
            _solution = solution;
            Folder = folder;
        }

        internal string Folder { get; }

        private string WebConfig
        {
            get { return System.IO.Path.Combine(Folder, "web.config"); }
        }

        private string Bin
        {
            get { return System.IO.Path.Combine(Folder, "Bin"); }
        }

        public DTE DTE
        {
            get { return _solution.DTE; }
        }

        internal Dte Dte
        {
            get { return _solution.Dte; }
        }

        public string Name
        {
            get { return System.IO.Path.GetFileName(Folder); }
            set { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Gets the web site's folder, ending with a separator, as the IDE gives it.
        /// </summary>
        public string FullName
        {
            get { return Folder + System.IO.Path.DirectorySeparatorChar; }
        }

        public string FileName
        {
            get { return FullName; }
        }

        public string UniqueName
        {
            get { return FullName; }
        }

        public string Kind
        {
            get { return WebSiteKind; }
        }

        public object Object
        {
            get { return this; }
        }

        public Project Project
        {
            get { return this; }
        }

        /// <summary>
        /// Gets the files and folders of the web site's folder.
        /// </summary>
        public ProjectItems ProjectItems
        {
            get { return new FolderItems(this, Folder); }
        }

        /// <summary>
        /// Gets the web site's properties: its target framework, as its web.config's compilation
        /// section gives it (encoded as the IDE gives it).
        /// </summary>
        public Properties Properties
        {
            get
            {
                XElement compilation = XDocument.Load(WebConfig).Descendants("compilation").FirstOrDefault();
                Version framework = new Version((string)compilation?.Attribute("targetFramework") ?? "4.0");
                return new PropertiesModel(new Dictionary<string, object> { { "TargetFramework", PropertiesModel.TargetFramework(framework) } });
            }
        }

        public AssemblyReferences References
        {
            get { return this; }
        }

        public VSWebSiteEvents VSWebSiteEvents
        {
            get { return this; }
        }

        public AssemblyReferencesEvents AssemblyReferencesEvents
        {
            get { return this; }
        }

        public event _dispAssemblyReferencesEvents_AssemblyReferenceAddedEventHandler AssemblyReferenceAdded;

        public event _dispAssemblyReferencesEvents_AssemblyReferenceRemovedEventHandler AssemblyReferenceRemoved;

        private List<WebReference> All
        {
            get
            {
                IEnumerable<WebReference> listed = XDocument.Load(WebConfig).Descendants("assemblies").Elements("add").Select(e => new WebReference(this, (string)e.Attribute("assembly"), null));
                IEnumerable<WebReference> copied = Directory.Exists(Bin) ? Directory.GetFiles(Bin, "*.dll").Select(f => new WebReference(this, System.Reflection.AssemblyName.GetAssemblyName(f).FullName, f)) : new WebReference[0];
                return listed.Concat(copied).ToList();
            }
        }

        public int Count
        {
            get { return All.Count; }
        }

        public IEnumerator GetEnumerator()
        {
            return All.GetEnumerator();
        }

        /// <summary>
        /// Gets a reference by its position (from 1) or its name.
        /// </summary>
        public AssemblyReference Item(object index)
        {
            return index is int ? All[(int)index - 1] : All.First(r => r.Name == (string)index);
        }

        /// <summary>
        /// References an assembly of the global assembly cache by its strong name: the web.config's
        /// compilation section lists it. An assembly already referenced is not added again.
        /// </summary>
        public AssemblyReference AddFromGAC(string assemblyName)
        {
            WebReference existing = All.FirstOrDefault(r => r.StrongName == assemblyName);
            if (existing != null)
            {
                return existing;
            }
            XDocument document = XDocument.Load(WebConfig);
            XElement configuration = document.Root;
            XElement systemWeb = configuration.Element("system.web") ?? Add(configuration, "system.web");
            XElement compilation = systemWeb.Element("compilation") ?? Add(systemWeb, "compilation");
            XElement assemblies = compilation.Element("assemblies") ?? Add(compilation, "assemblies");
            assemblies.Add(new XElement("add", new XAttribute("assembly", assemblyName)));
            document.Save(WebConfig);
            return Added(new WebReference(this, assemblyName, null));
        }

        private static XElement Add(XElement parent, string name)
        {
            XElement element = new XElement(name);
            parent.Add(element);
            return element;
        }

        private WebReference Added(WebReference reference)
        {
            Dte.Host.Transcript.Add("reference added: " + Name + ": " + reference.Name);
            DteEvents.Tell(Dte.Host, "reference added", AssemblyReferenceAdded, reference);
            return reference;
        }

        /// <summary>
        /// Removes a reference: its web.config entry or its copy in the Bin folder.
        /// </summary>
        internal void Remove(WebReference reference)
        {
            if (reference.FullPath != null)
            {
                File.Delete(reference.FullPath);
            }
            else
            {
                XDocument document = XDocument.Load(WebConfig);
                document.Descendants("assemblies").Elements("add").Where(e => (string)e.Attribute("assembly") == reference.StrongName).Remove();
                document.Save(WebConfig);
            }
            Dte.Host.Transcript.Add("reference removed: " + Name + ": " + reference.Name);
            DteEvents.Tell(Dte.Host, "reference removed", AssemblyReferenceRemoved, reference);
        }

        /// <summary>
        /// Gets the web site (at the hierarchy's root).
        /// </summary>
        protected override int GetProperty(uint itemid, int propid, out object pvar)
        {
            pvar = itemid == VSConstants.VSITEMID_ROOT && propid == (int)__VSHPROPID.VSHPROPID_ExtObject ? this : null;
            return pvar == null ? VSConstants.E_NOTIMPL : VSConstants.S_OK;
        }

        /// <summary>
        /// A web site has no project GUID.
        /// </summary>
        protected override int GetGuidProperty(uint itemid, int propid, out Guid pguid)
        {
            pguid = Guid.Empty;
            return VSConstants.E_FAIL;
        }

        public AssemblyReference AddFromFile(string path) => throw new NotImplementedException();
        public void Save(string FileName) => throw new NotImplementedException();
    }

    /// <summary>
    /// An assembly a web site references: one its web.config lists (no file) or one in its Bin
    /// folder.
    /// </summary>
    public sealed class WebReference : AssemblyReference
    {
        private readonly WebSiteModel _site;

        internal WebReference(WebSiteModel site, string strongName, string fullPath)
        {
            _site = site;
            StrongName = strongName;
            FullPath = fullPath;
        }

        /// <summary>
        /// Gets the assembly's simple name.
        /// </summary>
        public string Name
        {
            get { return new System.Reflection.AssemblyName(StrongName).Name; }
        }

        public string StrongName { get; }

        public string FullPath { get; }

        public void Remove()
        {
            _site.Remove(this);
        }
    }

    /// <summary>
    /// The files and folders of a folder of a web site.
    /// </summary>
    public sealed class FolderItems : ProjectItems
    {
        private readonly WebSiteModel _site;
        private readonly string _folder;

        internal FolderItems(WebSiteModel site, string folder)
        {
            _site = site;
            _folder = folder;
        }

        public Project ContainingProject
        {
            get { return _site; }
        }

        private List<FolderItem> All
        {
            get { return Directory.GetFileSystemEntries(_folder).OrderBy(e => e, StringComparer.Ordinal).Select(e => new FolderItem(_site, e)).ToList(); }
        }

        public int Count
        {
            get { return All.Count; }
        }

        public IEnumerator GetEnumerator()
        {
            return All.GetEnumerator();
        }

        /// <summary>
        /// Gets an item by its position (from 1) or its name; as in the IDE, a missing one is an
        /// error.
        /// </summary>
        public ProjectItem Item(object index)
        {
            FolderItem item = index is int ? All.ElementAtOrDefault((int)index - 1) : All.FirstOrDefault(i => string.Equals(i.Name, (string)index, StringComparison.OrdinalIgnoreCase));
            if (item == null)
            {
                throw new ArgumentException("The folder has no item " + index + ".");
            }
            return item;
        }

        /// <summary>
        /// Adds a file made from a template: the template's text, or an empty file when there is no
        /// such template.
        /// </summary>
        public ProjectItem AddFromTemplate(string FileName, string Name)
        {
            string path = Path.Combine(_folder, Name);
            File.WriteAllText(path, File.Exists(FileName) ? File.ReadAllText(FileName) : string.Empty);
            _site.Dte.Host.Transcript.Add("item added: " + _site.Name + ": " + Name);
            return new FolderItem(_site, path);
        }

        public object Parent => throw new NotImplementedException();
        public DTE DTE => throw new NotImplementedException();
        public string Kind => throw new NotImplementedException();
        public ProjectItem AddFromFile(string FileName) => throw new NotImplementedException();
        public ProjectItem AddFromDirectory(string Directory) => throw new NotImplementedException();
        public ProjectItem AddFolder(string Name, string Kind) => throw new NotImplementedException();
        public ProjectItem AddFromFileCopy(string FilePath) => throw new NotImplementedException();
    }

    /// <summary>
    /// A file or folder of a web site.
    /// </summary>
    public sealed class FolderItem : ProjectItem
    {
        private readonly WebSiteModel _site;

        internal FolderItem(WebSiteModel site, string path)
        {
            _site = site;
            FullPath = path;
        }

        internal string FullPath { get; }

        public string Name
        {
            get { return Path.GetFileName(FullPath); }
            set { throw new NotImplementedException(); }
        }

        public Project ContainingProject
        {
            get { return _site; }
        }

        /// <summary>
        /// Gets the items of a folder; a file has none.
        /// </summary>
        public ProjectItems ProjectItems
        {
            get { return Directory.Exists(FullPath) ? new FolderItems(_site, FullPath) : null; }
        }

        /// <summary>
        /// Gets whether the file is open in a window of the IDE.
        /// </summary>
        public bool get_IsOpen(string ViewKind)
        {
            return _site.Dte.Documents.Elements.Any(d => d.FullName == Path.GetFullPath(FullPath));
        }

        /// <summary>
        /// Opens the file in the IDE.
        /// </summary>
        public Window Open(string ViewKind)
        {
            return _site.Dte.Host.OpenDocument(FullPath);
        }

        public ProjectItems Collection => throw new NotImplementedException();
        public DTE DTE => throw new NotImplementedException();
        public bool IsDirty { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public string get_FileNames(short index) => throw new NotImplementedException();
        public short FileCount => throw new NotImplementedException();
        public Properties Properties => throw new NotImplementedException();
        public string Kind => throw new NotImplementedException();
        public object Object => throw new NotImplementedException();
        public object get_Extender(string ExtenderName) => throw new NotImplementedException();
        public object ExtenderNames => throw new NotImplementedException();
        public string ExtenderCATID => throw new NotImplementedException();
        public bool Saved { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public ConfigurationManager ConfigurationManager => throw new NotImplementedException();
        public FileCodeModel FileCodeModel => throw new NotImplementedException();
        public Document Document => throw new NotImplementedException();
        public Project SubProject => throw new NotImplementedException();
        public bool SaveAs(string NewFileName) => throw new NotImplementedException();
        public void Remove() => throw new NotImplementedException();
        public void ExpandView() => throw new NotImplementedException();
        public void Save(string FileName) => throw new NotImplementedException();
        public void Delete() => throw new NotImplementedException();
    }
}
