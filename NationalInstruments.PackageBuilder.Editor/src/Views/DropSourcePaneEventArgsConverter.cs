using NationalInstruments.PackageBuilder.Editor.ViewModels;

namespace NationalInstruments.PackageBuilder.Editor.Views
{
    // ReSharper disable once UnusedMember.Global
    public class DropSourcePaneEventArgsConverter : DropEventArgsConverter<ISourceItemViewModel, object, DragOverSourcePaneEventArgsConverter>
    {
    }
}
