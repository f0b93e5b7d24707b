using System.Linq;
using System.Windows;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    /// <summary>
    /// View model of the about dialog. The dialog shows this instance as the data context of its
    /// content.
    /// </summary>
    public class AboutDialogViewModel : IAboutDialogViewModel
    {
        protected AboutDialogViewModel()
        {
        }

        public static AboutDialogViewModel Create()
        {
            return new AboutDialogViewModel();
        }

        public void Close()
        {
            // The dialog window is the one whose content is bound to this view model.
            Application.Current.Windows.OfType<Window>()
                .FirstOrDefault(window => (window.Content as FrameworkElement)?.DataContext == this)?
                .Close();
        }
    }
}
