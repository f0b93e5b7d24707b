using DevExpress.Xpf.Core;
using DevExpress.Xpf.Docking;

namespace NationalInstruments.PackageBuilder.Editor
{
    /// <summary>
    /// Workspace manager that also exposes the DockLayoutManager used when new workspaces are
    /// created.
    /// </summary>
    public interface IWorkspaceManagerWithDockLayout : IWorkspaceManager
    {
        /// <summary>
        /// Dock layout manager used to created new workspaces
        /// </summary>
        DockLayoutManager DockLayoutManager { get; }
    }
}
