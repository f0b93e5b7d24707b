using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using EnvDTE;
using NationalInstruments.MeasurementStudio.Interfaces80;
using NationalInstruments.MeasurementStudio.Tools.DotNET.Services;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET.WPFControls
{
    /// <summary>
    /// Demo User Control implemetation which accepts a list of Class Libraries
    /// in the format of Title/Library and shows them in a hierarchical presentation
    /// </summary>
    public partial class ClassLibrariesUserControl : UserControl, INotifyPropertyChanged
    {
        #region Data member
        /// <summary>
        /// Contains the complete list of class libraries that are passed to this user control
        /// These are 'not' displayed on the UI as is. The library display names are 'condensed'
        /// to aide in the tree view. This is for internal use only, to keep track of the original
        /// list.
        /// </summary>
        internal readonly List<IMsDotNETClassLibrary> _classLibraries;

        /// <summary>
        /// A list of condensed class libraries that are displayed in a tree view format.
        /// i.e. Title/Sub-Title/Child.
        /// </summary>
        private readonly List<ClassLibraryTreeNode> _nodes;

        /// <summary>
        /// Keeps track of the type of the application wizard.
        /// This property is set from the Windows Form used to 
        /// set the versions of the different libraries
        /// </summary>
        private string _applicationWizardType;

        /// <summary>
        /// The project object on which the app wizard is running.
        /// </summary>
        private Project _project;

        /// <summary>
        /// This is the Target framework of the .Net project, in which we are invoking
        /// the app wizard. The target framework version is available through the .Net project’s 
        /// TargetFramework property.
        /// </summary>
        internal Version _projectTargetFramework;

        /// <summary>
        /// Defines the minimum supported target framework version. We do not 
        /// want to show libraries that support a target framework less than ours.
        /// </summary>
        private readonly Version MinimumSupportedTargetFrameworkVersion = new Version(4, 0);
        #endregion

        #region Constructor

        public ClassLibrariesUserControl()
        {
            // InitializeComponent has to run before DataContext is set so that the named TreeView
            // exists when its bindings resolve.
            this.InitializeComponent();

            // Both lists are created once and then refilled by SetClassLibraries. Nodes always
            // returns this same instance, so anything holding it sees the rebuilt tree.
            _classLibraries = new List<IMsDotNETClassLibrary>();
            _nodes = new List<ClassLibraryTreeNode>();

            // Update the binding context. 
            // We do this so we get to see ALL 
            // the properties available in the Class Object. 
            // e.g. Title, Version, VersionedLibraries, etc.
            this.DataContext = this;
        }
        #endregion

        #region INotifyPropertyChanged interface implementation

        /// <summary>
        /// Implements INotifyPropertyChanged
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Properties

        /// <summary>
        /// This is the TreeView, or actually the Tree of classes, which form the tree.
        /// This property is actaully used by the app wizard extension, so do not remove
        /// unless that is updated as well
        /// </summary>
        public List<ClassLibraryTreeNode> Nodes
        {
            get { return _nodes; }
        }

        /// <summary>
        /// This property is used to force always displaying the latest version of a study/3d display libraries
        /// only for the application wizard library
        /// </summary>
        public string ApplicationWizardType
        {
            get { return _applicationWizardType; }

            set
            {
                if (_applicationWizardType != value)
                {
                    _applicationWizardType = value;
                }
            }
        }

        /// <summary>
        /// Project object on which the app wizard is running.
        /// This property can be used to retrieve the TargetFramework and 
        /// Platform version of the project.
        /// </summary>
        private Project Project
        {
            get { return _project; }
        }

        /// <summary>
        /// This is the Target 'framework' of the .Net project, in which we are invoking
        /// the app wizard. The target framework version is available through the Properties property
        /// of .Net project’s Project object. We get the value of this property as:
        /// 
        /// DTEProject.Properties.Item("TargetFramework").Value; 
        /// In turn returns a version number which is an integer. 
        /// You can use this to get the .Net Framework version by calling this method:
        /// 
        /// VersionHelper.GetFrameworkVersion(
        /// Convert.ToInt32(DTEProject.Properties.Item("TargetFramework").Value))
        /// </summary>
        private Version ProjectTargetPlatformVersion
        {
            get
            {
                // Reads the framework once and caches it in _projectTargetFramework. If the read
                // fails or there is no project, the field stays null and is tried again on the
                // next access. While it is null, the visibility methods return early and leave
                // every library's Visible flag as it came in.
                if (_projectTargetFramework == null && _project != null)
                {
                    try
                    {
                        // A missing property or a value that won't convert to Int32 throws here.
                        // The exception is logged as a warning and never reaches the caller.
                        object value = _project.Properties.Item("TargetFramework").Value;
                        _projectTargetFramework = VersionHelper.GetFrameworkVersion(Convert.ToInt32(value));
                    }
                    catch (Exception)
                    {
                        Win32.EventLog.Write(PublicResources.MeasurementStudio, "Could not get TargetFramework property for the active project",
                                      EventLogEntryType.Warning);
                    }
                }

                return _projectTargetFramework;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// This method is used to set the Class Library List to be displayed.
        /// </summary>
        /// <param name="libraries">Libraries to display on the Tree view</param>
        /// <param name="project">Necessary to determine what target frameworks this project supports</param>
        /// <param name="projectExists">Is this during new project setup ?</param>
        public void SetClassLibraries(List<IMsDotNETClassLibrary> libraries, Project project, bool projectExists)
        {
            // Validate parameters
            ParameterCheck.ValidateNotNull(libraries, "libraries");

            // Save the project object. This is necessary to determine what target frameworks this project supports
            _project = project;

            // We do not want to UPDATE or MODIFY the contents of the incoming list.
            _classLibraries.Clear();

            // Add (to a new list) the libraries sent by the caller App Wizard
            _classLibraries.AddRange(libraries);

            // We need to sort the list because some of the methods in this class assume a sorted list
            _classLibraries.Sort(new ClassLibraryTitleComparer());

            // Make the tree nodes and populate it with the class libs
            CondenseLibraries(_classLibraries);

            // Update visibility now based on the project target framework versions
            UpdateVisibility(this.Nodes);

            // Update the selection of the library with the highest target framework
            UpdateSelection(this.Nodes, projectExists);
        }

        /// <summary>
        /// Recursively update selection class libraries for all leaf nodes in the provided class list
        /// </summary>
        /// <param name="nodes"></param>
        private void UpdateSelection(List<ClassLibraryTreeNode> nodes, bool projectExists)
        {
            // A null list is ignored. Leaves get their version choice set, and branches are walked
            // until leaves are reached.
            if (nodes != null)
            {
                foreach (ClassLibraryTreeNode node in nodes)
                {
                    if (node.IsLeafNode)
                    {
                        UpdateLeafNodeSelection(node, projectExists);
                    }
                    else
                    {
                        // Update higher nodes now
                        UpdateSelection(node.Children, projectExists);
                    }
                }
            }
        }

        /// <summary>
        /// 1. The class library node which has the highest target framework version will be selected, 
        ///    unless otherwise noted in 2. below
        /// 2. The class library which was already set to be selected will be set to be selected.
        ///    Why is this necessary? Lets say the study libraries have 3 different versions, and the highest has 
        ///    is 2013, however we somehow 'bin' already has an existing 2010 reference with 'LocalCopy' property 
        ///    set to TRUE. 
        /// </summary>
        /// <param name="node"></param>
        /// <param name="projectExists"></param>
        private void UpdateLeafNodeSelection(ClassLibraryTreeNode node, bool projectExists)
        {
            // A version that already carries Selected wins and the node is checked. Otherwise the
            // highest assembly version is picked but left unchecked, so a new version is
            // preselected without being added.
            if (node != null && node.IsLeafNode && node.VersionedLibraries != null)
            {
                // Check if the library was already selected.
                // This would be the case when, for e.g., the library had multiple versions - 2010, 2012... etc.
                var prevSelectedLibrary = node.VersionedLibraries.FirstOrDefault(x => x.Selected);
                if (prevSelectedLibrary != null)
                {
                    // Set the same library to be selected. Do not touch other libraries
                    node.SelectedClassLibrary = prevSelectedLibrary;
                    node.IsChecked = true;
                }
                else
                {
                    // No libraries were selected previously
                    // So find the highest one, and set that to be selected
                    var highestLibrary = GetClassLibraryWithHighestVersion(node.VersionedLibraries);
                    if (highestLibrary != null)
                    {
                        node.SelectedClassLibrary = highestLibrary;
                        node.IsChecked = false;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the library with highest version number from the provided list of versioned libraries
        /// </summary>
        /// <param name="versionedLibraries"></param>
        /// <returns></returns>
        private IMsDotNETClassLibrary GetClassLibraryWithHighestVersion(List<IMsDotNETClassLibrary> versionedLibraries)
        {
            IMsDotNETClassLibrary highestLibrary = null;
            // This starts at 0.0, so any library whose assembly version is above 0.0 replaces it.
            // An empty list returns null.
            var highestVersion = new Version();

            // The choice is made on AssemblyName.Version among the libraries whose Visible flag
            // is set.
            foreach (ClassLibrary library in versionedLibraries)
            {
                if (library.Visible && library.AssemblyName.Version > highestVersion)
                {
                    highestVersion = library.AssemblyName.Version;
                    highestLibrary = library;
                }
            }

            return highestLibrary;
        }

        /// <summary>
        /// Analyzes the target frameworks of each class library in the incoming class list. Then determines the appropriate class library 
        /// to display based on the version of this .Net projects active target framework and the class library.
        /// This method checks for all conditions and sets the value accordingly.
        /// </summary>
        /// <param name="nodes"></param>
        private void UpdateVisibility(List<ClassLibraryTreeNode> nodes)
        {
            // Iterate through all 'top' level nodes.
            if (nodes != null)
            {
                foreach (ClassLibraryTreeNode node in nodes)
                {
                    UpdateTreeNodeVisibility(node);
                }
            }
        }

        /// <summary>
        /// Updates the visibility of libraries based on what this project is pointing at. 
        /// This is the more common case of UpdateClassLibraryItemsVisibility(versionedLibraries, highestAvailableTargetFrameworkVersion)
        /// This method first gets the highest project target framework version, and then sets the visibility of all the libraries
        /// in the incoming list.
        /// </summary>
        /// <param name="versionedLibraries"></param>
        private void UpdateClassLibraryItemsVisibility(List<IMsDotNETClassLibrary> versionedLibraries)
        {
            // Nothing changes when there is no list, the list is empty, or the project framework
            // is unknown.
            if (versionedLibraries == null || versionedLibraries.Count == 0 || this.ProjectTargetPlatformVersion == null)
            {
                return;
            }

            // Get the class with highest targetframework
            ClassLibrary classLibraryWithHighestTargetFrameworkVersion = GetClassLibraryWithHighestTargetFrameworkVersion(versionedLibraries, true);
            if (classLibraryWithHighestTargetFrameworkVersion != null)
            {
                Version highestTargetFrameworkVersion = classLibraryWithHighestTargetFrameworkVersion.TargetFrameworkVersion;
                UpdateClassLibraryItemsVisibility(versionedLibraries, highestTargetFrameworkVersion);
            }
        }

        /// <summary>
        /// Updates the visibility of class libraries based on 'highestAvailableTargetFrameworkVersion'. The logic is:
        /// 1. If a library is not compatible with the Target framework version of a .Net project,
        /// then it will not be visible.
        /// 2. The library with Highest framework available and which is compatible with the target framework version 
        /// of the .Net project, will be visible.
        /// </summary>
        /// <param name="versionedLibraries"></param>
        /// <param name="highestAvailableTargetFrameworkVersion"></param>
        private void UpdateClassLibraryItemsVisibility(List<IMsDotNETClassLibrary> versionedLibraries, Version highestAvailableTargetFrameworkVersion)
        {
            if (versionedLibraries != null && this.ProjectTargetPlatformVersion != null)
            {
                // Example: the project targets 4.5 and three visible libraries target 4.0, 4.5 and
                // 4.6. The 4.6 library is hidden because it is above the project, 4.0 is hidden
                // because it is not the highest match, and only 4.5 stays visible.
                foreach (ClassLibrary library in versionedLibraries)
                {
                    // Libraries without a target framework are hidden
                    if (library.TargetFrameworkVersion == null)
                    {
                        library.Visible = false;
                        continue;
                    }

                    // Libraries below the minimum supported target framework are hidden
                    if (library.TargetFrameworkVersion < MinimumSupportedTargetFrameworkVersion)
                    {
                        library.Visible = false;
                        continue;
                    }

                    // If the project's target platform version is smaller than the library in question, then this library is unsupported and should be hidden
                    if (ProjectTargetPlatformVersion < library.TargetFrameworkVersion)
                    {
                        library.Visible = false;
                        continue;
                    }

                    // We are still here means that the Project Target platform and the class library are compatible
                    // Determine visibility as outlined in header comment
                    if (library.Visible && library.TargetFrameworkVersion.Equals(highestAvailableTargetFrameworkVersion))
                    {
                        library.Visible = true;
                    }
                    else
                    {
                        library.Visible = false;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the class with highest target framework version from the incoming class libraries,
        /// skipping libraries whose target framework is higher than the project's.
        /// </summary>
        /// <param name="versionedLibraries"></param>
        /// <param name="isVisibleLibraryOnly"></param>
        /// <returns></returns>
        private ClassLibrary GetClassLibraryWithHighestTargetFrameworkVersion(List<IMsDotNETClassLibrary> versionedLibraries, bool isVisibleLibraryOnly)
        {
            ClassLibrary highestTargetFrameworkClass = null;
            var highestTargetFrameworkVersion = new Version();

            if (versionedLibraries != null)
            {
                // Special case; when count == 1, we show the single library regardless
                if (versionedLibraries.Count == 1)
                {
                    var library = versionedLibraries[0] as ClassLibrary;
                    if ((isVisibleLibraryOnly && library.Visible) || !isVisibleLibraryOnly)
                    {
                        if (library != null)
                        {
                            highestTargetFrameworkClass = library;
                        }
                    }
                }
                else
                {
                    foreach (ClassLibrary library in versionedLibraries)
                    {
                        if ((isVisibleLibraryOnly && library.Visible) || !isVisibleLibraryOnly)
                        {
                            // The comparison is strictly greater, so on a tie the first library in
                            // list order is kept.
                            if (library.TargetFrameworkVersion > highestTargetFrameworkVersion)
                            {
                                // Do not add libraries with TargetFramework 
                                // higher than the .Net projects
                                if (!(ProjectTargetPlatformVersion != null && ProjectTargetPlatformVersion < library.TargetFrameworkVersion))
                                {
                                    highestTargetFrameworkVersion = library.TargetFrameworkVersion;
                                    highestTargetFrameworkClass = library;
                                }
                            }
                        }
                    }
                }
            }

            return highestTargetFrameworkClass;
        }

        /// <summary>
        /// Individual nodes with at least 1 library visible will be visible
        /// </summary>
        /// <param name="node"></param>
        private void UpdateTreeNodeVisibility(ClassLibraryTreeNode node)
        {
            // A node without a versioned-library list is left at its current Visibility, which
            // starts out as Collapsed.
            if (node == null || node.VersionedLibraries == null)
            {
                return;
            }

            if (node.IsLeafNode)
            {
                // This will be a 'leaf' node. Update visibility at the most granular level, 
                // i.e. at the class library itself this node is pointing to
                UpdateClassLibraryItemsVisibility(node.VersionedLibraries);

                // Set the visibility of the node itself to visible or not
                if (AtleastOneLibraryItemIsVisible(node))
                {
                    node.Visibility = Visibility.Visible;
                }
                else
                {
                    node.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                // i.e. a 'parent' node, iterate through all children nodes.
                // If all children for a node are not visible, then that node will not be visible
                // A node with at least 1 child visible, will be visible
                bool atLeast1ChildNodeIsVisible = false;

                // Each child must be evaluated before it is tested. For a branch child, the test
                // reads the Visibility that the child's own recursive call has just set.
                foreach (ClassLibraryTreeNode subNode in node.Children)
                {
                    UpdateTreeNodeVisibility(subNode);

                    if (AtleastOneLibraryItemIsVisible(subNode))
                    {
                        atLeast1ChildNodeIsVisible = true;
                    }
                }

                // A parent with no visible child is never assigned here, so it keeps its initial
                // Collapsed value. A parent with at least one visible child takes the control's
                // own Visibility.
                if (atLeast1ChildNodeIsVisible)
                {
                    node.Visibility = this.Visibility;
                }
            }
        }

        /// <summary>
        /// Returns true if atleast 1 library (which points from the node) is visible. This method is called to ensure
        /// a node will only be visible when atleast one library it is referencing is visible
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        private static bool AtleastOneLibraryItemIsVisible(ClassLibraryTreeNode node)
        {
            if (node != null)
            {
                if (node.IsLeafNode)
                {
                    // This is a leaf node, so we check the 'actual' libraries this leaf node is tracking
                    if (node.VersionedLibraries != null && node.VersionedLibraries.Count > 0)
                    {
                        foreach (ClassLibrary library in node.VersionedLibraries)
                        {
                            if (library.Visible)
                            {
                                return true;
                            }
                        }
                    }
                }
                else
                {
                    // This is a 'parent' node, iterate through the tree
                    foreach (ClassLibraryTreeNode childNode in node.Children)
                    {
                        // This depends on the children's Visibility having been computed already;
                        // it does not recurse.
                        if (childNode.Visibility == Visibility.Visible)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Constructs the tree data structure which is really the hierarchical level of ClassLib titles.
        /// </summary>
        /// <param name="libraries"></param>
        private void CondenseLibraries(List<IMsDotNETClassLibrary> libraries)
        {
            // Clear the node tree, as we always reconstruct a fresh view
            Nodes.Clear();

            // Each library is first looked up by Name anywhere in the tree. A second version with
            // the same Name is appended to the existing leaf and never creates a new branch.
            foreach (ClassLibrary library in libraries)
            {
                if (library != null)
                {
                    ClassLibraryTreeNode foundNode = FindLibraryTreeNode(Nodes, library);
                    // Not found
                    if (foundNode == null)
                    {
                        // Build a new tree and insert this node, as there did not exist a node containing this class library
                        BuildTree(Nodes, library);
                    }
                    // Add this as a new version of an existing class library
                    else
                    {
                        foundNode.VersionedLibraries.Add(library);
                    }
                }
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Returns a tree node which already has the incoming class library as a member in its list of VersionedLibraries
        /// Basically if we have this tree:
        /// 
        /// Study/3DGraph
        ///      2013
        ///      2012
        ///      ..
        ///      
        /// Study/3DGraph, points to Leaf node '3DGraph' which in turn will have a list of class libraries referenced by 2013, 2012 ... etc.
        /// Each of these libraries has names as 'Study 3d Graph framework 2012.dll' .. etc, but they all have the same 'logical' name as defined
        /// in their C interface files. This method will return the node which points to the library 'Study 3d Graph framework 2012.dll'. Searching
        /// is done with the logical name.
        /// </summary>
        /// <param name="nodes"></param>
        /// <param name="searchLibrary"></param>
        /// <returns></returns>
        private static ClassLibraryTreeNode FindLibraryTreeNode(List<ClassLibraryTreeNode> nodes, IMsDotNETClassLibrary searchLibrary)
        {
            if (nodes == null || searchLibrary == null)
            {
                return null;
            }

            foreach (ClassLibraryTreeNode currNode in nodes)
            {
                // Compare the names. They should be case sensitive
                if (currNode != null && !string.IsNullOrWhiteSpace(currNode.Name) && currNode.Name.Equals(searchLibrary.Name))
                {
                    return currNode;
                }

                // Try children nodes now
                ClassLibraryTreeNode foundNode = FindLibraryTreeNode(currNode.Children, searchLibrary);
                if (foundNode != null)
                {
                    return foundNode;
                }
            }

            return null;
        }

        /// <summary>
        /// Recursively creates the tree data structure. The titles are expected to be delimitted by '/'
        /// </summary>
        /// <param name="nodes">Root view of the tree data structure which contains the complete tree</param>
        /// <param name="library">Class library</param>
        private void BuildTree(List<ClassLibraryTreeNode> nodes, ClassLibrary library)
        {
            if (nodes == null)
            {
                return;
            }

            // Do not add class library if its null or its Title is null or empty
            if (library == null || string.IsNullOrWhiteSpace(library.Title))
            {
                return;
            }

            // split to get all nodes
            string[] hierarchicalNodes = library.Title.Split('/');
            // A title with no '/' becomes a top-level leaf of its own, without checking for an
            // existing node that has the same title.
            if (hierarchicalNodes.Length == 1)
            {
                // base condition, last node
                var node = new ClassLibraryTreeNode(this, library.Title, library);
                nodes.Add(node);
            }
            else if (hierarchicalNodes.Length > 1)
            {
                /*
                 * Because we are at the root, it may be the case that we have already added a node with the 
                 * same title. There are multiple class libraries with the same title but with different
                 * other properties, such as assembly version or TargetFramework version. Each of these multiple
                 * libraries will have the same 'root' node, so each needs to be added to the list of 
                 * ClassLibraryTreeNode objects within the root node.
                 */
                ClassLibraryTreeNode rootNode = null;

                var nodeList = nodes;
                for (var index = 0; index < hierarchicalNodes.Length; index++)
                {
                    var nodeText = hierarchicalNodes[index];

                    // Find if we already have added a node with the same title.
                    rootNode = nodeList.FirstOrDefault(x => x.Title == nodeText);

                    // Create a new node as this node does not exist yet
                    if (rootNode == null)
                    {
                        rootNode = new ClassLibraryTreeNode(this, nodeText);
                        nodeList.Add(rootNode);
                    }

                    // Once the loop ends, rootNode holds the last segment's node. It cannot be
                    // null here, because this branch requires at least two segments.
                    nodeList = rootNode.Children;
                }

                // When we get to the last node, we simply add to the list of versioned libraries
                rootNode.VersionedLibraries.Add(library);
            }
        }

        #endregion

        #region CallerMemberName

        /// <summary>
        /// The purpose of this method is to notify when dependency properties 
        /// have changed so that the UI gets updeated.
        /// 
        /// Example call - NotifyPropertyChanged();
        /// Example call when using a method as param - NotifyPropertyChanged("SomeRandomMethodName"); 
        /// Preferred way to Example call - NotifyPropertyChanged(MethodBase.GetCurrentMethod().Name);
        /// </summary>
        /// <param name="propertyName"></param>
        private void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName]String propertyName = "")
        {
            if (PropertyChanged != null)
            {
                // CallerMemberName supplies the calling property's name when no name is passed.
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        /// <summary>
        /// Sorts class libraries assuming that the libary title will contain a delimitted '/' .
        /// i.e. Study/3DGraph and not just 3DGraph
        /// </summary>
        private class ClassLibraryTitleComparer : IComparer<IMsDotNETClassLibrary>
        {
            public int Compare(IMsDotNETClassLibrary x, IMsDotNETClassLibrary y)
            {
                ParameterCheck.ValidateNotNull(x, "x");
                ParameterCheck.ValidateNotNull(y, "y");

                // When both titles are null or both are equal, the result is 0. A null or empty
                // title on x sorts after a non-empty title on y.
                if (x.Title == y.Title)
                {
                    return 0;
                }
                else if ((String.IsNullOrEmpty(x.Title) && !String.IsNullOrEmpty(y.Title))
                                                  || (x.Title.CompareTo(y.Title) > 0))
                {
                    return 1;
                }
                return -1;
            }

            public bool Equals(IMsDotNETClassLibrary x, IMsDotNETClassLibrary y)
            {
                ParameterCheck.ValidateNotNull(x, "x");
                ParameterCheck.ValidateNotNull(y, "y");

                return x.Equals(y);
            }

            public int GetHashCode(IMsDotNETClassLibrary obj)
            {
                ParameterCheck.ValidateNotNull(obj, "obj");

                return obj.GetHashCode();
            }
        }

        /// <summary>
        /// This class is the base node for the tree data structure within this demo sample that
        /// is used to 'condense' the libraries and 'remove' their details, such as assembly version
        /// to display the titles in a hierarchical view
        /// </summary>
        public class ClassLibraryTreeNode : INotifyPropertyChanged
        {
            #region Data members
            /// <summary>
            /// Title of the library to be displayed on the tree view
            /// </summary>
            private readonly string _title;

            /// <summary>
            /// This collection is the child nodes to this node. e.g. This node could have the title
            /// Study, and the children could have the titles "First Peak", "Guard Cursors" and many others.
            /// Children of the children could be "Third/5d Graph" when we hit a node that is either a
            /// 'leaf' node or returns true for IsLeafNode.
            /// </summary>
            private readonly List<ClassLibraryTreeNode> _children;

            /// <summary>
            /// This collection is used to save the condensed class libraries in this structure.
            /// Note if this is not a 'leaf' node, VersionedLibraries will be empty
            /// </summary>
            private readonly List<IMsDotNETClassLibrary> _versionedLibraries;

            /// <summary>
            /// This is a helper field to set the check state of this node explicitly. Helps to
            /// check the state internally. e.g. Inside OnCheckedChanged
            /// </summary>
            private bool? _isChecked = false;

            /// <summary>
            /// Stores the current class library selected
            /// </summary>
            private IMsDotNETClassLibrary _selectedClassLibrary;

            /// <summary>
            /// Tracks the visibility of the node e.g. if a node points to
            /// a library with visibilty false, the node itself will not be
            /// visible
            /// </summary>
            private Visibility _visibility = Visibility.Collapsed;

            /// <summary>
            /// Reference to the control this node is being added to
            /// </summary>
            private readonly ClassLibrariesUserControl _userControl;
            #endregion

            #region Ctor

            /// <summary>
            /// Every node keeps a reference to its owning control so that dependency and selection
            /// updates can reach the whole tree through Nodes.
            /// </summary>
            public ClassLibraryTreeNode(ClassLibrariesUserControl userControl, string title)
            {
                _userControl = userControl;

                _title = title;
                _children = new List<ClassLibraryTreeNode>();
                _versionedLibraries = new List<IMsDotNETClassLibrary>();
            }

            /// <summary>
            /// This constructor is for single-segment titles; the node starts out as a leaf that
            /// already holds one version.
            /// </summary>
            public ClassLibraryTreeNode(ClassLibrariesUserControl userControl, string title, IMsDotNETClassLibrary library) : this(userControl, title)
            {
                // Add this node as there will be no children for this 'endpoint' node
                _versionedLibraries.Add(library);
            }

            #endregion

            #region Props
            // Exposed to users
            public string Name
            {
                get
                {
                    // The display name comes from the first version, because all versions in one
                    // leaf share a Name.
                    if (_versionedLibraries != null && _versionedLibraries.Count > 0)
                    {
                        return _versionedLibraries[0].Name;
                    }

                    return string.Empty;
                }
            }

            // Used to track the titles
            public string Title
            {
                get { return _title; }
            }

            // Visibility of the node
            public Visibility Visibility
            {
                get
                {
                    return _visibility;
                }
                set
                {
                    _visibility = value;
                    OnPropertyChanged("Visible");
                }
            }

            /// <summary>
            /// Wether the node is checked or not
            /// </summary>
            public bool? IsChecked
            {
                get
                {
                    return _isChecked;
                }
                set
                {
                    _isChecked = value;
                    // Writing the check state onto the current version's Selected flag keeps
                    // UpdateLeafNodeSelection and the caller's list consistent with the UI.
                    if (IsLeafNode && SelectedClassLibrary != null)
                    {
                        SelectedClassLibrary.Selected = (value == true);
                    }
                    // Propagation happens only through this public setter. Internal updates use
                    // IsCheckedInternal so that marking dependencies or parents does not set off
                    // another full pass.
                    OnCheckedChanged(value);
                    OnPropertyChanged("IsChecked");
                }
            }

            // Set the Checked state internally, without acutally bothering
            // about the children etc.
            private bool? IsCheckedInternal
            {
                get
                {
                    return _isChecked;
                }
                // Same write-through to Selected as IsChecked, but without touching children,
                // dependencies or parents.
                set
                {
                    _isChecked = value;
                    if (IsLeafNode && SelectedClassLibrary != null)
                    {
                        SelectedClassLibrary.Selected = (value == true);
                    }
                    OnPropertyChanged("IsChecked");
                }
            }

            /// <summary>
            /// Returns the Root node of the entire tree.
            /// </summary>
            private List<ClassLibraryTreeNode> TopLevelTreeNodes
            {
                get { return _userControl.Nodes; }
            }

            /// <summary>
            /// Return the children node for a non leaf node
            /// </summary>
            public List<ClassLibraryTreeNode> Children
            {
                get { return _children; }
            }

            /// <summary>
            /// Returns the VersionedLibrary for a leaf node
            /// </summary>
            public List<IMsDotNETClassLibrary> VersionedLibraries
            {
                get { return _versionedLibraries; }
            }

            public Visibility IsVersionTextBoxVisible
            {
                get { return System.Windows.Visibility.Visible; }
            }

            public IMsDotNETClassLibrary SelectedClassLibrary
            {
                get { return _selectedClassLibrary; }
                set
                {
                    var prevSelection = false;
                    // The old version's checked state moves to the new one, and the old version is
                    // set to unselected. Changing the version on a checked leaf therefore keeps
                    // exactly one version Selected.
                    if (_selectedClassLibrary != null)
                    {
                        prevSelection = _selectedClassLibrary.Selected;
                        _selectedClassLibrary.Selected = false;
                    }

                    _selectedClassLibrary = value;
                    if (_selectedClassLibrary != null)
                    {
                        _selectedClassLibrary.Selected = prevSelection;
                    }

                    OnPropertyChanged("SelectedClassLibrary");
                }
            }

            // Returns if this is a Leaf node or not
            public bool IsLeafNode
            {
                get
                {
                    // Leaf status depends only on having no children. A branch always has
                    // children, because BuildTree adds a child for each further segment.
                    return _children.Count == 0;
                }
            }
            #endregion

            #region Methods

            /// <summary>
            /// Called when there is a check state change. Propogates the
            /// check state change to all the children
            /// </summary>
            /// <param name="value"></param>
            private void OnCheckedChanged(bool? value)
            {
                // A branch pushes its value to every descendant first, including hidden ones.
                // Dependencies and parent states are then computed from the leaves that result.
                if (!IsLeafNode)
                {
                    OnCheckedChanged(this, value);
                }

                UpdateDependencies(this, value);
                UpdateSelection(this, value);
            }

            /// <summary>
            /// Updates the Selection state of the tree (mark as selected) based on dependencies specified in various class libraries. 
            /// Logic:
            /// - If the current node (which is being checked) is a branch node (not leaf node), then all leaf node children are marked as selected
            /// - If a leaf node is being checked, then the initial step is to find the leaf node
            /// 1. When this leaf node is 'selected' or checked, all of its dependencies are marked as selected (check)
            /// 2. When this leaf node's 'selections' are removed (unchecked or deselected), then all of its dependencies are deselected and then
            /// as a second step, the selected state is 're-evaluated' for all leaf nodes to see if any other node is pointing to the
            /// same dependency that was just deselcted
            /// </summary>
            /// <param name="value"></param>
            private void UpdateDependencies(ClassLibraryTreeNode currentNode, bool? value)
            {
                List<ClassLibraryTreeNode> nodes;

                // First step - deselct dependencies when children are deselected
                if (value == false)
                {
                    MarkNodes(GetDependencies(currentNode), false);
                }

                // This will return all the leaf nodes only - i.e. ALL the class libraries displayed on the UI
                List<ClassLibraryTreeNode> allLeafNodes = GetAllLeafNodes(TopLevelTreeNodes);

                // Second step (including 'traversing' direct dependencies). In the case where the node this is invoked
                // on does not have any deps.
                // 1. Get all the checked nodes
                // 2. Get their dependencies
                nodes = GetAllMarkedLeafNodes(allLeafNodes, true); // i.e. get all checked leaf nodes
                nodes.AddRange(GetDependencies(nodes)); // get their dependencies
                MarkNodes(nodes, true); // mark them - i.e. their dependencies

                // Also re-check all unchecked nodes
                MarkNodes(GetAllMarkedLeafNodes(allLeafNodes, false), false);
            }

            /// <summary>
            /// Search the tree and return a node containing the incoming class library in its VersionedLibraries collection
            /// </summary>
            /// <param name="searchLibrary"></param>
            /// <param name="nodes"></param>
            /// <returns></returns>
            private static ClassLibraryTreeNode SearchTreeNode(IMsDotNETClassLibrary searchLibrary, List<ClassLibraryTreeNode> nodes)
            {
                ClassLibraryTreeNode foundNode = null;

                if (searchLibrary != null && nodes != null)
                {
                    // Check if this class library exists within the top level nodes collection
                    foundNode = nodes.FirstOrDefault(node => node.IsLeafNode && node.VersionedLibraries.Contains(searchLibrary));
                    if (foundNode == null)
                    {
                        // Iterate individually, and really return when found, i.e. we find a node with a class
                        // that has the class library we are looking for
                        foreach (ClassLibraryTreeNode individualNode in nodes)
                        {
                            foundNode = SearchTreeNode(searchLibrary, individualNode.Children);
                            if (foundNode != null)
                            {
                                return foundNode;
                            }
                        }
                    }
                }

                return foundNode;
            }

            /// <summary>
            /// Provides all dependency nodes for a tree node.
            /// Each dependency node is added only once.
            /// </summary>
            /// <param name="node"></param>
            /// <returns></returns>
            private List<ClassLibraryTreeNode> GetDependencies(ClassLibraryTreeNode node)
            {
                Debug.Assert(null != node);

                List<ClassLibraryTreeNode> nodes = new List<ClassLibraryTreeNode>();

                // Only the currently selected version's dependencies are used; other versions in
                // the same leaf are ignored.
                if (node.IsLeafNode)
                {
                    // Check if node has any dependencies and add the ones found
                    if (node.SelectedClassLibrary != null)
                    {
                        foreach (IMsDotNETClassLibrary dependency in node.SelectedClassLibrary.DependencyClassLibraryList)
                        {
                            // Do a manual search to see if the selected class library of the node
                            // contains a dependency, which is really an existing class library
                            ClassLibraryTreeNode dependentNode = SearchTreeNode(dependency, TopLevelTreeNodes);
                            // Dependencies that match no node in the tree are skipped, and each
                            // node is added only once.
                            if (dependentNode != null && !nodes.Contains(dependentNode))
                            {
                                nodes.Add(dependentNode);
                            }
                        }
                    }
                }
                else
                {
                    AddUniqueToList(nodes, GetDependencies(node.Children));
                }

                return nodes;
            }

            /// <summary>
            /// Get the dependencies of a list of nodes. This function traverses the tree anonymously per node.
            /// If a node is not a leaf node then its child dependencies are also added.
            /// </summary>
            private List<ClassLibraryTreeNode> GetDependencies(List<ClassLibraryTreeNode> nodes)
            {
                List<ClassLibraryTreeNode> dependencies = new List<ClassLibraryTreeNode>();

                if (nodes != null)
                {
                    // Call GetDependencies(currNode) to traverse the tree anonymously
                    foreach (ClassLibraryTreeNode currNode in nodes)
                    {
                        AddUniqueToList(dependencies, GetDependencies(currNode));
                    }
                }

                return dependencies;
            }

            /// <summary>
            /// Update the checked/unchecked state of a list of nodes
            /// </summary>
            private static void MarkNodes(List<ClassLibraryTreeNode> flatNodesList, bool selection)
            {
                if (flatNodesList != null)
                {
                    foreach (ClassLibraryTreeNode currNode in flatNodesList)
                    {
                        // Branch nodes in the list are ignored; their state comes from
                        // UpdateSelection.
                        if (currNode.IsLeafNode)
                        {
                            currNode.IsCheckedInternal = selection;
                        }
                    }
                }
            }

            /// <summary>
            /// Return a flat list of all leaf nodes in the tree pointed to 'nodes'
            /// </summary>
            private static List<ClassLibraryTreeNode> GetAllLeafNodes(List<ClassLibraryTreeNode> nodes)
            {
                List<ClassLibraryTreeNode> allLeafNodes = new List<ClassLibraryTreeNode>();

                if (nodes != null)
                {
                    foreach (ClassLibraryTreeNode node in nodes)
                    {
                        if (node.IsLeafNode)
                        {
                            allLeafNodes.Add(node);
                        }
                        else
                        {
                            AddUniqueToList(allLeafNodes, GetAllLeafNodes(node.Children));
                        }
                    }
                }

                return allLeafNodes;
            }

            /// <summary>
            /// Return a flat list of all checked or unchecked leaf nodes from a list of leaf nodes
            /// </summary>
            private static List<ClassLibraryTreeNode> GetAllMarkedLeafNodes(List<ClassLibraryTreeNode> flatNodesList, bool checkState)
            {
                List<ClassLibraryTreeNode> checkedNodes = new List<ClassLibraryTreeNode>();

                if (flatNodesList != null)
                {
                    foreach (ClassLibraryTreeNode node in flatNodesList)
                    {
                        if (node.IsLeafNode)
                        {
                            // Only add nodes of correct check state
                            if (node.IsChecked == checkState)
                            {
                                checkedNodes.Add(node);
                            }
                        }
                    }
                }

                return checkedNodes;
            }

            /// <summary>
            /// Set the same IsChecked value to all nodes under 'node'
            /// </summary>
            private static void OnCheckedChanged(ClassLibraryTreeNode node, bool? value)
            {
                if (node != null)
                {
                    node.IsCheckedInternal = value;
                    foreach (ClassLibraryTreeNode childNode in node.Children)
                    {
                        OnCheckedChanged(childNode, value);
                    }
                }
            }

            /// <summary>
            /// Update the IsChecked value (setting to null/false/true) for all nodes
            /// in the tree pointed to by the parent. So all children will be updated and 
            /// called in turn.
            /// </summary>
            private void UpdateSelection(ClassLibraryTreeNode currentNode, bool? value)
            {
                // A top-level leaf has no parent whose state needs recomputing.
                if (currentNode != null && currentNode.IsLeafNode && TopLevelTreeNodes.Contains(currentNode))
                {
                    // Root is the only node
                    // quit to avoid duplicate set
                    return;
                }

                // Every top-level subtree is recomputed, because a dependency change can check
                // leaves anywhere in the tree.
                foreach (ClassLibraryTreeNode node in TopLevelTreeNodes)
                {
                    UpdateSelection(currentNode, node);
                }
            }

            /// <summary>
            /// Update the IsChecked value of nodes under 'node' (including 'node' itself)
            /// </summary>
            private static bool? UpdateSelection(ClassLibraryTreeNode currentNode, ClassLibraryTreeNode node)
            {
                // Invalid condition
                if (node == null || currentNode == null)
                {
                    return false;
                }

                // Node is being changed; return it's state
                if (node.Equals(currentNode))
                {
                    return currentNode.IsChecked;
                }

                if (!node.IsLeafNode)
                {
                    int trueCount = 0;
                    int totalCount = 0;
                    int nullCount = 0;

                    foreach (ClassLibraryTreeNode childNode in node.Children)
                    {
                        var selected = UpdateSelection(currentNode, childNode);

                        // Only consider true count if visibility is on
                        if (childNode.Visibility == Visibility.Visible)
                        {
                            totalCount++;

                            if (selected == true)
                            {
                                trueCount++;
                            }
                            else if (selected == null)
                            {
                                nullCount++;
                            }
                        }
                    } // For ....

                    // 1. If all children are 'checked'; this node should be
                    // updated to be checked
                    if (trueCount == totalCount)
                    {
                        node.IsCheckedInternal = true;

                    }

                    // 2. If some children are checked
                    // 3. or there are some indeterminate children,
                    // this node should be "indeterminate" - i.e. set to null
                    else if (trueCount > 0 || nullCount > 0)
                    {
                        // Some children are checked; this node becomes an indeterminate node
                        node.IsCheckedInternal = null;
                    }

                    // 4. If none of the children is checked or indeterminate - then this node, which is
                    // unchecked might be either of those states. Set it to unchecked.
                    else
                    {
                        node.IsCheckedInternal = false;
                    }

                } // ....if (!node.IsLeafNode)

                return node.IsChecked;
            }


            /// <summary>
            /// Special method only used by the methods above, basically adds a list of nodes
            /// to another list of nodes, but only if the node is not already present in the
            /// destination list
            /// </summary>
            /// <param name="destinationList"></param>
            /// <param name="items"></param>
            private static void AddUniqueToList(List<ClassLibraryTreeNode> destinationList, List<ClassLibraryTreeNode> items)
            {
                if (destinationList != null && items != null)
                {
                    foreach (ClassLibraryTreeNode item in items)
                    {
                        if (item != null)
                        {
                            if (!destinationList.Contains(item))
                            {
                                destinationList.Add(item);
                            }
                        }
                    }
                }
            }
            #endregion

            #region Interface Implementation

            /// <summary>
            /// Implements INotifyPropertyChanged
            /// </summary>
            public event PropertyChangedEventHandler PropertyChanged;

            #endregion

            #region INotifyPropertyChanged interface implementation

            /// <summary>
            /// Raises PropertyChanged for the given property
            /// </summary>
            /// <param name="propertyName"></param>
            private void OnPropertyChanged(string propertyName)
            {
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
                }
            }

            #endregion

            #region Overrides

            public override string ToString()
            {
                // Intended for debugging output; every member is read with null-conditional
                // access, so a node without a selected library still formats.
                return string.Format("IsChecked = {0}, Visibility = {1}, Name = {2}, Version = {3}, SelectedLibrary = {4}, Title = {5}",
                    this.IsChecked as bool?,
                    this.Visibility,
                    this.Name,
                    (this.SelectedClassLibrary as ClassLibrary)?.AssemblyName?.Version,
                    this.SelectedClassLibrary?.Path,
                    this.SelectedClassLibrary?.Title);
            }
            #endregion
        }
    }
}
