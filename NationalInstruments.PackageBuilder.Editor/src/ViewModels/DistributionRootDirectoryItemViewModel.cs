using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using DevExpress.Xpf.Grid;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    /// <summary>
    /// Represents a distribution item (directory at root) in the Distribution Editor.
    /// </summary>
    [TypeDescriptionProvider(typeof(PropertiesPaneTypeDescriptorProvider))]
    public class DistributionRootDirectoryItemViewModel : DistributionDirectoryItemViewModel, IDistributionRootDirectoryItemViewModel
    {
        /// <summary>
        /// Gets the tool tip message.
        /// </summary>
        public override string ToolTipMessage
        {
            // The tool tip shows where the root directory typically lands on the target system
            // rather than its package path.
            get { return string.Format(CultureInfo.InvariantCulture, "Typical location: {0}", ToolTipPath); }
        }

        /// <summary>
        /// This hides the base model with the root-specific type so the suggested path and hint
        /// path can be read.
        /// </summary>
        private IDistributionRootDirectoryItem Model { get; }

        /// <summary>
        /// Gets the suggested path from the Item.
        /// </summary>
        /// <value>
        /// <c>null</c> if there is no suggested path; otherwise, the suggested path.
        /// </value>
        public string SuggestedPath
        {
            get { return Model.SuggestedPath; }
        }

        private string ToolTipPath
        {
            get
            {
                // Trailing separators are trimmed and exactly one is added back, so "C:\Data\\"
                // and "C:\Data" both show "C:\Data\".
                return (Model.TooltipHintPath ?? Model.PhysicalPath).TrimEnd(NiLongPath.DirectorySeparatorChar,
                    NiLongPath.AltDirectorySeparatorChar) + NiLongPath.DirectorySeparatorChar;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DistributionRootDirectoryItemViewModel" /> class.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="nameValidatorFactory">The name validator factory.</param>
        /// <param name="distributionDirectoryFactory">The distribution directory factory.</param>
        /// <param name="distributionDirectoryItemViewModelFactory">The distribution directory item view model factory.</param>
        /// <param name="dispatcherService">The dispatcher service.</param>
        public DistributionRootDirectoryItemViewModel(IDistributionRootDirectoryItem model,
            Func<IDistributionItemViewModel, ITreeNodeViewModel, IDistributionItemNameValidator> nameValidatorFactory,
            Func<IDistributionDirectoryItem, IDistributionDirectoryItem> distributionDirectoryFactory,
            Func<IDistributionDirectoryItem, Func<IDistributionItemViewModel, ITreeNodeViewModel, IDistributionItemNameValidator>, ITreeNodeViewModel, IDistributionDirectoryItemViewModel> distributionDirectoryItemViewModelFactory, IDispatcherService dispatcherService
            ) 
            : base(model, nameValidatorFactory, distributionDirectoryFactory, distributionDirectoryItemViewModelFactory, dispatcherService)
        {
            Model = model;
            // A weak event handler is used here, and it listens only for TooltipHintPath because a
            // change there alters the tool tip text.
            PropertyChangedEventManager.AddHandler(Model, ToolTipPathChanged, "TooltipHintPath");
            // Root directory names are fixed, so the Name entry created by the base class is made
            // read-only.
            PropertiesPaneProperties.First(prop => prop.Path == "Name").IsReadOnly = true;
        }

        private void ToolTipPathChanged(object sender, PropertyChangedEventArgs args)
        {
            RaisePropertyChanged("ToolTipMessage");
        }
    }
}
