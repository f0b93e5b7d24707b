/*
 * View model for a source distribution node in the tree. It wraps its IDistribution and can select
 * its child nodes.
 */
namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    using DevExpress.Xpf.Grid;
    using Engine.Models;

    public interface ISourceDistributionViewModel :
        ISelectableObject,
        ITreeNodeViewModel,
        IDistributionViewModel,
        IChildNodesSelector
    {
        IDistribution SourceDistribution { get; }
    }
}
