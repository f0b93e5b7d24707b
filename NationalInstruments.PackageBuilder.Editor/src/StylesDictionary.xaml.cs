using System.Windows;
using DevExpress.Xpf.Core.Native;

namespace NationalInstruments.PackageBuilder.Editor
{
    /// <summary>
    /// Interaction logic for Styles.xaml
    /// </summary>
    public partial class StylesDictionary : ResourceDictionary
    {
        public StylesDictionary()
        {
            InitializeComponent();
        }

        private void TreeListControl_OnMouseDown_Deselect(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // If the user is double-clicking on an empty area of the tree view, we want to unselect
            // anything they may have selected from a previous single click.
            if(e.OriginalSource is DevExpress.Xpf.Core.DXBorder || e.OriginalSource is System.Windows.Controls.Border)
                ((DevExpress.Xpf.Grid.TreeListControl)sender).UnselectAll();
        }

        /// <summary>
        /// Walks up from the clicked item to the top-level bar item owned by the BarManager, then
        /// commits any pending grid edit in the focused view of the enclosing user control, so a
        /// toolbar command sees the edited value.
        /// </summary>
        private void BarItem_OnItemClicked(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            var barItem = sender as DevExpress.Xpf.Bars.BarItem;
            while(barItem != null && !(barItem.Parent is DevExpress.Xpf.Bars.BarManager))
                barItem = barItem.Parent as DevExpress.Xpf.Bars.BarItem;
            // Reached when the item has no BarManager ancestor; there is then no user control to
            // search.
            if (barItem == null)
                return;
            // Focus is looked up in the user control's focus scope, so the grid cell being edited
            // is found even though the bar item took the click.
            var userControl = LayoutHelper.FindParentObject<System.Windows.Controls.UserControl>((DevExpress.Xpf.Bars.BarManager)barItem.Parent);
            var dataControlBase = LayoutHelper.FindParentObject<DevExpress.Xpf.Grid.DataViewBase>(System.Windows.Input.FocusManager.GetFocusedElement(userControl) as DependencyObject);
            dataControlBase?.CommitEditing();
        }

    }
}
