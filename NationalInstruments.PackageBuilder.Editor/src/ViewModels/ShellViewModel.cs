/*
 * Top-level view model holding the application command view model and the solution view model it
 * is given, so the shell view can bind to both.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using NationalInstruments.PackageBuilder.Editor.Views;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    [POCOViewModel]
    public class ShellViewModel : ViewModelBase, IShellViewModel
    {
        public IApplicationCommandViewModel ApplicationCommandViewModel { get; }
        public ISolutionViewModel SolutionViewModel { get; }

        public ShellViewModel(IApplicationCommandViewModel applicationCommandViewModel, ISolutionViewModel solutionViewModel)
        {
            ApplicationCommandViewModel = applicationCommandViewModel;
            SolutionViewModel = solutionViewModel;
        }
    }
}
