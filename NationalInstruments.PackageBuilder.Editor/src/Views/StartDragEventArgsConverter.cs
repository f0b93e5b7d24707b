using DevExpress.Mvvm.UI;
using DevExpress.Xpf.Core;

namespace NationalInstruments.PackageBuilder.Editor.Views
{
    /// <summary>
    /// Hands the records a tree starts to drag to the view model, which allows or refuses the drag.
    /// </summary>
    // ReSharper disable once UnusedMember.Global
    public class StartDragEventArgsConverter : EventArgsConverterBase<StartRecordDragEventArgs>
    {
        protected override object Convert(object sender, StartRecordDragEventArgs args)
        {
            return new StartDragInfo(args.Records, allowDrag => args.AllowDrag = allowDrag);
        }
    }
}
