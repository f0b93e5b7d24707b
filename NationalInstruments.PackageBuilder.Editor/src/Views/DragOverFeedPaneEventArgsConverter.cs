using NationalInstruments.PackageBuilder.Editor.ViewModels;

namespace NationalInstruments.PackageBuilder.Editor.Views
{
    // ReSharper disable once UnusedMember.Global
    public class DragOverFeedPaneEventArgsConverter : DragOverEventArgsConverter<IFeedViewModel, ISelectableObject>
    {
    }
}
