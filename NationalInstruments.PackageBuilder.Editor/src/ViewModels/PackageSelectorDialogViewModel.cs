/*
 * Holds the package selection dialog's buttons and the list of sources it shows. Each source is
 * told that this dialog is its parent, and then all of them are gathered into an observable
 * collection for the view to bind to.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    [POCOViewModel]
    public class PackageSelectorDialogViewModel : IPackageSelectorDialogViewModel
    {        
        /// <summary>
        /// Add returns MessageBoxResult.OK and is the default button; Cancel returns
        /// MessageBoxResult.Cancel and is the cancel button.
        /// </summary>
        public IReadOnlyCollection<UICommand> DialogCommands { get; } = new List<UICommand>
                                                                {
                                                                    new UICommand {
                                                                                    Id = MessageBoxResult.OK,
                                                                                    Caption = "Add",
                                                                                    IsCancel = false,
                                                                                    IsDefault = true
                                                                                },
                                                                    new UICommand {
                                                                                    Id = MessageBoxResult.Cancel,
                                                                                    Caption = "Cancel",
                                                                                    IsCancel = true,
                                                                                    IsDefault = false
                                                                                },
                                                                };
        
        // Constructor defined for public use. DevExpress automatically creates POCO Viewmodels behind the scenes
        public PackageSelectorDialogViewModel(IEnumerable<ISelectorSourceViewModel> sources)
        {
            foreach (var source in sources)
            {
                // A back-reference is set on every source passed in, so each source can reach the
                // dialog it belongs to.
                source.ParentViewModel = this;
            }
            
            // Copies the sources in their given order. Adding to or removing from this collection
            // later does not set or clear ParentViewModel.
            PackageSources = new ObservableCollection<ISelectorSourceViewModel>(sources);
        }
        
        public ObservableCollection<ISelectorSourceViewModel> PackageSources { get; }
    }
}
