// Stand-in for DevExpress.Mvvm.UI's services: the service base (a behavior that registers itself with
// its element's view model) and the open/save file dialog services over the WPF file dialogs.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using DevExpress.Mvvm.UI.Interactivity;
using Microsoft.Win32;

namespace DevExpress.Mvvm.UI
{
    /// <summary>A service attached to an element: it is in the service container of the element's view model, whichever that is at the time.</summary>
    public abstract class ServiceBase : Behavior<FrameworkElement>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.DataContextChanged += OnDataContextChanged;
            (AssociatedObject.DataContext as ISupportServices)?.ServiceContainer.RegisterService(this);
        }

        protected override void OnDetaching()
        {
            AssociatedObject.DataContextChanged -= OnDataContextChanged;
            (AssociatedObject.DataContext as ISupportServices)?.ServiceContainer.UnregisterService(this);
            base.OnDetaching();
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            (e.OldValue as ISupportServices)?.ServiceContainer.UnregisterService(this);
            (e.NewValue as ISupportServices)?.ServiceContainer.RegisterService(this);
        }
    }

    public abstract class FileDialogServiceBase : ServiceBase, IFileDialogServiceBase
    {
        public string Filter { get; set; }
        public int FilterIndex { get; set; } = 1;
        public string Title { get; set; }
        public bool DereferenceLinks { get; set; } = true;
        public bool RestorePreviouslySelectedDirectory { get; set; } = true;
        public string InitialDirectory { get; set; }
        public string DefaultFileName { get; set; }
        public bool ValidateNames { get; set; } = true;
        public bool AddExtension { get; set; } = true;
        /// <summary>
        /// In this stub, ShowHelp and SupportMultiDottedExtensions are stored but Show never copies
        /// them to the dialog, unlike DevExpress, which applies them to the dialog it shows.
        /// </summary>
        public bool ShowHelp { get; set; }
        public bool SupportMultiDottedExtensions { get; set; }

        /// <summary>Shows the dialog in the given directory (or the initial one); false when cancelled.</summary>
        protected bool Show(FileDialog dialog, Action<CancelEventArgs> fileOK, string directoryName, string fileName)
        {
            dialog.Filter = Filter;
            dialog.FilterIndex = FilterIndex;
            dialog.Title = Title;
            dialog.DereferenceLinks = DereferenceLinks;
            dialog.RestoreDirectory = RestorePreviouslySelectedDirectory;
            dialog.InitialDirectory = directoryName ?? InitialDirectory;
            dialog.FileName = fileName ?? DefaultFileName;
            dialog.ValidateNames = ValidateNames;
            dialog.AddExtension = AddExtension;
            if (fileOK != null)
            {
                dialog.FileOk += (s, e) => fileOK(e);
            }
            if (dialog.ShowDialog() != true)
            {
                return false;
            }
            FilterIndex = dialog.FilterIndex;
            return true;
        }
    }

    public class OpenFileDialogService : FileDialogServiceBase, IOpenFileDialogService
    {
        private IFileInfo[] _files = new IFileInfo[0];

        public bool Multiselect { get; set; }

        IFileInfo IOpenFileDialogService.File => _files.FirstOrDefault();

        IEnumerable<IFileInfo> IOpenFileDialogService.Files => _files;

        bool IOpenFileDialogService.ShowDialog(Action<CancelEventArgs> fileOK, string directoryName)
        {
            var dialog = new OpenFileDialog { Multiselect = Multiselect };
            var result = Show(dialog, fileOK, directoryName, null);
            _files = result ? dialog.FileNames.Select(f => (IFileInfo)new FileInfoWrapper(f)).ToArray() : new IFileInfo[0];
            return result;
        }
    }

    public class SaveFileDialogService : FileDialogServiceBase, ISaveFileDialogService
    {
        public string DefaultExt { get; set; }

        public IFileInfo File { get; private set; }

        public bool ShowDialog(Action<CancelEventArgs> fileOK, string directoryName, string fileName)
        {
            var dialog = new SaveFileDialog { DefaultExt = DefaultExt };
            var result = Show(dialog, fileOK, directoryName, fileName);
            File = result ? new FileInfoWrapper(dialog.FileName) : null;
            return result;
        }
    }
}
