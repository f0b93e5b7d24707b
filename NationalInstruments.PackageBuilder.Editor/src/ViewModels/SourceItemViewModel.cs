using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    /// <summary>
    /// View model for ISourceItem
    /// </summary>
    [TypeDescriptionProvider(typeof (PropertiesPaneTypeDescriptorProvider))]
    [POCOViewModel()]
    public abstract class SourceItemViewModel : EntityViewModelBase, ISourceItemViewModel
    {
        private readonly ITargetRootDirectoryMapper _targetRootDirectoryMapper;
        private readonly IDropBehaviorOverrides _dropBehaviorOverrides;
        private readonly IDispatcherService _dispatcherService;

        /// <summary>
        /// Name of the item.
        /// </summary>
        [PropertyPaneLocalization(nameof(Name))]
        public string Name { get; }

        /// <summary>
        /// Full path of the file.
        /// </summary>
        [PropertyPaneLocalization(nameof(AbsolutePath))]
        public string AbsolutePath { get; }

        public ITreeNodeViewModel Parent { get; protected set; }

        public bool HasChildren => Children?.Count > 0;

        public abstract ObservableCollection<ITreeNodeViewModel> Children { get; }

        /// <summary>
        /// True when there is no model, since such an item has no dependent items to look up.
        /// </summary>
        public bool ChildrenDiscovered => Model == null;

        public bool IsInDistribution => Model?.IsInDistribution ?? false;

        public bool IsAnyDependentItemInDistribution => Model?.IsAnyDependentItemInDistribution ?? false;

        public virtual bool AllDescendentsAreInDistribution => false;

        public bool IsVirtual => Model?.IsVirtual ?? false;

        public abstract ObjectDescription ObjectDescription { get; }

        public ISourceItem Model { get; private set; }

        public bool IsMissing => Model?.IsMissing ?? false;

        public virtual DistributionInclusionState DistributionInclusionState
            => IsInDistribution ? DistributionInclusionState.Included : DistributionInclusionState.NotIncluded;

        public IList<PropertyDefinition> PropertiesPaneProperties { get; }

        protected SourceItemViewModel(
            string absolutePath, ITreeNodeViewModel parent,
            ITargetRootDirectoryMapper targetRootDirectoryMapper,
            IDropBehaviorOverrides dropBehaviorOverrides,
            IDispatcherService dispatcherService,
            ISourceItem model = null)
            : base(model)
        {
            // Model is set before Name is computed, and Name reads the model passed in.
            SetModel(model);
            Parent = parent;
            AbsolutePath = absolutePath;
            // AbsolutePath must already be set, since a model with no name falls back to the path.
            Name = GetNameFromModelOrAbsolutePath(model);
            _dropBehaviorOverrides = dropBehaviorOverrides;
            _targetRootDirectoryMapper = targetRootDirectoryMapper;
            _dispatcherService = dispatcherService;

            PropertiesPaneProperties = CreatePropertyPaneDefinitions();
        }

        /// <summary>
        /// Sets the model for the source item. Used for updating the state of models once retrieved from a PackageSolutionProperties.
        /// </summary>
        /// <param name="model">The source item model which contains any state to be applied to this view model.</param>
        public void SetModel(ISourceItem model)
        {
            SetAndSubscribeToModel(model);
        }

        public string GetPathForNewDistributionItem(string baseDestinationPath, ISourceItemViewModel parentMostItem)
        {
            return DistributionEditorPaneUtilities.GetPathForNewDistributionItem(
                this,
                parentMostItem,
                baseDestinationPath,
                _targetRootDirectoryMapper,
                _dropBehaviorOverrides,
                Array.Empty<TargetRootDirectory>());
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Gets the name of the source item either from the model or else from the absolute path.
        /// </summary>
        /// <param name="model">The source item model which contains the name</param>
        /// <returns>the name of the source item</returns>
        private string GetNameFromModelOrAbsolutePath(ISourceItem model)
        {
            // Again we want to be resilient to missing <Name>s, and this can only really happen
            // with backwards compat, so let's just compare the full paths
            if (string.IsNullOrEmpty(model?.Name))
            {
                // A drive root such as "C:\" has no file name, so the trailing backslash is
                // trimmed to "C:".
                if (AbsolutePath.PathEquals(NiLongPath.GetPathRoot(AbsolutePath)))
                {
                    return AbsolutePath?.TrimEnd('\\');
                }
                return NiLongPath.GetFileName(AbsolutePath);
            }
            return model.Name;
        }

        private void SetAndSubscribeToModel(ISourceItem model)
        {
            // Unsubscribing from the old model keeps a replaced model from keeping this view model
            // alive or raising stale changes.
            if (Model != null)
            {
                Model.PropertyChanged -= DataModelItemOnPropertyChanged;
            }

            Model = model;
            if (Model != null)
            {
                Model.PropertyChanged += DataModelItemOnPropertyChanged;
            }
        }

        private void DataModelItemOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Both derived properties depend on IsInDistribution, so they are raised with it.
            if (e.PropertyName == nameof(ISourceItem.IsInDistribution))
            {
                _dispatcherService.BeginInvoke(() => RaisePropertyChanged(nameof(AllDescendentsAreInDistribution)));
                _dispatcherService.BeginInvoke(() => RaisePropertyChanged(nameof(DistributionInclusionState)));
            }

            // Raised on the UI thread because the model may change on another thread.
            _dispatcherService.BeginInvoke(() => RaisePropertyChanged(e.PropertyName));
        }

        /// <summary>
        /// Order of PropertyDefinitions sets their order in the Properties pane.
        /// </summary>
        private List<PropertyDefinition> CreatePropertyPaneDefinitions()
        {
            // Order of PropertyDefinitions determines their ordering in Properties pane
            return new List<PropertyDefinition>
            {
                PropertyDefinition.Create(nameof(Name)),
                PropertyDefinition.Create(nameof(AbsolutePath))    
            };
        }
    }
}
