/*
 * Hosts the main window and drives its start and shutdown. The constructor applies the custom
 * DevExpress theme and shows a splash screen, which is closed once the window has loaded. Saved
 * window bounds and state are applied at initialization; the dock layout is restored and help
 * overlays are shown on load. On closing, the user is asked whether to save, and layout, window
 * location and user settings are then saved. Saving and restoring layout and location only happen
 * while the save-layout feature toggle is on.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using DevExpress.Mvvm;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Core.Serialization;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Editor.Properties;
using NationalInstruments.PackageBuilder.Editor.ViewModels;
using NationalInstruments.Restricted.FeatureToggles;
using Point = System.Windows.Point;
using Screen = NationalInstruments.Core.PlatformScreen;


namespace NationalInstruments.PackageBuilder.Editor.Views
{
    public partial class MainWindow : ThemedWindow
    {
        /// <summary>
        /// Initialized on load with the window's workspace manager, then used to restore, save and
        /// version-check the dock layout.
        /// </summary>
        private readonly IDockLayoutSerializer _dockLayoutSerializer;
        private readonly ICommandLockingService _commandLockingService;

        public MainWindow(ISolutionViewModel solutionViewModel, IDockLayoutSerializer dockLayoutSerializer, ICommandLockingService commandLockingService)
        {
            SolutionViewModel = solutionViewModel;
            _dockLayoutSerializer = dockLayoutSerializer;
            _commandLockingService = commandLockingService;

            var theme = new Theme("PackageBuilderTheme", "DevExpress.Xpf.Themes.PackageBuilderTheme.v19.2", "Standard Themes")
            {AssemblyName = "DevExpress.Xpf.Themes.PackageBuilderTheme.v19.2"};
            Theme.RegisterTheme(theme);
            ThemeManager.SetTheme(this, theme);
            // Keeps message boxes raised through DevExpress services as standard ones instead of
            // themed ones.
            CompatibilitySettings.UseThemedMessageBoxInServices = false;

            // The splash is shown before InitializeComponent, so it is visible while the window
            // content is built.
            ShowSplashScreen();

            InitializeComponent();
        }

        public ISolutionViewModel SolutionViewModel { get; }

        private void ShowSplashScreen()
        {
            // The close handler is attached before Show, so the splash closes on the first Loaded
            // event.
            Loaded += (s, e) => DXSplashScreen.Close();
            DXSplashScreen.Show(
                x => new Window { Focusable = true, WindowStyle = WindowStyle.None, AllowsTransparency = true, ShowInTaskbar = false, ShowActivated = false, Topmost = false, SizeToContent = SizeToContent.WidthAndHeight, ResizeMode = ResizeMode.NoResize, Background = new SolidColorBrush(Colors.Transparent), WindowStartupLocation = WindowStartupLocation.CenterScreen, Owner = x as Window},
                x => new SplashScreenView {DataContext = new SplashScreenViewModel {IsIndeterminate = true}},
                new SplashScreenOwner(this));
        }

        private void MainWindow_OnInitialized(object sender, EventArgs e)
        {
            RestoreWindowLocation();
        }

        private void MainWindow_OnLoaded(object sender, RoutedEventArgs e)
        {
            // We do this here instead of in the constructor to give the shell a chance to properly initialize.
            _dockLayoutSerializer.Initialize(WorkspaceManagerWithDockLayout.GetWorkspaceManager(this));
            _dockLayoutSerializer.RestoreLayout();
            ShowHelpOverlaysIfNecessary();
        }

        private void MainWindow_OnClosing(object sender, CancelEventArgs e)
        {
            // A false return from the save prompt cancels the close, and the command queue is then
            // left running.
            e.Cancel = !PromptToSaveBeforeClosing();
            if (!e.Cancel)
            {
                _commandLockingService.CancelCommandQueue();
            }

            // These saves run whether or not the close was cancelled.
            _dockLayoutSerializer.SaveLayout();
            SaveWindowLocation();
            UserApplicationSettingsManager.Save();
        }

        private void RestoreWindowLocation()
        {
            if (PackageBuilderFeatureToggles.IsSaveLayoutEnabled)
            {
                // The default stored rectangle is "0,0,0,0", so with nothing saved the size from
                // XAML is kept and only the window state is applied.
                if (Settings.Default.WindowPosition.Width > 0 && Settings.Default.WindowPosition.Height > 0)
                {
                    // A saved top-left that lies on no monitor, for example (3000, 100) after a
                    // second screen is removed, centres the window instead. The saved width and
                    // height are still used.
                    if (!OutOfBounds(Settings.Default.WindowPosition.TopLeft))
                    {
                        Left = Settings.Default.WindowPosition.Left;
                        Top = Settings.Default.WindowPosition.Top;
                    }
                    else
                    {
                        WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    }

                    Width = Settings.Default.WindowPosition.Width;
                    Height = Settings.Default.WindowPosition.Height;
                }
                // A window saved while minimized reopens maximized, so it never starts hidden in
                // the taskbar.
                WindowState = Settings.Default.WindowState == WindowState.Minimized ? WindowState.Maximized : Settings.Default.WindowState;
            }
        }

        private void SaveWindowLocation()
        {
            if (PackageBuilderFeatureToggles.IsSaveLayoutEnabled)
            {
                Settings.Default.WindowPosition = new Rect(Left, Top, Width, Height);
                Settings.Default.WindowState = WindowState;
            }
        }

        private void ShowHelpOverlaysIfNecessary()
        {
            if (Settings.Default.ShowHelpOverlays)
            {
                // ReSharper disable once UnusedVariable
                var overlaysStoryboard = new HelpOverlaysStoryboard(this, SolutionViewModel, () => { Settings.Default.ShowHelpOverlays = false; });
            }
        }

        private bool PromptToSaveBeforeClosing()
        {
            return SolutionViewModel.PromptToSaveBeforeClosingSolution();
        }

        private void OnLayoutUpgraded(object sender, LayoutUpgradeEventArgs e)
        {
            if (PackageBuilderFeatureToggles.IsSaveLayoutEnabled)
            {
                var upgradedVersion = _dockLayoutSerializer.CheckLayoutVersion(e.RestoredVersion);
                // Layouts from before 20.0.0 are refused by throwing. A restored version of 19.5.0
                // gives a message naming "19.5.0", the version formatted to three parts.
                if (upgradedVersion < new Version(20, 0, 0))
                {
                    throw new IncompatibleLayoutVersionException(
                        StringExtensions.FormatUserText("The loaded application layout file is from version {0} and cannot be loaded in 20.0.0 or later.", upgradedVersion.ToString(3)));
                }
            }
        }

        private static bool OutOfBounds(Point point)
        {
            // With DefaultToNull the lookup returns null when the point is on no monitor, rather
            // than falling back to a nearby screen.
            return Screen.ScreenFromPoint(point, NationalInstruments.Core.PlatformMonitorDefaultBehavior.DefaultToNull) == null;
        }
    }
}
