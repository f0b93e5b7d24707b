/*
 * Picks the tree template for a row by the type of the data it carries: distributions get
 * DistributionDataTemplate and feeds get FeedDataTemplate. Anything else, including items that are
 * not TreeListRowData, gets null.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid.TreeList;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Editor.Views
{
    public class FeedHierarchicalDataTemplateSelector : DataTemplateSelector
    {
        public HierarchicalDataTemplate DistributionDataTemplate { get; set; }
        public HierarchicalDataTemplate FeedDataTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if(item is TreeListRowData data)
            {
                // The type patterns are tested in order, so a row object that implements both
                // IDistribution and IFeed gets the distribution template.
                switch (data.Row)
                {
                    case IDistribution:
                        return DistributionDataTemplate;
                    case IFeed:
                        return FeedDataTemplate;
                }
            }

            return null;
        }
    }
}
