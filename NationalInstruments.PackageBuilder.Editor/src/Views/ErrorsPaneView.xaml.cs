/*
 * Code-behind for the errors pane: it disables a routed command and sets each new tree node's
 * expanded state from its log-detail view model.
 */
using System.Windows.Input;
using DevExpress.Xpf.Grid.TreeList;
using NationalInstruments.PackageBuilder.Editor.ViewModels;
using static DevExpress.Xpf.Grid.Native.TreeListNodeExtensions;

namespace NationalInstruments.PackageBuilder.Editor.Views
{
    /// <summary>
    /// Interaction logic for ErrorsPaneView.xaml
    /// </summary>
    public partial class ErrorsPaneView
    {
        public ErrorsPaneView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Marks the command as unavailable and handled, so no outer binding can enable it.
        /// </summary>
        public void DisabledCommandBindingOnCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
            e.Handled = true;
        }

        private void TreeListView_OnNodeChanged(object sender, TreeListNodeChangedEventArgs e)
        {
            // Only newly added nodes are adjusted, so a node the user later expands or collapses
            // keeps that state.
            if (e.ChangeType == DevExpress.Data.TreeList.NodeChangeType.Add)
            {
                // The cast requires every node's content to implement ILogDetailDataViewModel; for
                // example, IsCollapsedInErrorPaneByDefault true gives a collapsed node.
                e.Node.SetNodeExpanded(!((ILogDetailDataViewModel)e.Node.Content).IsCollapsedInErrorPaneByDefault);
            }
        }
    }
}
