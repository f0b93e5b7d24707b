using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;

namespace NationalInstruments.PackageBuilder.Editor.Views
{
    /// <summary>
    ///     Work-around for TreeListView Node.RowData ALWAYS being the RowData of the root node, no matter the node clicked.
    ///     Use this template selector to assign a default value to the TreeListView.RowDetailsTemplate
    /// </summary>
    public class LoadingRowTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        ///     Reference to the DataTemplate containing control to be displayed while node's RowData is not the current one
        /// </summary>
        public DataTemplate LoadingRowDataTemplate { get; set; }

        /// <summary>
        ///     Method used to select which DataTemplate should be applied for the specified node during each binding update for
        ///     the current view
        /// </summary>
        /// <param name="item">Current item evaluated</param>
        /// <param name="container">Container where item is bound</param>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // RowData items get the loading template; anything else goes to the base selector.
            return !(item is RowData) ? base.SelectTemplate(item, container) : LoadingRowDataTemplate;
        }
    }
}
