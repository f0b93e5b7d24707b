using System.Windows;
using DevExpress.Mvvm.UI.Interactivity;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using NationalInstruments.PackageBuilder.Editor.ViewModels;

namespace NationalInstruments.PackageBuilder.Editor.Views
{
    /// <summary>
    /// Shows the search panel of the tree when the view model requests it.
    /// </summary>
    public class RemoteLaunchSearchPanelBehavior : Behavior<TreeListView>
    {
        /// <inheritdoc />
        protected override void OnAttached()
        {
            base.OnAttached();
            // The subscription waits for Loaded because the DataContext, cast here to
            // ISupportSelection, is only available by then. Each Loaded adds another handler, and
            // none is ever removed.
            AssociatedObject.Loaded += (s1,e1) =>
            {
                ((ISupportSelection)AssociatedObject.DataContext)
                    .OpenSearchPanel += (s2, e2) => new TreeListViewCommands(AssociatedObject).ShowSearchPanel.Execute(true);
            };
        }
    }
}
