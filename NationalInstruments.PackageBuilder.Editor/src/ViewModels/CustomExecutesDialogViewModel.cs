/*
 * Backs the dialog that edits a package's custom executes. The constructor wraps the package's
 * list in a CustomExecutesList that shows only the items for the step and schedule chosen in
 * Filter. It also builds Root, a view of the target root directories filtered by the package's
 * architecture. Each edit action forwards to that list, and its Can method decides from the list's
 * filtered items and current index whether the action is enabled. Every property change raised by
 * the list recomputes IsEditPaneEnabled.
 */
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Engine.Models;
using DevExpress.Mvvm.DataAnnotations;
using System;
using System.Collections;
using System.Windows.Data;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    /// <summary>
    /// DevExpress POCO conventions make each public method a bindable command, with its
    /// Can-prefixed method as the can-execute check, and give virtual properties such as
    /// IsEditPaneEnabled change notification.
    /// </summary>
    [POCOViewModel]
    public class CustomExecutesDialogViewModel : ICustomExecutesDialogViewModel
    {
        private readonly Window _parentWindow;
        private readonly ITargetRootDirectoryMapper _targetRootDirectoryMapper;

        public CustomExecutesDialogViewModel(Window parentWindow, IPackage package, ITargetRootDirectoryMapper targetRootDirectoryMapper)
        {
            _parentWindow = parentWindow;
            // Filter must exist before the list is built, because the list's constructor reads the
            // filter's current step and schedule to choose which items to show.
            Filter = new CustomExecutesFilterCollectionView();
            CustomExecutesList = new CustomExecutesList(Filter, package.CustomExecutes);
            CustomExecutesList.PropertyChanged += UI_Changed;
            _targetRootDirectoryMapper = targetRootDirectoryMapper;
            Root = CreateCollectionView(targetRootDirectoryMapper.RootDirectories, new TargetRootsFilter(package.Architecture));
        }

        public CustomExecutesFilterCollectionView Filter { get; set; }

        public CustomExecutesList CustomExecutesList { get; set; }

        public ICollectionView Root { get; set; }

        public virtual bool IsEditPaneEnabled { get; set; }

        public void Add()
        {
            // Root takes the first mapped directory, so First throws if the mapper has none. Step
            // and schedule come from the current filter selection, so the new item lands in the
            // visible group.
            var customExecute = new CustomExecute
            {
                Root = _targetRootDirectoryMapper.RootDirectories.First(),
                ExeName = string.Empty,
                Step = CustomExecutesList.CurrentStep,
                Schedule = CustomExecutesList.CurrentSchedule,
                Wait = false,
                IgnoreErrors = false,
                HideConsoleWindow = true
            };

            CustomExecutesList.Insert(customExecute);
        }

        public bool CanAdd()
        {
            return true;
        }

        public void Copy()
        {
            CustomExecutesList.Copy();
        }

        public bool CanCopy()
        {
            return CustomExecutesList.FilteredCustomExecutes.Any();
        }

        public void Cut()
        {
            CustomExecutesList.Cut();
        }

        public bool CanCut()
        {
            return CustomExecutesList.FilteredCustomExecutes.Any();
        }

        public void Paste()
        {
            CustomExecutesList.Paste();
        }

        public bool CanPaste()
        {
            // Clipboard stays null until Copy or Cut fills it, so Paste is disabled before then.
            return CustomExecutesList.Clipboard != null;
        }

        public void Delete()
        {
            CustomExecutesList.DeleteCurrentIndex();
        }

        public bool CanDelete()
        {
            return CustomExecutesList.FilteredCustomExecutes.Any();
        }

        public void MoveUp()
        {
            CustomExecutesList.MoveUpCurrentIndex();
        }

        public bool CanMoveUp()
        {
            // Moving up needs an item above the current one. With CurrentIndex 0 the previous
            // index is -1, so this returns false.
            return CustomExecutesList.FilteredCustomExecutes.Any() && (!CustomExecutesList.IsPreviousIndexOutOfRange);
        }

        public void MoveDown()
        {
            CustomExecutesList.MoveDownCurrentIndex();
        }

        public bool CanMoveDown()
        {
            return CustomExecutesList.FilteredCustomExecutes.Any() && !CustomExecutesList.IsNextIndexOutOfRange;
        }

        public void Help()
        {
        }

        public bool CanHelp()
        {
            return false;
        }

        public void Confirm()
        {
            // WPF only accepts a DialogResult on a window opened with ShowDialog and throws
            // otherwise.
            _parentWindow.DialogResult = true;
            _parentWindow.Close();
        }

        public bool CanConfirm()
        {
            return true;
        }

        /// <summary>
        /// Creates and returns a new <see cref="ICollectionView"/>. 
        /// <para/>
        /// The <see cref="CollectionViewSource.Source"/> is set to the given source
        /// and the <see cref="CollectionView.Filter"/> property is
        /// set to the predicate of the given filter.
        /// </summary>
        private static ICollectionView CreateCollectionView(IEnumerable source, ITargetRootsFilter filter)
        {
            // Source is assigned before the nested View initializer runs, and the view only exists
            // once Source is set; the filter's predicate is then applied to that view.
            var collectionViewSource = new CollectionViewSource
            {
                Source = source,
                View = {Filter = filter.Filter}
            };

            var view = collectionViewSource.View;

            return view;
        }

        private void UI_Changed(object sender, EventArgs e)
        {
            // Runs on every property change from the list, whatever its name. Example: with two
            // filtered items and CurrentIndex 1 the pane is enabled; once the last item is deleted
            // the list is empty and the pane is disabled.
            IsEditPaneEnabled = CustomExecutesList.FilteredCustomExecutes.Any() && !CustomExecutesList.IsCurrentIndexOutOfRange;
        }
    }
}
