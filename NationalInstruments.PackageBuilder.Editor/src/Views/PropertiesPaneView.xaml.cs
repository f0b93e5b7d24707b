using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Animation;
using DevExpress.Mvvm;
using DevExpress.Xpf.Editors;
using NationalInstruments.PackageBuilder.Editor.ViewModels;
using NationalInstruments.PackageBuilder.Engine;
using DevExpress.Mvvm.UI;
using DevExpress.Xpf.PropertyGrid;
using Duration = System.Windows.Duration;

namespace NationalInstruments.PackageBuilder.Editor.Views
{
    /// <summary>
    /// Interaction logic for PropertiesPaneView.xaml
    /// </summary>
    public partial class PropertiesPaneView : UserControl
    {
        /// <summary>
        /// Length of one fade leg. AutoReverse doubles it and RepeatBehavior(2) runs it twice, so a
        /// full ping is 200 × 2 × 2 = 800 ms.
        /// </summary>
        private const double _animationDurationMs = 200;

        #region File System

        /// <summary>
        /// The default is null. The constructor binds it to the FileSystemAccessor property of the
        /// DataContext.
        /// </summary>
        public static DependencyProperty FileSystemAccessorProperty { get; } = DependencyProperty.Register(
            nameof(FileSystemAccessor), typeof(IFileSystemAccessor), typeof(PropertiesPaneView), new PropertyMetadata(default(object)));

        public IFileSystemAccessor FileSystemAccessor
        {
            get { return (IFileSystemAccessor)GetValue(FileSystemAccessorProperty); }
            set { SetValue(FileSystemAccessorProperty, value); }
        }

        public static DependencyProperty DirectoryManagerProperty { get; } = DependencyProperty.Register(
            nameof(DirectoryManager), typeof(IDirectoryManager), typeof(PropertiesPaneView), new PropertyMetadata(default(object)));

        public IDirectoryManager DirectoryManager
        {
            get { return (IDirectoryManager)GetValue(DirectoryManagerProperty); }
            set { SetValue(DirectoryManagerProperty, value); }
        }

        public static DependencyProperty FolderBrowserServiceProperty { get; } = DependencyProperty.Register(
            nameof(FolderBrowserService), typeof(IFolderBrowserDialogServiceObneno), typeof(PropertiesPaneView));

        public IFolderBrowserDialogServiceObneno FolderBrowserService
        {
            get { return (IFolderBrowserDialogServiceObneno)GetValue(FolderBrowserServiceProperty); }
            set { SetValue(FolderBrowserServiceProperty, value); }
        }

        public static DependencyProperty OpenFileDialogServiceProperty { get; } = DependencyProperty.Register(
            nameof(OpenFileDialogService), typeof(IOpenFileDialogServiceWrapper), typeof(PropertiesPaneView));

        public IOpenFileDialogServiceWrapper OpenFileDialogService
        {
            get { return (IOpenFileDialogServiceWrapper)GetValue(OpenFileDialogServiceProperty); }
            set { SetValue(OpenFileDialogServiceProperty, value); }
        }

        #endregion

        /// <summary>
        /// Adds data bindings for the FileSystem properties, registers the OnShowPane message receiver, and initializes the component.
        /// </summary>
        public PropertiesPaneView()
        {
            InitializeComponent();

            // Every ShowPaneMessage reaches this view; OnShowPaneMessage ignores those meant for
            // other panes.
            Messenger.Default.Register<ShowPaneMessage>(this, OnShowPaneMessage);

            // Bindings without a Source resolve against the view's DataContext, so the view model
            // must expose properties with these paths.
            var fileSystemAccessorBinding = new Binding(nameof(FileSystemAccessor));
            SetBinding(FileSystemAccessorProperty, fileSystemAccessorBinding);

            var directoryManagerBinding = new Binding(nameof(DirectoryManager));
            SetBinding(DirectoryManagerProperty, directoryManagerBinding);

            // The source path is the view model's "FolderBrowserDialogService", not this view's
            // property name.
            var folderBrowserServiceBinding = new Binding("FolderBrowserDialogService");
            SetBinding(FolderBrowserServiceProperty, folderBrowserServiceBinding);

            var openFileService = new Binding(nameof(OpenFileDialogService));
            SetBinding(OpenFileDialogServiceProperty, openFileService);
        }

        /// <summary>
        /// Animates the sonor indicator associated with the properties view if this pane was requested to be shown.
        /// </summary>
        private void OnShowPaneMessage(ShowPaneMessage message)
        {
            if (message.Pane == Pane.PropertiesPane)
            {
                AnimateSonarPing();
            }
        }

        /// <summary>
        /// Animates the sonor indicator for the properties pane.
        /// </summary>
        private void AnimateSonarPing()
        {
            // Reset the brushes so their colors can be animated
            SonarIndicator.BorderBrush = new SolidColorBrush(Colors.Transparent);
            // Each ping begins at and reverses back to transparent. Fresh brushes are not frozen,
            // so their Color can be animated even if the old brushes came from frozen resources.
            SonarIndicator.Background = new SolidColorBrush(Colors.Transparent);

            var animationStoryboard = new Storyboard();

            // Animation of border
            var highlightBorderAnimation = new ColorAnimation(Colors.DodgerBlue, new Duration(TimeSpan.FromMilliseconds(_animationDurationMs)))
            {
                // Each repeat goes to DodgerBlue and back, so the indicator ends transparent after
                // the second repeat.
                AutoReverse = true,
                RepeatBehavior = new RepeatBehavior(2),
            };

            // 63 of 255 is about 25% opacity, so the background gets only a faint tint while the
            // border flashes fully opaque.
            const byte alpha = 63;
            var highlightBackgroundColor = Colors.DodgerBlue;
            // Color is a struct, so this changes a local copy, not Colors.DodgerBlue.
            highlightBackgroundColor.A = alpha;

            // Animation of background
            var highlightBackgroundAnimation = new ColorAnimation(highlightBackgroundColor, new Duration(TimeSpan.FromMilliseconds(_animationDurationMs)))
            {
                AutoReverse = true,
                RepeatBehavior = new RepeatBehavior(2),
            };

            animationStoryboard.Children.Add(highlightBorderAnimation);
            animationStoryboard.Children.Add(highlightBackgroundAnimation);

            Storyboard.SetTarget(highlightBorderAnimation, SonarIndicator);
            // "BorderBrush.Color" assumes a SolidColorBrush, which the brush reset above
            // guarantees.
            Storyboard.SetTargetProperty(highlightBorderAnimation, new PropertyPath("BorderBrush.Color"));

            Storyboard.SetTarget(highlightBackgroundAnimation, SonarIndicator);
            Storyboard.SetTargetProperty(highlightBackgroundAnimation, new PropertyPath("Background.Color"));

            SonarIndicator.BeginStoryboard(animationStoryboard);
        }

        /// <summary>
        /// Provides event handling logic for the File Path property definition Ellipsis button click.
        /// </summary>
        private void FilePathEdit_ButtonClick(object sender, RoutedEventArgs e)
        {
            // Null when the ellipsis button is not inside an editor; the click is then ignored.
            var editor = BaseEdit.GetOwnerEdit(sender as DependencyObject);
            if (editor == null)
            {
                return;
            }

            // Since editor applies static converter to the DataContext, the row definition is used to get the original filtering and path resolving functions
            var filePathProperty = (FilePathPropertyDefinition)((RowData)editor.DataContext).Definition.DataContext;

            // No callback means the dialog always opens; a callback returning false cancels it.
            bool showDialog = true;
            if (filePathProperty.PreShowDialogCallback != null)
            {
                showDialog = filePathProperty.PreShowDialogCallback();
            }

            if (showDialog)
            {
                var dialogService = OpenFileDialogService;
                // Filter is always overwritten, even with null. Title is set only when given, so a
                // null DialogTitle leaves the shared service's current title.
                dialogService.Filter = filePathProperty.Filter;
                if (filePathProperty.DialogTitle != null)
                {
                    dialogService.Title = filePathProperty.DialogTitle;
                }

                var basePath = filePathProperty.BasePathProvider != null ? filePathProperty.BasePathProvider() : string.Empty;
                // The stored value is in relative path format and is converted back before it is
                // resolved against the base path.
                var userSpecifiedPath = editor.EditValue?.ToString().FromRelativePathFormat() ?? string.Empty;
                SetDialogInitialFilePath(userSpecifiedPath, basePath);

                // The edit value changes only when the dialog is confirmed; cancelling keeps the
                // old value.
                if (dialogService.ShowDialog())
                {
                    editor.EditValue = dialogService.File.GetFullName().ToRelativePathFormat();
                }
            }
        }

        /// <summary>
        /// Provides event response logic for the Directory Path property definition Ellipsis button click.
        /// </summary>
        private void DirectoryPathEdit_ButtonClick(object sender, RoutedEventArgs e)
        {
            var editor = BaseEdit.GetOwnerEdit(sender as DependencyObject);
            if (editor == null)
            {
                return;
            }

            // Since editor applies static converter to the DataContext, the row definition is used to get the original filtering and path resolving functions
            var directoryPathProperty = (DirectoryPathPropertyDefinition)((RowData)editor.DataContext).Definition.DataContext;

            // The callback runs only when set; false cancels before the folder dialog is
            // configured.
            if (directoryPathProperty.PreShowDialogCallback != null && !directoryPathProperty.PreShowDialogCallback())
            {
                return;
            }

            var folderBrowserService = FolderBrowserService;
            if (directoryPathProperty.DialogTitle != null)
            {
                folderBrowserService.Title = directoryPathProperty.DialogTitle;
            }

            SetStartPath(editor, directoryPathProperty);

            if (folderBrowserService.ShowDialog())
            {
                editor.EditValue = folderBrowserService.ResultPath.ToRelativePathFormat();
            }
        }

        /// <summary>
        /// Determines the best start path to use based on the specified path in the given PropertyDefinition and sets it on the
        /// Folder browser service.
        /// </summary>
        private void SetStartPath(IBaseEdit edit, DirectoryPathPropertyDefinition propertyDefinition)
        {
            try
            {
                var userSpecifiedPath = edit.EditValue?.ToString().FromRelativePathFormat() ?? string.Empty;
                var basePath = propertyDefinition.BasePathProvider != null ? propertyDefinition.BasePathProvider() : string.Empty;
                // Only DetailedException is caught, and it clears the start path so the dialog
                // still opens; other exceptions propagate.
                FolderBrowserService.StartPath = DirectoryManager.GetOrCreateDirectoryPath(userSpecifiedPath, basePath);
            }
            catch (DetailedException)
            {
                FolderBrowserService.StartPath = string.Empty;
            }
        }

        /// <summary>
        /// This method sets the initial path and default file name within OpenFileDialogService based on the given user specified path and base path.
        /// If the user specified path is relative and a base path is available, the initial path and default file name will be set in the result of combining the paths.
        /// Otherwise, they will be set directly from the user specified path.
        /// </summary>
        /// <param name="userSpecifiedPath">The path specified by the user.</param>
        /// <param name="basePath">The base path to resolve.</param>
        private void SetDialogInitialFilePath(string userSpecifiedPath, string basePath)
        {
            // A relative path with a base path is combined first, e.g. base "C:\Pkg" and
            // "bin\app.exe" give directory "C:\Pkg\bin" and file "app.exe". When both paths are
            // empty, neither property is set and the service keeps its previous values.
            if (!NiLongPath.IsPathRooted(userSpecifiedPath) && !string.IsNullOrEmpty(basePath))
            {
                var dialogPath = NiLongPath.Combine(basePath, userSpecifiedPath);
                OpenFileDialogService.InitialDirectory = NiLongPath.GetDirectoryName(dialogPath);
                OpenFileDialogService.DefaultFileName = NiLongPath.GetFileName(dialogPath);
            }
            else if (!string.IsNullOrEmpty(userSpecifiedPath))
            {
                OpenFileDialogService.InitialDirectory = NiLongPath.GetDirectoryName(userSpecifiedPath);
                OpenFileDialogService.DefaultFileName = NiLongPath.GetFileName(userSpecifiedPath);
            }
        }

        private void PropertiesPaneView_OnLoaded(object sender, RoutedEventArgs e)
        {
            // DataContext must implement IPropertiesPaneViewModel by Loaded, or the subscription
            // below throws. Loaded can fire again when the control re-enters the visual tree, and
            // each time adds another handler.
            var viewModel = DataContext as IPropertiesPaneViewModel;
            viewModel.DataUpdated += (s, args) =>
            {
                // Only the changed property is invalidated, so the grid re-reads that row alone.
                PropertyGridControl.InvalidateProperty(args.PropertyName);
            };
        }
    }
}
