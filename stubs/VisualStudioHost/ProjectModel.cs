// Stand-in for the IDE's project events (those of the items of the C# and Visual Basic projects and
// those of a project's references), its project properties and a Visual Basic project's imports.
// Only the members the packages call do work; the others throw NotImplementedException.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using EnvDTE;
using VSLangProj;

namespace VisualStudioHost
{
    /// <summary>
    /// The item events of the projects of one language.
    /// </summary>
    public sealed class ItemsEvents : ProjectItemsEvents
    {
        public event _dispProjectItemsEvents_ItemAddedEventHandler ItemAdded;

        internal Delegate Added
        {
            get { return ItemAdded; }
        }

        public event _dispProjectItemsEvents_ItemRemovedEventHandler ItemRemoved { add => throw new NotImplementedException(); remove => throw new NotImplementedException(); }
        public event _dispProjectItemsEvents_ItemRenamedEventHandler ItemRenamed { add => throw new NotImplementedException(); remove => throw new NotImplementedException(); }
    }

    /// <summary>
    /// A project's events: those of its references.
    /// </summary>
    public sealed class ReferenceEvents : VSProjectEvents, ReferencesEvents
    {
        public event _dispReferencesEvents_ReferenceAddedEventHandler ReferenceAdded;

        public event _dispReferencesEvents_ReferenceRemovedEventHandler ReferenceRemoved;

        public ReferencesEvents ReferencesEvents
        {
            get { return this; }
        }

        internal Delegate Added
        {
            get { return ReferenceAdded; }
        }

        internal Delegate Removed
        {
            get { return ReferenceRemoved; }
        }

        public event _dispReferencesEvents_ReferenceChangedEventHandler ReferenceChanged { add => throw new NotImplementedException(); remove => throw new NotImplementedException(); }
        public BuildManagerEvents BuildManagerEvents => throw new NotImplementedException();
        public ImportsEvents ImportsEvents => throw new NotImplementedException();
    }

    /// <summary>
    /// The properties of a project, each read when it is asked for.
    /// </summary>
    public sealed class PropertiesModel : Properties
    {
        private readonly Dictionary<string, object> _values;

        internal PropertiesModel(Dictionary<string, object> values)
        {
            _values = values;
        }

        /// <summary>
        /// Gets a property by its name; as in the IDE, one the project lacks is an error.
        /// </summary>
        public Property Item(object index)
        {
            object value;
            if (!_values.TryGetValue((string)index, out value))
            {
                throw new ArgumentException("The project has no property " + index + ".");
            }
            return new PropertyModel((string)index, value);
        }

        /// <summary>
        /// Encodes a target framework's version as the IDE gives it: major version in the high word.
        /// </summary>
        internal static int TargetFramework(Version framework)
        {
            return framework.Major << 16 | Math.Max(framework.Build, 0) << 8 | framework.Minor;
        }

        public DTE DTE => throw new NotImplementedException();
        public int Count => throw new NotImplementedException();
        public IEnumerator GetEnumerator() => throw new NotImplementedException();
        public object Application => throw new NotImplementedException();
        public object Parent => throw new NotImplementedException();
    }

    /// <summary>
    /// A property of a project and its value.
    /// </summary>
    public sealed class PropertyModel : Property
    {
        internal PropertyModel(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }

        public object Value { get; set; }

        public Properties Collection => throw new NotImplementedException();
        public DTE DTE => throw new NotImplementedException();
        public void let_Value(object lppvReturn) => throw new NotImplementedException();
        public object get_IndexedValue(object Index1, object Index2, object Index3, object Index4) => throw new NotImplementedException();
        public void set_IndexedValue(object Index1, object Index2, object Index3, object Index4, object Val) => throw new NotImplementedException();
        public short NumIndices => throw new NotImplementedException();
        public object Application => throw new NotImplementedException();
        public Properties Parent => throw new NotImplementedException();
        public object Object { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
    }

    /// <summary>
    /// The namespaces a Visual Basic project imports, kept in its file as Import items.
    /// </summary>
    public sealed class ImportsModel : Imports
    {
        private readonly ProjectFile _project;

        internal ImportsModel(ProjectFile project)
        {
            _project = project;
        }

        private IEnumerable<XElement> Elements
        {
            get { return _project.Elements("Import"); }
        }

        public IEnumerator GetEnumerator()
        {
            return Elements.Select(e => e.Attribute("Include").Value).ToList().GetEnumerator();
        }

        /// <summary>
        /// Adds an import and writes the project.
        /// </summary>
        public void Add(string bstrImport)
        {
            _project.AddItem(new XElement(_project.Namespace + "Import", new XAttribute("Include", bstrImport)));
            _project.Dte.Host.Transcript.Add("import added: " + _project.UniqueName + ": " + bstrImport);
        }

        /// <summary>
        /// Removes an import, given by its namespace, and writes the project.
        /// </summary>
        public void Remove(object index)
        {
            _project.RemoveItem(Elements.First(e => e.Attribute("Include").Value == (string)index));
            _project.Dte.Host.Transcript.Add("import removed: " + _project.UniqueName + ": " + index);
        }

        public int Count => throw new NotImplementedException();
        public string Item(int lIndex) => throw new NotImplementedException();
        public DTE DTE => throw new NotImplementedException();
        public object Parent => throw new NotImplementedException();
        public Project ContainingProject => throw new NotImplementedException();
    }
}
