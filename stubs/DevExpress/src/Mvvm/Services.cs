// Stand-in for the service interfaces of DevExpress.Mvvm: message box, dialog, file and folder
// dialogs, and the service container a view model looks its services up in.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;

namespace DevExpress.Mvvm
{
    public enum MessageButton
    {
        OK = 0,
        /// <summary>
        /// Only these buttons are defined here; DevExpress's MessageButton also has OKCancel with
        /// value 1.
        /// </summary>
        YesNoCancel = 3,
        YesNo = 4
    }

    public enum MessageIcon
    {
        None = 0,
        Error = 16,
        Warning = 48
    }

    public enum MessageResult
    {
        None = 0,
        OK = 1,
        Cancel = 2,
        Yes = 6,
        No = 7
    }

    public interface IMessageBoxService
    {
        MessageResult Show(string messageBoxText, string caption, MessageButton button, MessageIcon icon, MessageResult defaultResult);
    }

    public static class MessageBoxServiceExtensions
    {
        /// <summary>The WPF message box enums share the values of the service's enums.</summary>
        public static MessageBoxResult Show(this IMessageBoxService service, string messageBoxText, string caption = "",
            MessageBoxButton button = MessageBoxButton.OK, MessageBoxImage icon = MessageBoxImage.None, MessageBoxResult defaultResult = MessageBoxResult.None) =>
            (MessageBoxResult)service.Show(messageBoxText, caption, (MessageButton)button, (MessageIcon)icon, (MessageResult)defaultResult);

        public static MessageResult ShowMessage(this IMessageBoxService service, string messageBoxText, string caption = "",
            MessageButton button = MessageButton.OK, MessageIcon icon = MessageIcon.None, MessageResult defaultResult = MessageResult.None) =>
            service.Show(messageBoxText, caption, button, icon, defaultResult);
    }

    /// <summary>A dialog button: the dialog returns the command that closed it.</summary>
    public class UICommand
    {
        public object Id { get; set; }
        public object Caption { get; set; }
        public bool IsDefault { get; set; }
        public bool IsCancel { get; set; }
    }

    public interface IDialogService
    {
        UICommand ShowDialog(IEnumerable<UICommand> dialogCommands, string title, string documentType, object viewModel, object parameter, object parentViewModel);
    }

    public static class DialogServiceExtensions
    {
        public static UICommand ShowDialog(this IDialogService service, IEnumerable<UICommand> dialogCommands, string title, object viewModel) =>
            service.ShowDialog(dialogCommands, title, null, viewModel, null, null);

        public static UICommand ShowDialog(this IDialogService service, IEnumerable<UICommand> dialogCommands, string title, string documentType, object viewModel) =>
            service.ShowDialog(dialogCommands, title, documentType, viewModel, null, null);
    }

    public interface IFileInfo
    {
        string DirectoryName { get; }

        string Name { get; }
    }

    public static class FileInfoExtensions
    {
        public static string GetFullName(this IFileInfo fileInfo) => Path.Combine(fileInfo.DirectoryName, fileInfo.Name);
    }

    public class FileInfoWrapper : IFileInfo
    {
        public FileInfoWrapper(string fileName)
        {
            DirectoryName = Path.GetDirectoryName(fileName);
            Name = Path.GetFileName(fileName);
        }

        public string DirectoryName { get; }

        public string Name { get; }
    }

    public interface IFileDialogServiceBase
    {
        string Filter { get; set; }

        int FilterIndex { get; set; }

        string Title { get; set; }
    }

    public interface IOpenFileDialogService : IFileDialogServiceBase
    {
        IFileInfo File { get; }

        IEnumerable<IFileInfo> Files { get; }

        bool ShowDialog(Action<CancelEventArgs> fileOK, string directoryName);
    }

    public static class OpenFileDialogServiceExtensions
    {
        public static bool ShowDialog(this IOpenFileDialogService service, string directoryName = null) => service.ShowDialog(null, directoryName);
    }

    public interface ISaveFileDialogService : IFileDialogServiceBase
    {
        IFileInfo File { get; }

        string DefaultExt { get; set; }

        string DefaultFileName { get; set; }

        bool ShowDialog(Action<CancelEventArgs> fileOK, string directoryName, string fileName);
    }

    public interface IFolderBrowserDialogService
    {
        string StartPath { get; set; }

        string ResultPath { get; }

        bool ShowDialog();
    }

    public interface ISupportServices
    {
        ServiceContainer ServiceContainer { get; }
    }

    /// <summary>Services registered for a view model; a lookup gives the last one of the asked type.</summary>
    public class ServiceContainer
    {
        private readonly List<object> _services = new List<object>();

        public void RegisterService(object service)
        {
            _services.Remove(service);
            _services.Add(service);
        }

        public void UnregisterService(object service) => _services.Remove(service);

        /// <summary>
        /// Searches only the services registered in this container; DevExpress's ServiceContainer
        /// by default also searches the parent view model's services when none is found here.
        /// </summary>
        public T GetService<T>() where T : class => _services.OfType<T>().LastOrDefault();
    }
}
