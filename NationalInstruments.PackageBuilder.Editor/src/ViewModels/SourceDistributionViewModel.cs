/*
 * Wraps a source distribution model for the editor. It passes the model and the two factories to
 * DistributionViewModel, adds an object description marking it as a source distribution, and
 * exposes the model through the source-distribution interface. Unlike a package, it reports no
 * child tree nodes.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Xpf.Grid;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    [TypeDescriptionProvider(typeof(PropertiesPaneTypeDescriptorProvider))]
    public class SourceDistributionViewModel : DistributionViewModel, ISourceDistributionViewModel, IChildNodesSelector
    {
        public override ObjectDescription ObjectDescription { get; } = new(SelectableObjectType.SourceDistribution);

        public SourceDistributionViewModel(ISourceDistribution model,
                                           Func<IDistributionViewModel, IDistributionItemsTreeViewModel> distributionItemsTreeViewModelFactory,
                                           Func<IDistributionViewModel, IDistributionPropertyDefinitionCollection> distributionPropertyDefinitionsFactory)
            : base(model, distributionItemsTreeViewModelFactory, distributionPropertyDefinitionsFactory)
        {
        }

        /// <summary>
        /// Returns the base Model unchanged, typed as IDistribution.
        /// </summary>
        public IDistribution SourceDistribution => Model;
        /// <summary>
        /// Null here means the node has no child collection, whereas PackageViewModel builds one
        /// from its relationships.
        /// </summary>
        public override ObservableCollection<ITreeNodeViewModel> Children => null;
    }
}
