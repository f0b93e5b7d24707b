/*
 * Folder picker service backed by the Ookii Vista-style folder browser, remembering the last
 * chosen folder as the default start location.
 */
using DevExpress.Mvvm.UI;

namespace NationalInstruments.PackageBuilder.Editor
{
    internal class OokiiFolderBrowserDialogService : ServiceBase, IFolderBrowserDialogServiceObneno
    {
        private string _lastSelectedPath;
        public bool ShowDialog()
        {
            var dialog = new Ookii.Dialogs.Wpf.VistaFolderBrowserDialog
            {
                Description = Title,
                UseDescriptionForTitle = true,
                SelectedPath = StartPath ?? _lastSelectedPath
            };
            var controlStatus = dialog.ShowDialog() == true;
            ResultPath = controlStatus ? dialog.SelectedPath : null;
            // A cancelled dialog leaves the remembered path unchanged; StartPath, if set, still
            // takes precedence next time.
            _lastSelectedPath = ResultPath ?? _lastSelectedPath;
            // Title is cleared after every display, so callers must set it again before each call.
            Title = null;
            return controlStatus;
        }

        public string StartPath
        {
            get;
            set;
        }

        public string ResultPath
        {
            get;
            private set;
        }

        public string Title
        {
            get;
            set;
        }
    }
}
