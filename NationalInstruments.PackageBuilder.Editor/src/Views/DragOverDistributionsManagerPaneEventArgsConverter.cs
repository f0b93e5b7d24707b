using NationalInstruments.PackageBuilder.Editor.ViewModels;

namespace NationalInstruments.PackageBuilder.Editor.Views
{
    // ReSharper disable once UnusedMember.Global
    public class DragOverDistributionsManagerPaneEventArgsConverter : DragOverEventArgsConverter<IPackageViewModel, IPackageRelationshipViewModel>
    {
    }
}
