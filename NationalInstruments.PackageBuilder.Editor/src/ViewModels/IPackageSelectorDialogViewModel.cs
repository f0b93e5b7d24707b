/*
 * Describes the package selector dialog: the package sources it shows and the commands offered by
 * the dialog.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DevExpress.Mvvm;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    public interface IPackageSelectorDialogViewModel
    {
        ObservableCollection<ISelectorSourceViewModel> PackageSources { get; }

        IReadOnlyCollection<UICommand> DialogCommands { get; }
    }
}
