/*
 * Hosts the source pane's docked subviews. On load it injects the logical and physical subview
 * modules, marks the view model active, and then tracks its IsActive value. Deactivating remembers
 * and clears the active subview, and reactivating restores it or falls back to the first layout
 * panel. It also limits the dock hints shown while a subview is dragged, and runs expand or
 * collapse on every tree list inside the subview group.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Mvvm.ModuleInjection;
using DevExpress.Mvvm.UI;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Grid;
using NationalInstruments.PackageBuilder.Editor.ViewModels;

namespace NationalInstruments.PackageBuilder.Editor.Views
{
    /// <summary>
    ///     Interaction logic for SourcePaneView.xaml
    /// </summary>
    public partial class SourcePaneView : UserControl
    {
        /// <summary>
        /// Only overwritten when a subview was actually active, so a second deactivation keeps the
        /// earlier choice.
        /// </summary>
        private BaseLayoutItem _lastActiveSubView;
        private TreeListControl[] _treeListControls;

        /// <summary>
        /// Static, so injection happens once per process for all instances of this view.
        /// </summary>
        private static bool _subViewModulesInjected;
        private static IModuleManager Manager => ModuleManager.DefaultManager;

        /// <summary>
        ///     ViewModel exposed to the view
        /// </summary>
        private ISourcePaneViewModel ViewModel => DataContext as ISourcePaneViewModel;

        /// <summary>
        ///     Default View Constructor
        /// </summary>
        public SourcePaneView()
        {
            InitializeComponent();
        }

        /// <summary>
        ///     Custom drag indicator event handler.
        /// </summary>
        private void DockLayoutManager_OnShowingDockHints(object sender, ShowingDockHintsEventArgs e)
        {
            // Side guides and auto-hide hints are always hidden.
            e.Hide(DockGuide.Left);
            e.Hide(DockGuide.Right);
            e.Hide(DockHint.AutoHideBottom);
            e.Hide(DockHint.AutoHideTop);
            e.Hide(DockGuide.Top);
            e.Hide(DockGuide.Bottom);
            e.Hide(DockHint.CenterLeft);
            e.Hide(DockHint.CenterRight);

            // If there is only one subview
            if (FilePaneSubViewsLayoutGroup.HasSingleItem)
            {
                // With one subview, center docking is disabled; with several, only the top and
                // bottom center hints are disabled.
                e.Disable(DockHint.Center);
            }
            else
            {
                e.Disable(DockHint.CenterTop);
                e.Disable(DockHint.CenterBottom);
            }
        }

        /// <summary>
        ///     Load subviews for the pane.
        /// </summary>
        private void SourcePaneView_OnLoaded(object sender, RoutedEventArgs e)
        {
            InjectSubViews();
            // Requires a DataContext that is an ISourcePaneViewModel implementing
            // INotifyPropertyChanged, or this line or the cast below throws.
            ViewModel.IsActive = true;
            // Subscribed after IsActive is set, so this first activation does not call
            // SetActiveSubView; the weak event manager does not keep the view alive.
            PropertyChangedEventManager.AddHandler((INotifyPropertyChanged)ViewModel, IsActiveChanged, "IsActive");
        }

        /// <summary>
        ///     Handles when the IsActive value of the SourcePane is changed.
        /// </summary>
        private void IsActiveChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (ViewModel.IsActive)
            {
                SetActiveSubView();
            }
            else
            {
                CacheLastActiveSubView();
            }
        }

        /// <summary>
        ///     Cache the last active subview.
        /// </summary>
        private void CacheLastActiveSubView()
        {
            if (SourcePaneSubViewLayoutManager.ActiveDockItem != null)
            {
                _lastActiveSubView = SourcePaneSubViewLayoutManager.ActiveDockItem;
            }
            // Clearing the active item lets SetActiveSubView choose again on the next activation
            // instead of returning early.
            SourcePaneSubViewLayoutManager.ActiveDockItem = null;
        }

        /// <summary>
        ///     Set the subview as the active subview of the subview.
        /// </summary>
        private void SetActiveSubView()
        {
            if (SourcePaneSubViewLayoutManager.ActiveDockItem != null)
            {
                return;
            }

            var subViewLayoutItem = SourcePaneSubViewLayoutManager.GetItems();

            // Restores the cached subview while it is still a layout item; otherwise, as when
            // nothing is cached yet, it picks the first LayoutPanel, or null if none exists.
            SourcePaneSubViewLayoutManager.ActiveDockItem = subViewLayoutItem.Contains(_lastActiveSubView)
                ? _lastActiveSubView
                : subViewLayoutItem.FirstOrDefault(x => x is LayoutPanel);
        }

        private void ExpandAllButton_OnItemClick(object sender, ItemClickEventArgs e)
        {
            foreach (var control in GetTreeListControls())
            {
                control.View.ExpandAllNodes();
            }
        }

        private void CollapseAllButton_OnItemClick(object sender, ItemClickEventArgs e)
        {
            foreach (var control in GetTreeListControls())
            {
                control.View.CollapseAllNodes();
            }
        }

        private IEnumerable<TreeListControl> GetTreeListControls()
        {
            if (_treeListControls == null)
            {
                // Collected once and cached, so tree lists that appear later are not expanded or
                // collapsed.
                _treeListControls = LayoutTreeHelper.GetVisualChildren(FilePaneSubViewsLayoutGroup)
                    .Where(element => element is TreeListControl)
                    .Cast<TreeListControl>()
                    .ToArray();
            }
            return _treeListControls;
        }

        private void InjectSubViews()
        {
            if (_subViewModulesInjected)
            {
                return;
            }
            // Set before injecting, so a failed injection is not retried by a later load.
            _subViewModulesInjected = true;
            Manager.Inject(Regions.SourcePaneSubViews, Panes.SourcePaneLogicalView);
            Manager.Inject(Regions.SourcePaneSubViews, Panes.SourcePanePhysicalView);
        }
    }
}
