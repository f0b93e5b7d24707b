// Stand-in for Ookii.Dialogs.Wpf.VistaFolderBrowserDialog: a folder picker, shown here with the
// Windows Forms folder browser.
using System.Windows.Forms;

namespace Ookii.Dialogs.Wpf
{
    public class VistaFolderBrowserDialog
    {
        public string Description { get; set; }

        public bool UseDescriptionForTitle { get; set; }

        public string SelectedPath { get; set; }

        /// <summary>True when a folder was chosen; SelectedPath then holds it.</summary>
        public bool? ShowDialog()
        {
            using (var dialog = new FolderBrowserDialog { Description = Description, SelectedPath = SelectedPath ?? string.Empty })
            {
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return false;
                }
                SelectedPath = dialog.SelectedPath;
                return true;
            }
        }
    }
}
