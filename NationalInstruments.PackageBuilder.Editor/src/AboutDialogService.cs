/*
 * Shows the About window as a modal DevExpress dialog centred on and owned by the application's
 * main window, with a borderless fixed-size style applied just before each display.
 */
using DevExpress.Mvvm;
using DevExpress.Xpf.Core;
using System.Windows;
using System.Windows.Controls;

namespace NationalInstruments.PackageBuilder.Editor
{
    public class AboutDialogService : DialogService, IAboutDialogService
    {
        private readonly ViewModels.IAboutDialogViewModel _aboutDialogViewModel;

        public AboutDialogService() : base()
        {
            // One view model is created per service instance, and that same instance is passed to
            // every display of the dialog.
            _aboutDialogViewModel = ViewModels.AboutDialogViewModel.Create();
            DialogWindowStartupLocation = WindowStartupLocation.CenterOwner;
            SetWindowOwner = true;
        }

        protected override Window CreateDialogWindow(object view)
        {
            var window = base.CreateDialogWindow(view);
            // Replaces whatever owner the base class chose, so every dialog window created here is
            // parented to the current main window.
            window.Owner = Application.Current.MainWindow;
            return window;
        }

        public void ShowDialog()
        {
            DialogStyle = new Style()
            {
                TargetType = typeof(DXDialogWindow),
                Setters =
                {
                    new Setter(Window.SizeToContentProperty, SizeToContent.WidthAndHeight),
                    new Setter(Window.ResizeModeProperty, ResizeMode.NoResize),
                    new Setter(Window.ShowInTaskbarProperty, false),
                    new Setter(Window.WindowStyleProperty, WindowStyle.None),
                    new Setter(DXWindow.ShowTitleProperty, false),
                    new Setter(Control.PaddingProperty, new Thickness(0)),
                }
            };

            this.ShowDialog(dialogCommands: null, title: "About Package Builder", documentType: "AboutDialog", viewModel: _aboutDialogViewModel);
        }
    }
}
