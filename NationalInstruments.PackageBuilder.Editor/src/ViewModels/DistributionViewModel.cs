/*
 * Wraps one IDistribution model as a root tree node and a properties-pane object. The constructor
 * stores the model first and then passes itself to two factories, which build the item tree and
 * the property definitions. Name and OutputDirectory read from and write to the model.
 * DeleteDistributionItems walks the item view models depth first, so each item's children are
 * deleted before the item's own model.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using DevExpress.Mvvm.DataAnnotations;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    [TypeDescriptionProvider(typeof(PropertiesPaneTypeDescriptorProvider))]
    public abstract class DistributionViewModel : EntityViewModelBase, IDistributionViewModel
    {
        #region Fields

        private IDistribution _model;

        #endregion

        #region Constructors

        protected DistributionViewModel(
            IDistribution model, 
            Func<IDistributionViewModel, IDistributionItemsTreeViewModel> distributionItemsTreeViewModelFactory,
            Func<IDistributionViewModel, IDistributionPropertyDefinitionCollection> distributionPropertyDefinitionsFactory) 
            : base(model)
        {
            // Model is set before the factories run because each factory receives this object and
            // may read Model from it.
            Model = model;
            DistributionItemsTreeViewModel = distributionItemsTreeViewModelFactory(this);
            PropertiesPaneProperties = distributionPropertyDefinitionsFactory(this);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Concrete distribution types supply the child nodes shown under this distribution.
        /// </summary>
        public abstract ObservableCollection<ITreeNodeViewModel> Children { get; }

        public IDistributionItemsTreeViewModel DistributionItemsTreeViewModel { get; }

        /// <summary>
        /// Distributions are root nodes, so Parent is always null.
        /// </summary>
        public ITreeNodeViewModel Parent => null;

        /// <summary>
        /// A null Children gives the lifted comparison null &gt; 0, which is false, so HasChildren
        /// returns false instead of throwing.
        /// </summary>
        public bool HasChildren => Children?.Count > 0;

        [PropertyPaneLocalization("Name")]
        public string Name
        {
            get { return Model.Name; }
            set
            {
                // Assigning the current name is a no-op, so no change notification is raised.
                if (Model.Name == value)
                {
                    return;
                }
                
                Model.Name = value;
                RaisePropertyChanged(nameof(Name));
            }
        }

        [PropertyPaneLocalization("OutputDirectory")]
        public string OutputDirectory
        {
            // The stored directory is shown in relative-path form, and the setter converts back
            // with FromRelativePathFormat before storing it.
            get { return Model.OutputDirectory.ToRelativePathFormat(); }
            set
            {
                if (Model.OutputDirectory == value)
                {
                    return;
                }
                
                Model.OutputDirectory = value.FromRelativePathFormat();
                RaisePropertyChanged(nameof(OutputDirectory));
            }
        }

        public IDistribution Model
        {
            get { return _model; }
            set
            {
                // Assigning the same instance again does nothing, and no notification is raised in
                // either case.
                if (ReferenceEquals(_model, value))
                {
                    return;
                }

                _model = value;
            }
        }

        public IList<PropertyDefinition> PropertiesPaneProperties { get; }

        #endregion

        #region Public Methods

        public abstract ObjectDescription ObjectDescription { get; }

        /// <inheritdoc />
        public virtual IEnumerable SelectChildren(object item)
        {
            // The base returns null, meaning no selectable children unless a derived type
            // overrides this.
            return null;
        }

        public void DeleteDistributionItems(IEnumerable<IDistributionItemViewModel> itemsToDelete)
        {
            // ToArray takes a snapshot first, so deleting models during the loop does not
            // enumerate a collection that the deletions may change.
            foreach (var distributionItem in itemsToDelete.ToArray())
            {
                // For any package items, we need to ensure that any children are also deleted.
                if (distributionItem.HasChildren)
                {
                    // For example, a package with two items has both item models deleted before
                    // the package's own model.
                    DeleteDistributionItems(distributionItem.Children.Cast<IDistributionItemViewModel>());
                }

                // the distribution item could be a package item or source distribution item.
                // we don't care w/ what so long as we keep them in sync.
                distributionItem.Model.Delete();
            }
        }

        #endregion
    }
}
