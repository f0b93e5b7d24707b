// Stand-in for the IDE's solution model (EnvDTE's Solution, Project and ProjectItem, VSLangProj's
// references) and its solution explorer. The solution holds the C# and Visual Basic projects and the
// web sites (see WebSite.cs) found in the solution folder; each project's items and references are
// read from its file, and what the packages add or remove is written back to it. Only the members
// the packages call do work; the others throw NotImplementedException.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using EnvDTE;
using EnvDTE80;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;
using VSLangProj;
using IOleServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;

namespace VisualStudioHost
{
    /// <summary>
    /// The open solution: the projects of a folder, and its web sites (folders with a web.config
    /// and no project file).
    /// </summary>
    public sealed class SolutionModel : Solution, Projects
    {
        private readonly Dte _dte;
        private readonly List<Project> _projects;

        internal SolutionModel(Dte dte, string folder)
        {
            _dte = dte;
            FullName = Path.GetFullPath(folder);
            List<string> projectFiles = Directory.GetFiles(FullName, "*.*proj", SearchOption.AllDirectories)
                .Where(f => f.EndsWith(".csproj", StringComparison.OrdinalIgnoreCase) || f.EndsWith(".vbproj", StringComparison.OrdinalIgnoreCase))
                .OrderBy(f => f, StringComparer.Ordinal)
                .ToList();
            _projects = projectFiles.Select(f => (Project)new ProjectFile(this, f))
                .Concat(Directory.GetFiles(FullName, "web.config", SearchOption.AllDirectories)
                    .Select(Path.GetDirectoryName)
                    .Where(d => !projectFiles.Any(f => Path.GetDirectoryName(f) == d))
                    .OrderBy(d => d, StringComparer.Ordinal)
                    .Select(d => new WebSiteModel(this, d)))
                .ToList();
        }

        public DTE DTE
        {
            get { return _dte; }
        }

        internal Dte Dte
        {
            get { return _dte; }
        }

        /// <summary>
        /// Gets the solution's folder.
        /// </summary>
        public string FullName { get; }

        public Projects Projects
        {
            get { return this; }
        }

        public int Count
        {
            get { return _projects.Count; }
        }

        /// <summary>
        /// Gets a project by its position (from 1), its name or its unique name.
        /// </summary>
        public Project Item(object index)
        {
            return index is int ? _projects[(int)index - 1] : _projects.First(p => p.Name == (string)index || p.UniqueName == (string)index);
        }

        public IEnumerator GetEnumerator()
        {
            return _projects.GetEnumerator();
        }

        /// <summary>
        /// Finds the project item of a file, the project of a project file or the web site of a
        /// folder; null when the solution has none.
        /// </summary>
        internal object Find(string path)
        {
            path = Path.GetFullPath(path);
            WebSiteModel site = _projects.OfType<WebSiteModel>().FirstOrDefault(w => w.Folder == path.TrimEnd(Path.DirectorySeparatorChar));
            if (site != null)
            {
                return site;
            }
            foreach (ProjectFile project in _projects.OfType<ProjectFile>())
            {
                if (project.FullName == path)
                {
                    return project;
                }
                ProjectItemModel item = project.Items.All().FirstOrDefault(i => i.FullPath == path);
                if (item != null)
                {
                    return item;
                }
            }
            return null;
        }

        public DTE Parent => throw new NotImplementedException();
        public string FileName => throw new NotImplementedException();
        public Properties Properties => throw new NotImplementedException();
        public bool IsDirty { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public string get_TemplatePath(string ProjectType) => throw new NotImplementedException();
        public bool Saved { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public Globals Globals => throw new NotImplementedException();
        public AddIns AddIns => throw new NotImplementedException();
        public object get_Extender(string ExtenderName) => throw new NotImplementedException();
        public object ExtenderNames => throw new NotImplementedException();
        public string ExtenderCATID => throw new NotImplementedException();
        public bool IsOpen => throw new NotImplementedException();
        public SolutionBuild SolutionBuild => throw new NotImplementedException();
        public void SaveAs(string FileName) => throw new NotImplementedException();
        public Project AddFromTemplate(string FileName, string Destination, string ProjectName, bool Exclusive) => throw new NotImplementedException();
        public Project AddFromFile(string FileName, bool Exclusive) => throw new NotImplementedException();
        public void Open(string FileName) => throw new NotImplementedException();
        public void Close(bool SaveFirst) => throw new NotImplementedException();
        public void Remove(Project proj) => throw new NotImplementedException();
        public void Create(string Destination, string Name) => throw new NotImplementedException();
        public ProjectItem FindProjectItem(string FileName) => throw new NotImplementedException();
        public string ProjectItemsTemplatePath(string ProjectKind) => throw new NotImplementedException();
        public string Kind => throw new NotImplementedException();
    }

    /// <summary>
    /// A project of the solution, which is also its hierarchy; what the packages ask of neither
    /// throws NotImplementedException.
    /// </summary>
    public abstract class SolutionProject : IVsHierarchy
    {
        /// <summary>
        /// Gets a property of the project (at the hierarchy's root) or of one of its items.
        /// </summary>
        protected abstract int GetProperty(uint itemid, int propid, out object pvar);

        /// <summary>
        /// Gets a GUID property of the project or of one of its items.
        /// </summary>
        protected abstract int GetGuidProperty(uint itemid, int propid, out Guid pguid);

        int IVsHierarchy.GetProperty(uint itemid, int propid, out object pvar)
        {
            return GetProperty(itemid, propid, out pvar);
        }

        int IVsHierarchy.GetGuidProperty(uint itemid, int propid, out Guid pguid)
        {
            return GetGuidProperty(itemid, propid, out pguid);
        }

        public bool IsDirty { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public Projects Collection => throw new NotImplementedException();
        public object get_Extender(string ExtenderName) => throw new NotImplementedException();
        public object ExtenderNames => throw new NotImplementedException();
        public string ExtenderCATID => throw new NotImplementedException();
        public bool Saved { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public ConfigurationManager ConfigurationManager => throw new NotImplementedException();
        public Globals Globals => throw new NotImplementedException();
        public ProjectItem ParentProjectItem => throw new NotImplementedException();
        public CodeModel CodeModel => throw new NotImplementedException();
        public void SaveAs(string NewFileName) => throw new NotImplementedException();
        public void Delete() => throw new NotImplementedException();
        int IVsHierarchy.SetSite(IOleServiceProvider psp) => throw new NotImplementedException();
        int IVsHierarchy.GetSite(out IOleServiceProvider ppSP) => throw new NotImplementedException();
        int IVsHierarchy.QueryClose(out int pfCanClose) => throw new NotImplementedException();
        int IVsHierarchy.Close() => throw new NotImplementedException();
        int IVsHierarchy.SetGuidProperty(uint itemid, int propid, ref Guid rguid) => throw new NotImplementedException();
        int IVsHierarchy.SetProperty(uint itemid, int propid, object var) => throw new NotImplementedException();
        int IVsHierarchy.GetNestedHierarchy(uint itemid, ref Guid iidHierarchyNested, out IntPtr ppHierarchyNested, out uint pitemidNested) => throw new NotImplementedException();
        int IVsHierarchy.GetCanonicalName(uint itemid, out string pbstrName) => throw new NotImplementedException();
        int IVsHierarchy.ParseCanonicalName(string pszName, out uint pitemid) => throw new NotImplementedException();
        int IVsHierarchy.Unused0() => throw new NotImplementedException();
        int IVsHierarchy.AdviseHierarchyEvents(IVsHierarchyEvents pEventSink, out uint pdwCookie) => throw new NotImplementedException();
        int IVsHierarchy.UnadviseHierarchyEvents(uint dwCookie) => throw new NotImplementedException();
        int IVsHierarchy.Unused1() => throw new NotImplementedException();
        int IVsHierarchy.Unused2() => throw new NotImplementedException();
        int IVsHierarchy.Unused3() => throw new NotImplementedException();
        int IVsHierarchy.Unused4() => throw new NotImplementedException();
    }

    /// <summary>
    /// A C# or Visual Basic project, read from its file; it is also the project's hierarchy, whose
    /// items are numbered from 1 in the order they were read or added.
    /// </summary>
    public sealed class ProjectFile : SolutionProject, Project, VSProject, References, IVsAggregatableProject
    {
        internal const string CSharpKind = "{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}";
        internal const string VisualBasicKind = "{F184B08F-C81C-45F6-A57F-5ABD9991F28F}";
        private static readonly string[] ItemTypes = { "Compile", "None", "Content", "EmbeddedResource", "Page", "Resource" };

        private readonly SolutionModel _solution;
        private readonly XDocument _document;
        private readonly List<ReferenceModel> _references;
        private readonly ReferenceEvents _events = new ReferenceEvents();
        private uint _lastItemId;

        internal ProjectFile(SolutionModel solution, string fileName)
        {
            _solution = solution;
            FullName = fileName;
            _document = XDocument.Load(fileName);
            Items = new ProjectItemsModel(this, this);
            foreach (XElement element in Elements(ItemTypes).OrderBy(e => e.Attribute("DependentUpon") != null))
            {
                Items.Add(element);
            }
            _references = Elements("Reference", "ProjectReference").Select(e => new ReferenceModel(this, e)).ToList();
        }

        public DTE DTE
        {
            get { return _solution.Dte; }
        }

        internal Dte Dte
        {
            get { return _solution.Dte; }
        }

        public string Name
        {
            get { return Path.GetFileNameWithoutExtension(FullName); }
            set { throw new NotImplementedException(); }
        }

        public string FullName { get; }

        public string FileName
        {
            get { return FullName; }
        }

        /// <summary>
        /// Gets the project's path relative to the solution's folder.
        /// </summary>
        public string UniqueName
        {
            get { return FullName.Substring(_solution.FullName.Length).TrimStart(System.IO.Path.DirectorySeparatorChar); }
        }

        public string Kind
        {
            get { return FullName.EndsWith(".vbproj", StringComparison.OrdinalIgnoreCase) ? VisualBasicKind : CSharpKind; }
        }

        internal ProjectItemsModel Items { get; }

        internal XNamespace Namespace
        {
            get { return _document.Root.Name.Namespace; }
        }

        public ProjectItems ProjectItems
        {
            get { return Items; }
        }

        public object Object
        {
            get { return this; }
        }

        public Project Project
        {
            get { return this; }
        }

        public Project ContainingProject
        {
            get { return this; }
        }

        public References References
        {
            get { return this; }
        }

        public object Parent
        {
            get { return this; }
        }

        public int Count
        {
            get { return _references.Count; }
        }

        /// <summary>
        /// Gets a reference by its position (from 1) or its name.
        /// </summary>
        public Reference Item(object index)
        {
            return index is int ? _references[(int)index - 1] : Find((string)index);
        }

        public IEnumerator GetEnumerator()
        {
            return _references.GetEnumerator();
        }

        public Reference Find(string bstrIdentity)
        {
            return _references.FirstOrDefault(r => string.Equals(r.Identity, bstrIdentity, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Adds a reference to an assembly, given by its file or its name, and writes the project;
        /// an assembly already referenced is not added again.
        /// </summary>
        public Reference Add(string bstrPath)
        {
            string name = File.Exists(bstrPath) ? System.Reflection.AssemblyName.GetAssemblyName(bstrPath).Name : bstrPath;
            Reference existing = Find(new System.Reflection.AssemblyName(name).Name);
            if (existing != null)
            {
                return existing;
            }
            XElement element = new XElement(Namespace + "Reference", new XAttribute("Include", name));
            if (File.Exists(bstrPath))
            {
                element.Add(new XElement(Namespace + "HintPath", Relative(bstrPath)));
            }
            AddItem(element);
            ReferenceModel reference = new ReferenceModel(this, element);
            _references.Add(reference);
            Dte.Host.Transcript.Add("reference added: " + UniqueName + ": " + reference.Name);
            DteEvents.Tell(Dte.Host, "reference added", _events.Added, reference);
            return reference;
        }

        /// <summary>
        /// Gets the namespaces the project imports.
        /// </summary>
        public Imports Imports
        {
            get { return new ImportsModel(this); }
        }

        /// <summary>
        /// Gets the project's events: those of its references.
        /// </summary>
        public VSProjectEvents Events
        {
            get { return _events; }
        }

        /// <summary>
        /// Gets the project's properties: its target framework (encoded as the IDE gives it, major
        /// version in the high word) and default namespace, as its file gives them.
        /// </summary>
        public Properties Properties
        {
            get
            {
                Version framework = new Version((Property("TargetFrameworkVersion")?.Value ?? "v4.0").TrimStart('v'));
                return new PropertiesModel(new Dictionary<string, object>
                {
                    { "TargetFramework", PropertiesModel.TargetFramework(framework) },
                    { "DefaultNamespace", Property("RootNamespace")?.Value ?? Name },
                });
            }
        }

        /// <summary>
        /// Gets the number of a new item in the hierarchy.
        /// </summary>
        internal uint NextItemId()
        {
            return ++_lastItemId;
        }

        /// <summary>
        /// Gets the project (at the hierarchy's root) or one of its items.
        /// </summary>
        protected override int GetProperty(uint itemid, int propid, out object pvar)
        {
            pvar = null;
            if (propid != (int)__VSHPROPID.VSHPROPID_ExtObject)
            {
                return VSConstants.E_NOTIMPL;
            }
            pvar = itemid == VSConstants.VSITEMID_ROOT ? (object)this : Items.All().FirstOrDefault(i => i.Id == itemid);
            return pvar == null ? VSConstants.E_INVALIDARG : VSConstants.S_OK;
        }

        /// <summary>
        /// Gets the project's GUID, as its file gives it.
        /// </summary>
        protected override int GetGuidProperty(uint itemid, int propid, out Guid pguid)
        {
            XElement projectGuid = itemid == VSConstants.VSITEMID_ROOT && propid == (int)__VSHPROPID.VSHPROPID_ProjectIDGuid ? Property("ProjectGuid") : null;
            pguid = projectGuid == null ? Guid.Empty : new Guid(projectGuid.Value);
            return projectGuid == null ? VSConstants.E_FAIL : VSConstants.S_OK;
        }

        /// <summary>
        /// Gets the project's type GUIDs as its file gives them, else its kind.
        /// </summary>
        int IVsAggregatableProject.GetAggregateProjectTypeGuids(out string pbstrProjTypeGuids)
        {
            XElement typeGuids = Property("ProjectTypeGuids");
            pbstrProjTypeGuids = typeGuids == null ? Kind : typeGuids.Value;
            return VSConstants.S_OK;
        }

        private XElement Property(string name)
        {
            return _document.Root.Elements().Where(e => e.Name.LocalName == "PropertyGroup").Elements().FirstOrDefault(e => e.Name.LocalName == name);
        }

        /// <summary>
        /// Writes the project to its file.
        /// </summary>
        public void Save(string FileName)
        {
            _document.Save(string.IsNullOrEmpty(FileName) ? FullName : FileName);
        }

        internal string Relative(string path)
        {
            // A file outside the project's folder is reached through its parents (..\).
            Uri relative = new Uri(FullName).MakeRelativeUri(new Uri(System.IO.Path.GetFullPath(path)));
            return Uri.UnescapeDataString(relative.ToString()).Replace('/', '\\');
        }

        internal string Absolute(string include)
        {
            return System.IO.Path.GetFullPath(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(FullName), include.Replace('\\', '/')));
        }

        /// <summary>
        /// Adds an item element to the project's first item group and writes the project.
        /// </summary>
        internal void AddItem(XElement element)
        {
            XElement group = _document.Root.Elements(Namespace + "ItemGroup").FirstOrDefault();
            if (group == null)
            {
                group = new XElement(Namespace + "ItemGroup");
                _document.Root.Add(group);
            }
            group.Add(element);
            Save(null);
        }

        /// <summary>
        /// Removes an item element from the project, and its reference if it is one, and writes the
        /// project.
        /// </summary>
        internal void RemoveItem(XElement element)
        {
            element.Remove();
            ReferenceModel reference = _references.FirstOrDefault(r => r.Element == element);
            _references.Remove(reference);
            Save(null);
            if (reference != null)
            {
                Dte.Host.Transcript.Add("reference removed: " + UniqueName + ": " + reference.Name);
                DteEvents.Tell(Dte.Host, "reference removed", _events.Removed, reference);
            }
        }

        internal IEnumerable<XElement> Elements(params string[] itemTypes)
        {
            return _document.Root.Elements().Where(e => e.Name.LocalName == "ItemGroup").Elements().Where(e => itemTypes.Contains(e.Name.LocalName) && e.Attribute("Include") != null);
        }

        public BuildManager BuildManager => throw new NotImplementedException();
        public ProjectItem WebReferencesFolder => throw new NotImplementedException();
        public string TemplatePath => throw new NotImplementedException();
        public bool WorkOffline { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public ProjectItem CreateWebReferencesFolder() => throw new NotImplementedException();
        public ProjectItem AddWebReference(string bstrUrl) => throw new NotImplementedException();
        public void Refresh() => throw new NotImplementedException();
        public void CopyProject(string bstrDestFolder, string bstrDestUNCPath, prjCopyProjectOption copyProjectOption, string bstrUsername, string bstrPassword) => throw new NotImplementedException();
        public void Exec(prjExecCommand command, int bSuppressUI, object varIn, out object pVarOut) => throw new NotImplementedException();
        public void GenerateKeyPairFiles(string strPublicPrivateFile, string strPublicOnlyFile) => throw new NotImplementedException();
        public string GetUniqueFilename(object pDispatch, string bstrRoot, string bstrDesiredExt) => throw new NotImplementedException();
        public Reference AddActiveX(string bstrTypeLibGuid, int lMajorVer, int lMinorVer, int lLocaleId, string bstrWrapperTool) => throw new NotImplementedException();
        public Reference AddProject(Project pProject) => throw new NotImplementedException();
        int IVsAggregatableProject.SetInnerProject(object punkInner) => throw new NotImplementedException();
        int IVsAggregatableProject.InitializeForOuter(string pszFilename, string pszLocation, string pszName, uint grfCreateFlags, ref Guid iidProject, out IntPtr ppvProject, out int pfCanceled) => throw new NotImplementedException();
        int IVsAggregatableProject.OnAggregationComplete() => throw new NotImplementedException();
        int IVsAggregatableProject.SetAggregateProjectTypeGuids(string lpstrProjTypeGuids) => throw new NotImplementedException();
    }

    /// <summary>
    /// The items of a project or of a project item: files, folders and the files that depend on
    /// another.
    /// </summary>
    public sealed class ProjectItemsModel : ModelCollection<ProjectItemModel>, ProjectItems
    {
        private readonly ProjectFile _project;

        internal ProjectItemsModel(ProjectFile project, object parent)
            : base(i => i.Name)
        {
            _project = project;
            Parent = parent;
        }

        public object Parent { get; }

        public DTE DTE
        {
            get { return _project.DTE; }
        }

        public Project ContainingProject
        {
            get { return _project; }
        }

        public ProjectItem Item(object index)
        {
            return Pick(index);
        }

        /// <summary>
        /// Adds a file to the project and writes the project.
        /// </summary>
        public ProjectItem AddFromFile(string FileName)
        {
            string type = new[] { ".cs", ".vb" }.Contains(System.IO.Path.GetExtension(FileName).ToLowerInvariant()) ? "Compile" : "None";
            XElement element = new XElement(_project.Namespace + type, new XAttribute("Include", _project.Relative(FileName)));
            _project.AddItem(element);
            _project.Dte.Host.Transcript.Add("item added: " + _project.UniqueName + ": " + element.Attribute("Include").Value);
            ProjectItemModel item = Add(element);
            DteEvents.Tell(_project.Dte.Host, "item added", _project.Dte.Events.ItemsEventsOf(_project.Kind).Added, item);
            return item;
        }

        internal IEnumerable<ProjectItemModel> All()
        {
            return Elements.SelectMany(i => new[] { i }.Concat(i.Items.All()));
        }

        /// <summary>
        /// Places an item element of the project under its folders, or under the item it depends on.
        /// </summary>
        internal ProjectItemModel Add(XElement element)
        {
            string[] parts = element.Attribute("Include").Value.Split('\\', '/');
            ProjectItemsModel items = this;
            XAttribute dependentUpon = element.Attribute("DependentUpon") ?? element.Elements().Where(e => e.Name.LocalName == "DependentUpon").Select(e => new XAttribute("DependentUpon", e.Value)).FirstOrDefault();
            for (int i = 0; i < parts.Length - 1; i++)
            {
                items = items.Child(parts[i], null).Items;
            }
            if (dependentUpon != null && items.Elements.Any(item => string.Equals(item.Name, dependentUpon.Value, StringComparison.OrdinalIgnoreCase)))
            {
                items = items.Child(dependentUpon.Value, null).Items;
            }
            return items.Child(parts[parts.Length - 1], element);
        }

        internal void Remove(ProjectItemModel item)
        {
            Elements.Remove(item);
        }

        private ProjectItemModel Child(string name, XElement element)
        {
            ProjectItemModel item = Elements.FirstOrDefault(i => string.Equals(i.Name, name, StringComparison.OrdinalIgnoreCase));
            if (item == null)
            {
                string path = Parent is ProjectItemModel ? System.IO.Path.Combine(((ProjectItemModel)Parent).FullPath, name) : _project.Absolute(name);
                item = new ProjectItemModel(_project, this, name, element == null ? path : _project.Absolute(element.Attribute("Include").Value), element);
                Elements.Add(item);
            }
            return item;
        }

        public string Kind => throw new NotImplementedException();
        public ProjectItem AddFromTemplate(string FileName, string Name) => throw new NotImplementedException();
        public ProjectItem AddFromDirectory(string Directory) => throw new NotImplementedException();
        public ProjectItem AddFolder(string Name, string Kind) => throw new NotImplementedException();
        public ProjectItem AddFromFileCopy(string FilePath) => throw new NotImplementedException();
    }

    /// <summary>
    /// A file or folder of a project.
    /// </summary>
    public sealed class ProjectItemModel : ProjectItem
    {
        private const string FileKind = "{6BB5F8EE-4483-11D3-8BCF-00C04F8EC28C}";
        private const string FolderKind = "{6BB5F8EF-4483-11D3-8BCF-00C04F8EC28C}";

        private readonly ProjectFile _project;
        private readonly ProjectItemsModel _collection;
        private readonly XElement _element;

        internal ProjectItemModel(ProjectFile project, ProjectItemsModel collection, string name, string fullPath, XElement element)
        {
            _project = project;
            _collection = collection;
            _element = element;
            Name = name;
            FullPath = fullPath;
            Items = new ProjectItemsModel(project, this);
            Id = project.NextItemId();
        }

        public string Name { get; set; }

        /// <summary>
        /// Gets the item's number in its project's hierarchy.
        /// </summary>
        internal uint Id { get; }

        internal string FullPath { get; }

        /// <summary>
        /// Gets the custom tool the item's Generator property names, or null.
        /// </summary>
        internal string Generator
        {
            get { return _element?.Elements().FirstOrDefault(e => e.Name.LocalName == "Generator")?.Value; }
        }

        internal ProjectItemsModel Items { get; }

        public ProjectItems ProjectItems
        {
            get { return Items; }
        }

        public ProjectItems Collection
        {
            get { return _collection; }
        }

        public Project ContainingProject
        {
            get { return _project; }
        }

        public DTE DTE
        {
            get { return _project.DTE; }
        }

        public string Kind
        {
            get { return _element == null ? FolderKind : FileKind; }
        }

        /// <summary>
        /// Opens the file in the IDE.
        /// </summary>
        public Window Open(string ViewKind)
        {
            return _project.Dte.Host.OpenDocument(FullPath);
        }

        /// <summary>
        /// Removes the item from the project and writes the project; the file stays.
        /// </summary>
        public void Remove()
        {
            _collection.Remove(this);
            if (_element != null)
            {
                _project.RemoveItem(_element);
            }
            _project.Dte.Host.Transcript.Add("item removed: " + _project.UniqueName + ": " + Name);
        }

        /// <summary>
        /// Removes the item from the project and deletes its file.
        /// </summary>
        public void Delete()
        {
            Remove();
            File.Delete(FullPath);
        }

        public bool IsDirty { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        /// <summary>
        /// Gets the item's file (index 1).
        /// </summary>
        public string get_FileNames(short index)
        {
            return FullPath;
        }

        public short FileCount
        {
            get { return 1; }
        }

        public Properties Properties => throw new NotImplementedException();
        public bool get_IsOpen(string ViewKind) => throw new NotImplementedException();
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
        public void ExpandView() => throw new NotImplementedException();
        public void Save(string FileName) => throw new NotImplementedException();
    }

    /// <summary>
    /// A reference of a project to an assembly or to another project.
    /// </summary>
    public sealed class ReferenceModel : Reference
    {
        private readonly ProjectFile _project;

        internal ReferenceModel(ProjectFile project, XElement element)
        {
            _project = project;
            Element = element;
        }

        internal XElement Element { get; }

        public DTE DTE
        {
            get { return _project.DTE; }
        }

        public References Collection
        {
            get { return _project; }
        }

        public Project ContainingProject
        {
            get { return _project; }
        }

        /// <summary>
        /// Gets the assembly's simple name, or the referenced project's name.
        /// </summary>
        public string Name
        {
            get
            {
                string include = Element.Attribute("Include").Value;
                return Element.Name.LocalName == "ProjectReference" ? System.IO.Path.GetFileNameWithoutExtension(include.Replace('\\', '/')) : new System.Reflection.AssemblyName(include).Name;
            }
        }

        public string Identity
        {
            get { return Name; }
        }

        /// <summary>
        /// Gets the file the reference points to, empty when it names an assembly only.
        /// </summary>
        public string Path
        {
            get
            {
                XElement hintPath = Element.Elements().FirstOrDefault(e => e.Name.LocalName == "HintPath");
                string include = Element.Name.LocalName == "ProjectReference" ? Element.Attribute("Include").Value : hintPath?.Value;
                return include == null ? string.Empty : _project.Absolute(include);
            }
        }

        /// <summary>
        /// Removes the reference from its project and writes the project.
        /// </summary>
        public void Remove()
        {
            _project.RemoveItem(Element);
        }

        /// <summary>
        /// Gets the assembly's version: the one its name gives, else its file's, else none.
        /// </summary>
        public string Version
        {
            get
            {
                System.Reflection.AssemblyName name = new System.Reflection.AssemblyName(Element.Attribute("Include").Value);
                return (name.Version ?? (File.Exists(Path) ? System.Reflection.AssemblyName.GetAssemblyName(Path).Version : new Version(0, 0, 0, 0))).ToString();
            }
        }

        public prjReferenceType Type
        {
            get { return prjReferenceType.prjReferenceTypeAssembly; }
        }

        public string Description => throw new NotImplementedException();
        public string Culture => throw new NotImplementedException();
        public int MajorVersion => throw new NotImplementedException();
        public int MinorVersion => throw new NotImplementedException();
        public int RevisionNumber => throw new NotImplementedException();
        public int BuildNumber => throw new NotImplementedException();
        public bool StrongName => throw new NotImplementedException();
        public Project SourceProject => throw new NotImplementedException();
        public bool CopyLocal { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public object get_Extender(string ExtenderName) => throw new NotImplementedException();
        public object ExtenderNames => throw new NotImplementedException();
        public string ExtenderCATID => throw new NotImplementedException();
        public string PublicKeyToken => throw new NotImplementedException();
    }

    /// <summary>
    /// The solution explorer: the solution's tree and the nodes selected in it.
    /// </summary>
    public sealed class Explorer : ToolWindows, UIHierarchy
    {
        private readonly Dte _dte;

        internal Explorer(Dte dte)
        {
            _dte = dte;
        }

        public DTE DTE
        {
            get { return _dte; }
        }

        public UIHierarchy SolutionExplorer
        {
            get { return this; }
        }

        /// <summary>
        /// Gets the solution's node, under which are its projects, and under each project its
        /// references and items.
        /// </summary>
        public UIHierarchyItems UIHierarchyItems
        {
            get
            {
                SolutionModel solution = _dte.Solution;
                return new ExplorerNodes(new[] { new ExplorerNode(Path.GetFileName(solution.FullName), solution, solution.Projects.OfType<ProjectFile>().Select(ProjectNode)) });
            }
        }

        /// <summary>
        /// Gets the selected node, or no node.
        /// </summary>
        public object SelectedItems
        {
            get { return Selected == null ? new object[0] : new object[] { Selected }; }
        }

        /// <summary>
        /// Gets the projects of the selection.
        /// </summary>
        internal object[] SelectedProjects
        {
            get
            {
                Project project = Selected == null ? null : Selected.Object as Project ?? ((ProjectItem)Selected.Object).ContainingProject;
                return project == null ? new object[0] : new object[] { project };
            }
        }

        internal ExplorerNode Selected { get; set; }

        internal static ExplorerNode ItemNode(ProjectItemModel item)
        {
            return new ExplorerNode(item.Name, item, item.Items.Cast<ProjectItemModel>().Select(ItemNode));
        }

        private static ExplorerNode ProjectNode(ProjectFile project)
        {
            ExplorerNode references = new ExplorerNode("References", null, project.References.Cast<Reference>().Select(r => new ExplorerNode(r.Name, r, new ExplorerNode[0])));
            return new ExplorerNode(project.Name, project, new[] { references }.Concat(project.Items.Cast<ProjectItemModel>().Select(ItemNode)));
        }

        public ToolBox ToolBox => throw new NotImplementedException();
        public CommandWindow CommandWindow => throw new NotImplementedException();
        public OutputWindow OutputWindow => throw new NotImplementedException();
        public TaskList TaskList => throw new NotImplementedException();
        public ErrorList ErrorList => throw new NotImplementedException();
        public object GetToolWindow(string Name) => throw new NotImplementedException();
        public Window Parent => throw new NotImplementedException();
        public UIHierarchyItem GetItem(string Names) => throw new NotImplementedException();
        public void SelectUp(vsUISelectionType How, int Count) => throw new NotImplementedException();
        public void SelectDown(vsUISelectionType How, int Count) => throw new NotImplementedException();
        public void DoDefaultAction() => throw new NotImplementedException();
    }

    /// <summary>
    /// A node of the solution explorer.
    /// </summary>
    public sealed class ExplorerNode : UIHierarchyItem
    {
        private readonly IEnumerable<ExplorerNode> _children;

        internal ExplorerNode(string name, object value, IEnumerable<ExplorerNode> children)
        {
            Name = name;
            Object = value;
            _children = children;
        }

        public string Name { get; }

        /// <summary>
        /// Gets what the node shows: the solution, a project, a project item or a reference.
        /// </summary>
        public object Object { get; }

        public UIHierarchyItems UIHierarchyItems
        {
            get { return new ExplorerNodes(_children); }
        }

        public DTE DTE => throw new NotImplementedException();
        public UIHierarchyItems Collection => throw new NotImplementedException();
        public bool IsSelected => throw new NotImplementedException();
        public void Select(vsUISelectionType How) => throw new NotImplementedException();
    }

    /// <summary>
    /// The nodes under a node of the solution explorer.
    /// </summary>
    public sealed class ExplorerNodes : ModelCollection<ExplorerNode>, UIHierarchyItems
    {
        internal ExplorerNodes(IEnumerable<ExplorerNode> nodes)
            : base(n => n.Name)
        {
            Elements.AddRange(nodes);
        }

        public DTE DTE => throw new NotImplementedException();
        public object Parent => throw new NotImplementedException();
        public bool Expanded { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public UIHierarchyItem Item(object index) => throw new NotImplementedException();
    }

    /// <summary>
    /// A collection of the automation model: counted, enumerated, and picked by position (counted
    /// from 1) or by name.
    /// </summary>
    public abstract class ModelCollection<T>
    {
        private readonly Func<T, string> _name;

        internal ModelCollection(Func<T, string> name)
        {
            _name = name;
        }

        internal List<T> Elements { get; } = new List<T>();

        public int Count
        {
            get { return Elements.Count; }
        }

        public IEnumerator GetEnumerator()
        {
            return Elements.GetEnumerator();
        }

        internal T Pick(object index)
        {
            return index is int ? Elements[(int)index - 1] : Elements.First(e => string.Equals(_name(e), (string)index, StringComparison.OrdinalIgnoreCase));
        }
    }
}
