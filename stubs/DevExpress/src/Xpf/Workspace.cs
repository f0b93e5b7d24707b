// Stand-in for DevExpress.Xpf.Core.WorkspaceManager: captures the arrangement of the dock layout items
// under a control (which group holds which item, in order), saves and loads it as XML stamped with
// the application version, and applies it again. Applying a layout of another version raises
// DXSerializer.LayoutUpgrade on the control first.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Xml.Linq;
using DevExpress.Mvvm.UI;
using DevExpress.Xpf.Core.Serialization;
using DevExpress.Xpf.Docking;

namespace DevExpress.Xpf.Core
{
    public enum TransitionEffect
    {
        None
    }

    public interface IWorkspace
    {
        string Name { get; }
    }

    public interface IWorkspaceManager
    {
        FrameworkElement TargetControl { get; }

        List<IWorkspace> Workspaces { get; }

        TransitionEffect TransitionEffect { get; set; }

        bool? CloseStreamOnWorkspaceSaving { get; set; }

        bool? CloseStreamOnWorkspaceLoading { get; set; }

        event EventHandler BeforeApplyWorkspace;

        event EventHandler AfterApplyWorkspace;

        void CaptureWorkspace(string name);

        void RemoveWorkspace(string name);

        void RenameWorkspace(string oldName, string newName);

        void ApplyWorkspace(string name);

        bool LoadWorkspace(string name, object path);

        bool SaveWorkspace(string name, object path);
    }

    public class WorkspaceManager : IWorkspaceManager
    {
        private static readonly DependencyProperty ManagerProperty =
            DependencyProperty.RegisterAttached("Manager", typeof(WorkspaceManager), typeof(WorkspaceManager));

        private WorkspaceManager(FrameworkElement targetControl)
        {
            TargetControl = targetControl;
        }

        public FrameworkElement TargetControl { get; }

        public List<IWorkspace> Workspaces { get; } = new List<IWorkspace>();

        /// <summary>
        /// Stored but never read in this stub, so applying a workspace plays no transition.
        /// DevExpress animates the change of layout with the chosen effect.
        /// </summary>
        public TransitionEffect TransitionEffect { get; set; }

        /// <summary>
        /// This flag and the loading one are stored but never read here, because this stub only
        /// reads and writes file paths and never streams.
        /// </summary>
        public bool? CloseStreamOnWorkspaceSaving { get; set; }

        public bool? CloseStreamOnWorkspaceLoading { get; set; }

        public event EventHandler BeforeApplyWorkspace;

        public event EventHandler AfterApplyWorkspace;

        /// <summary>One manager per control.</summary>
        public static IWorkspaceManager GetWorkspaceManager(FrameworkElement targetControl)
        {
            if (!(targetControl.GetValue(ManagerProperty) is WorkspaceManager manager))
            {
                targetControl.SetValue(ManagerProperty, manager = new WorkspaceManager(targetControl));
            }
            return manager;
        }

        /// <summary>
        /// Only which named group holds which item, and in what order, is captured here, each item
        /// keyed by its name or else its caption. DevExpress serializes the whole layout of the
        /// target control, with sizes and other properties.
        /// </summary>
        public void CaptureWorkspace(string name)
        {
            var layout = new XElement("Layout", new XAttribute("Version", ApplicationVersion),
                Groups().Select(g => new XElement("Group", new XAttribute("Name", g.Name), g.Items.Select(i => new XElement("Item", KeyOf(i))))));
            Put(name, layout);
        }

        public void RemoveWorkspace(string name) => Workspaces.RemoveAll(w => w.Name == name);

        public void RenameWorkspace(string oldName, string newName)
        {
            if (Find(oldName) is Workspace workspace)
            {
                RemoveWorkspace(newName);
                workspace.Name = newName;
            }
        }

        /// <summary>Moves every recorded item into its recorded group and position.</summary>
        public void ApplyWorkspace(string name)
        {
            var layout = (Find(name) as Workspace)?.Layout ?? throw new ArgumentException("No workspace named " + name, nameof(name));
            BeforeApplyWorkspace?.Invoke(this, EventArgs.Empty);
            var version = (string)layout.Attribute("Version");
            if (version != ApplicationVersion)
            {
                TargetControl.RaiseEvent(new LayoutUpgradeEventArgs(DXSerializer.LayoutUpgradeEvent, version));
            }
            var groups = Groups().ToDictionary(g => g.Name);
            var items = groups.Values.SelectMany(g => g.Items).GroupBy(KeyOf).ToDictionary(g => g.Key, g => g.First());
            foreach (var groupLayout in layout.Elements("Group"))
            {
                if (!groups.TryGetValue((string)groupLayout.Attribute("Name"), out var group))
                {
                    continue;
                }
                var position = 0;
                foreach (var key in groupLayout.Elements("Item").Select(e => e.Value))
                {
                    if (items.TryGetValue(key, out var item))
                    {
                        groups.Values.FirstOrDefault(g => g.Items.Contains(item))?.Items.Remove(item);
                        group.Items.Insert(Math.Min(position++, group.Items.Count), item);
                    }
                }
            }
            AfterApplyWorkspace?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>False when the file cannot be read as a layout.</summary>
        public bool LoadWorkspace(string name, object path)
        {
            // path must be a string file path here. DevExpress also accepts a Stream, but this
            // cast fails for one with an InvalidCastException, which the catch below does not
            // handle.
            try
            {
                Put(name, XElement.Load((string)path));
                return true;
            }
            catch (Exception e) when (e is System.IO.IOException || e is System.Xml.XmlException || e is UnauthorizedAccessException)
            {
                return false;
            }
        }

        public bool SaveWorkspace(string name, object path)
        {
            if (!(Find(name) is Workspace workspace))
            {
                return false;
            }
            // As in loading, only a string path works here, not the Stream that DevExpress also
            // accepts.
            workspace.Layout.Save((string)path);
            return true;
        }

        private static string ApplicationVersion => (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName().Version.ToString();

        private static string KeyOf(BaseLayoutItem item) => string.IsNullOrEmpty(item.Name) ? item.Caption?.ToString() ?? string.Empty : item.Name;

        private IEnumerable<LayoutGroup> Groups() =>
            TargetControl.GetVisualChildren().OfType<DockLayoutManager>().SelectMany(m => m.GetItems()).OfType<LayoutGroup>()
                .Where(g => !string.IsNullOrEmpty(g.Name)).GroupBy(g => g.Name).Select(g => g.First());

        private IWorkspace Find(string name) => Workspaces.FirstOrDefault(w => w.Name == name);

        private void Put(string name, XElement layout)
        {
            RemoveWorkspace(name);
            Workspaces.Add(new Workspace { Name = name, Layout = layout });
        }

        private sealed class Workspace : IWorkspace
        {
            public string Name { get; set; }

            public XElement Layout { get; set; }
        }
    }
}
