/*
 * Presents a DevExpress OpenFileDialogService behind two interfaces. Every setting is passed
 * straight through to the one inner instance the wrapper creates. ShowDialog is guarded so that a
 * failure to open the dialog shows a message box and returns false instead of throwing. Since the
 * settings live only on the inner service, values set before one dialog remain for the next.
 */
using System;
using System.Collections.Generic;
using DevExpress.Mvvm;
using DevExpress.Mvvm.UI;
using NationalInstruments.PackageBuilder.Engine;

namespace NationalInstruments.PackageBuilder.Editor
{
    public class OpenFileDialogServiceWrapper : IOpenFileDialogServiceWrapper, IOpenFileDialogService
    {
        private readonly IMessageBoxService _messageBoxService;
        /// <summary>
        /// Created by the constructor rather than supplied from outside, so each wrapper owns its
        /// dialog service and settings.
        /// </summary>
        private readonly OpenFileDialogService _openFileDialogService;
        private readonly ILogger _logger;

        public OpenFileDialogServiceWrapper(IMessageBoxService messageBoxService, ILogger logger)
        {
            _messageBoxService = messageBoxService;
            _logger = logger;
            _openFileDialogService = new OpenFileDialogService();
        }

        /// <summary>
        /// The cast reaches the results through IOpenFileDialogService; after a confirmed dialog,
        /// File gives the chosen file and Files all chosen files.
        /// </summary>
        public IFileInfo File => ((IOpenFileDialogService) _openFileDialogService).File;
        public IEnumerable<IFileInfo> Files => ((IOpenFileDialogService) _openFileDialogService).Files;

        /// <summary>
        /// This and each property below read and write the inner service directly. The wrapper
        /// keeps no copy, so a value set here is what the next dialog uses.
        /// </summary>
        public string Filter
        {
            get => _openFileDialogService.Filter;
            set => _openFileDialogService.Filter = value;
        }

        public int FilterIndex
        {
            get => _openFileDialogService.FilterIndex;
            set => _openFileDialogService.FilterIndex = value;
        }

        public string Title {
            get => _openFileDialogService.Title;
            set => _openFileDialogService.Title = value;
        }

        public bool Multiselect {
            get => _openFileDialogService.Multiselect;
            set => _openFileDialogService.Multiselect = value;
        }

        #region IFileDialogServiceBase

        /// <summary>
        /// The IFileDialogServiceBase settings, forwarded the same way.
        /// </summary>
        public bool DereferenceLinks {
            get => _openFileDialogService.DereferenceLinks;
            set => _openFileDialogService.DereferenceLinks = value;
        }

        public bool RestorePreviouslySelectedDirectory {
            get => _openFileDialogService.RestorePreviouslySelectedDirectory;
            set => _openFileDialogService.RestorePreviouslySelectedDirectory = value;
        }
        
        public string InitialDirectory {
            get => _openFileDialogService.InitialDirectory;
            set => _openFileDialogService.InitialDirectory = value;
        }

        public string DefaultFileName {
            get => _openFileDialogService.DefaultFileName;
            set => _openFileDialogService.DefaultFileName = value;
        }

        public bool ValidateNames {
            get => _openFileDialogService.ValidateNames;
            set => _openFileDialogService.ValidateNames = value;
        }

        public bool AddExtension {
            get => _openFileDialogService.AddExtension;
            set => _openFileDialogService.AddExtension = value;
        }

        public bool ShowHelp {
            get => _openFileDialogService.ShowHelp;
            set => _openFileDialogService.ShowHelp = value;
        }

        public bool SupportMultiDottedExtensions {
            get => _openFileDialogService.SupportMultiDottedExtensions;
            set => _openFileDialogService.SupportMultiDottedExtensions = value;
        }

        #endregion
        
        /// <summary>
        /// Any exception while showing the dialog is caught. The user gets a message to retry or
        /// restart, and the caller gets false, which it handles like a cancelled dialog. This
        /// overload does not log.
        /// </summary>
        public bool ShowDialog(string initialDirectory)
        {
            try
            {
                return ((IOpenFileDialogService) _openFileDialogService).ShowDialog(initialDirectory);
            }
            catch (Exception)
            {
                _messageBoxService.Show(
                    "An unexpected error occurred while opening the browse dialog. Try opening it again. If the problem persists, restart Package Builder.");
                return false;
            }
        }

        /// <summary>
        /// Same guard, but the error text is also written to the internal log. fileOK goes to the
        /// inner service, which can call it with CancelEventArgs when the user confirms a file;
        /// setting Cancel there keeps the dialog open.
        /// </summary>
        public bool ShowDialog(Action<System.ComponentModel.CancelEventArgs> fileOK, string directoryName)
        {
            try
            {
                return ((IOpenFileDialogService) _openFileDialogService).ShowDialog(fileOK, directoryName);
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
