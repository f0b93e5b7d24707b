/*
 * Expands a tree list view so that nodes matching its search text become visible. Attaching
 * subscribes to changes of the view's SearchString property. Each non-empty change walks the
 * nodes, tests the property named by SearchFieldName on each node's content, and expands every
 * ancestor of a match. Detaching removes the same handler.
 */
using System;
using System.ComponentModel;
using System.Windows;
using DevExpress.Mvvm.UI.Interactivity;
using DevExpress.Xpf.Grid;

namespace NationalInstruments.PackageBuilder.Editor.Views.Behaviors
{
    public class AutoExpandSearchBehavior : Behavior<TreeListView>
    {
        /// <summary>
        /// One descriptor instance is used to both add and remove the SearchStringChanged handler.
        /// </summary>
        private readonly DependencyPropertyDescriptor _searchStringPropertyDescriptor = DependencyPropertyDescriptor.FromProperty(DataViewBase.SearchStringProperty, typeof(TreeListView));
        
        public static readonly DependencyProperty SearchFieldNameProperty = DependencyProperty.Register("SearchFieldName", typeof(string), typeof(AutoExpandSearchBehavior));

        public string SearchFieldName
        {
            get => (string)GetValue(SearchFieldNameProperty);
            set => SetValue(SearchFieldNameProperty, value);
        }

        protected override void OnAttached()
        {
            base.OnAttached();

            _searchStringPropertyDescriptor.AddValueChanged(AssociatedObject, SearchStringChanged);
        }

        protected override void OnDetaching()
        {
            _searchStringPropertyDescriptor.RemoveValueChanged(AssociatedObject, SearchStringChanged);

            base.OnDetaching();
        }

        private void SearchStringChanged(object sender, EventArgs e)
        {
            var treeListView = sender as TreeListView;
            var val = treeListView?.SearchString;
            // An empty search returns without collapsing anything, so nodes opened by earlier
            // searches stay expanded.
            if(string.IsNullOrEmpty(val))
            {
                return;
            }

            var nodeIterator = new TreeListNodeIterator(treeListView.Nodes, false);
            while(nodeIterator.MoveNext())
            {
                if(ValueMatches(nodeIterator.Current.Content, val))
                {
                    ExpandAncestors(nodeIterator.Current);
                }
            }
        }

        /// <summary>
        /// Reflection reads the property named by SearchFieldName, which must exist on the content
        /// and hold a non-null string. The test is a case-insensitive substring match, so "pkg"
        /// matches "MyPkgInput".
        /// </summary>
        private bool ValueMatches(object content, string searchString)
        {
            var value = (string)content.GetType().GetProperty(SearchFieldName).GetValue(content);
            return value.IndexOf(searchString, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        private void ExpandAncestors(TreeListNode node)
        {
            // Expansion starts at the parent, so the matching node becomes visible without its own
            // children being revealed.
            for(var curNode = node.ParentNode; curNode != null; curNode = curNode.ParentNode)
            {
                curNode.IsExpanded = true;
            }
        }
    }
}
