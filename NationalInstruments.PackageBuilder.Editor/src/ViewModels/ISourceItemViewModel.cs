namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    using Engine.Models;

    /// <summary>
    /// View model for a file or folder in the source tree. It reports whether it and its
    /// descendants are in a distribution.
    /// </summary>
    public interface ISourceItemViewModel :
        ISelectableObject,
        ITreeNodeViewModel
    {
        ISourceItem Model { get; }

        string AbsolutePath { get; }

        /// <summary>
        /// False until dependents have been discovered, so the in-distribution flags may be
        /// incomplete before then.
        /// </summary>
        bool ChildrenDiscovered { get; }

        bool IsInDistribution { get; }

        DistributionInclusionState DistributionInclusionState { get; }

        bool AllDescendentsAreInDistribution { get; }

        bool IsAnyDependentItemInDistribution { get; }

        /// <summary>
        /// Virtual items have no file behind them. Missing items have a path that no longer
        /// resolves.
        /// </summary>
        bool IsVirtual { get; }

        bool IsMissing { get; }

        // Note: this API is to be used during the restructuring phase only, when a re-shufle of the redundant SourceItems happen
        void SetModel(ISourceItem model);

        /// <summary>
        /// Builds a destination path under baseDestinationPath relative to parentMostItem, so the
        /// structure of a multi-item drop is kept.
        /// </summary>
        string GetPathForNewDistributionItem(string baseDestinationPath, ISourceItemViewModel parentMostItem);
    }
}
