/*
 * Wraps a DevExpress workspace manager and adds access to the DockLayoutManager inside its target
 * control. Every workspace operation and property passes straight through to the wrapped manager,
 * and the wrapper keeps no state of its own. The constructor subscribes to the wrapped manager's
 * before-apply and after-apply events and re-raises them with this wrapper as sender, so listeners
 * attach to the wrapper rather than to the inner manager.
 */
using System;
using System.Windows;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Docking;
using NationalInstruments.PackageBuilder.Engine;

namespace NationalInstruments.PackageBuilder.Editor
{
    public class WorkspaceManagerWithDockLayout : IWorkspaceManagerWithDockLayout
    {
        private readonly IWorkspaceManager _workspaceManager;

        /// <summary>
        /// Protected, so outside code obtains instances through GetWorkspaceManager or a subclass.
        /// </summary>
        protected WorkspaceManagerWithDockLayout(IWorkspaceManager workspaceManager)
        {
            _workspaceManager = workspaceManager;
            _workspaceManager.BeforeApplyWorkspace += WorkspaceManagerOnBeforeApplyWorkspace;
            _workspaceManager.AfterApplyWorkspace += WorkspaceManagerOnAfterApplyWorkspace;
        }

        public static IWorkspaceManagerWithDockLayout GetWorkspaceManager(FrameworkElement targetControl)
        {
            // A new wrapper, with its own event subscriptions, is created on each call, even for
            // the same control.
            return new WorkspaceManagerWithDockLayout(WorkspaceManager.GetWorkspaceManager(targetControl));
        }

        public void CaptureWorkspace(string name)
        {
            _workspaceManager.CaptureWorkspace(name);
        }

        public void RemoveWorkspace(string name)
        {
            _workspaceManager.RemoveWorkspace(name);
        }

        public void RenameWorkspace(string oldName, string newName)
        {
            _workspaceManager.RenameWorkspace(oldName, newName);
        }

        public void ApplyWorkspace(string name)
        {
            _workspaceManager.ApplyWorkspace(name);
        }

        public bool LoadWorkspace(string name, object path)
        {
            return _workspaceManager.LoadWorkspace(name, path);
        }

        public bool SaveWorkspace(string name, object path)
        {
            return _workspaceManager.SaveWorkspace(name, path);
        }

        public event EventHandler BeforeApplyWorkspace;
        public event EventHandler AfterApplyWorkspace;

        public FrameworkElement TargetControl => _workspaceManager.TargetControl;

        /// <summary>
        /// Searched for among the target control's visual children on every read rather than
        /// cached, so it reflects the current visual tree.
        /// </summary>
        public DockLayoutManager DockLayoutManager => TargetControl.FindVisualChild<DockLayoutManager>();

        public System.Collections.Generic.List<IWorkspace> Workspaces => _workspaceManager.Workspaces;

        public TransitionEffect TransitionEffect
        {
            get => _workspaceManager.TransitionEffect;
            set => _workspaceManager.TransitionEffect = value;
        }

        public bool? CloseStreamOnWorkspaceSaving
        {
            get => _workspaceManager.CloseStreamOnWorkspaceSaving;
            set => _workspaceManager.CloseStreamOnWorkspaceSaving = value;
        }

        public bool? CloseStreamOnWorkspaceLoading
        {
            get => _workspaceManager.CloseStreamOnWorkspaceLoading;
            set => _workspaceManager.CloseStreamOnWorkspaceLoading = value;
        }

        private void WorkspaceManagerOnAfterApplyWorkspace(object sender, EventArgs e)
        {
            // The sender is replaced by this wrapper, the event args pass through unchanged, and
            // nothing happens when no handler is attached.
            AfterApplyWorkspace?.Invoke(this, e);
        }

        private void WorkspaceManagerOnBeforeApplyWorkspace(object sender, EventArgs e)
        {
            BeforeApplyWorkspace?.Invoke(this, e);
        }
    }
}
