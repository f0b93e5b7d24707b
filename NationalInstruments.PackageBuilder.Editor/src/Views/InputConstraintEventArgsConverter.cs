using DevExpress.Mvvm.UI;
using DevExpress.Xpf.Grid.TreeList;

namespace NationalInstruments.PackageBuilder.Editor.Views
{
    /// <summary>
    /// Hands an edited cell's value, row and field to the view model's input constraint check; the
    /// error it sets (none when null) decides whether the tree keeps the value.
    /// </summary>
    // ReSharper disable once UnusedMember.Global
    public class InputConstraintEventArgsConverter : EventArgsConverterBase<TreeListCellValidationEventArgs>
    {
        protected override object Convert(object sender, TreeListCellValidationEventArgs args)
        {
            return new InputConstraintInfo(args.Value, args.Row, args.Column.FieldName, error =>
            {
                args.IsValid = error == null;
                args.ErrorContent = error;
            });
        }
    }
}
