/*
 * Code-behind for the main editor window: it hides the four auto-hide dock hints while a pane is
 * dragged, and its Exit menu item shuts the application down.
 */
using System.Windows;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Docking.Base;

namespace NationalInstruments.PackageBuilder.Editor.Views
{
    /// <summary>
    /// Interaction logic for EditorShell.xaml
    /// </summary>
    public partial class EditorShell
    {
        public EditorShell()
        {
            InitializeComponent();
        }

        private void DockLayoutManager_OnShowingDockHints(object sender, ShowingDockHintsEventArgs e)
        {
            // Removing these hints means a dragged pane can only be docked or floated, never
            // pinned to an auto-hide edge.
            e.Hide(DockHint.AutoHideTop);
            e.Hide(DockHint.AutoHideBottom);
            e.Hide(DockHint.AutoHideLeft);
            e.Hide(DockHint.AutoHideRight);
        }

        private void ExitBarItem_OnItemClick(object sender, ItemClickEventArgs e)
        {
            // Shutdown ends the whole WPF application, not just this window.
            Application.Current.Shutdown();
        }
    }
}
