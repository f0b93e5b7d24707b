/*
 * Wraps a supplied ISaveFileDialogService. It forwards every setting and the chosen File to that
 * service. ShowDialog is guarded so that an exception while opening the dialog becomes a message
 * box, an internal log entry and a false result.
 */
using System;
using System.ComponentModel;
using DevExpress.Mvvm;
using NationalInstruments.PackageBuilder.Engine;

namespace NationalInstruments.PackageBuilder.Editor
{
    public sealed class SaveFileDialogServiceWrapper : ISaveFileDialogServiceWrapper, ISaveFileDialogService
    {
        private readonly IMessageBoxService _messageBoxService;
        private readonly ILogger _logger;

        /// <summary>
        /// Supplied through the constructor, unlike the open-file wrapper, which creates its own.
        /// All properties below read and write it directly and keep no copy.
        /// </summary>
        private ISaveFileDialogService SaveFileService { get; }

        public SaveFileDialogServiceWrapper(IMessageBoxService messageBoxService, ILogger logger, ISaveFileDialogService saveFileService)
        {
            _messageBoxService = messageBoxService;
            _logger = logger;
            SaveFileService = saveFileService;
        }

        public IFileInfo File => SaveFileService.File;
        
        public string Filter { get => SaveFileService.Filter; set => SaveFileService.Filter = value; }

        public int FilterIndex { get => SaveFileService.FilterIndex; set => SaveFileService.FilterIndex = value; }

        public string DefaultExt { get => SaveFileService.DefaultExt; set => SaveFileService.DefaultExt = value; }

        public string DefaultFileName { get => SaveFileService.DefaultFileName;
            set => SaveFileService.DefaultFileName = value; }

        public string Title { get => SaveFileService.Title; set => SaveFileService.Title = value; }

        /// <summary>
        /// fileOK, directoryName and fileName go to the inner dialog unchanged. On any exception,
        /// the user sees the retry-or-restart message, the same text is logged internally, and
        /// false is returned, as for a cancelled dialog.
        /// </summary>
        public bool ShowDialog(Action<CancelEventArgs> fileOK, string directoryName, string fileName)
        {
            try
            {
                return SaveFileService.ShowDialog(fileOK, directoryName, fileName);
            }
            catch (Exception)
            {
                _messageBoxService.Show(
                    "An unexpected error occurred while opening the browse dialog. Try opening it again. If the problem persists, restart Package Builder.");
                _logger.Internal(
                    "An unexpected error occurred while opening the browse dialog. Try opening it again. If the problem persists, restart Package Builder.");
                return false;
            }
        }
    }
}
