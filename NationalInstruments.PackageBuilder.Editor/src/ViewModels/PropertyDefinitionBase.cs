/*
 * Defines a property-grid entry drawn as a button, plus a helper that builds one for editing a
 * package's custom executes. ButtonPropertyDefinition stores its callbacks and data.
 * ShowDialogAsync hands DialogValues and the stored model to the show-dialog callback, and
 * CanShowDialogAsync answers from the can-show callback. CustomExecutesButton supplies its own
 * method as the show-dialog callback. That method opens the custom-executes dialog on the package
 * and writes the result back only when the dialog is accepted.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    [POCOViewModel]
    public class ButtonPropertyDefinition : PropertyDefinition
    {
        public ButtonPropertyDefinition(string path)
            : base (path)
        {
        }

        public virtual Func<bool> CanShowDialogCallback { get; set; }

        public virtual Func<IList<IConfigurationOptionValue>, object, Task> ShowDialogCallback { get; set; }

        public virtual IList<IConfigurationOptionValue> DialogValues { get; set; }

        /// <summary>
        /// Can be set only from inside this class, so Create is the way to attach a model.
        /// </summary>
        private IModelBase Model { get; set; }

        /// <summary>
        /// Called from the attached .xaml when the user clicks the associated button
        /// </summary>
        /// <remarks>
        /// The signature of this method matters. Confirm that ViewServiceViewModelExtensions.ProcessCommand works correctly after any changes.
        /// </remarks>
        public async Task ShowDialogAsync()
        {
            await ShowDialogCallback(DialogValues, Model);
        }

        /// <summary>
        /// Called via reflection from ViewServiceViewModelExtensions.ProcessCommand
        /// </summary>
        /// <remarks>
        /// The signature of this method matters. Confirm that ViewServiceViewModelExtensions.ProcessCommand works correctly after any changes.
        /// </remarks>
        public bool CanShowDialogAsync()
        {
            return CanShowDialogCallback();
        }

        public static ButtonPropertyDefinition Create(string path,
            bool isReadOnly = false,
            bool hideForMultiSelect = false,
            Func<bool> canShowDialogCallback = null,
            Func<IList<IConfigurationOptionValue>, object, Task> showDialogCallback = null,
            IList<IConfigurationOptionValue> dialogValues = null,
            IModelBase model = null)
        {
            // ViewModelSource.Create returns a DevExpress POCO proxy whose virtual properties
            // raise change notifications, and the initializer's values are applied to that proxy.
            // Without a can-show callback, the button is always enabled.
            return ViewModelSource.Create(() => new ButtonPropertyDefinition(path)
            {
                IsReadOnly = isReadOnly,
                HideForMultiSelect = hideForMultiSelect,
                CanShowDialogCallback = canShowDialogCallback ?? (() => true),
                ShowDialogCallback = showDialogCallback,
                DialogValues = dialogValues,
                Model = model
            });
        }
    }

    public class CustomExecutesButton
    {
        private readonly string _path;
        private readonly IPackageViewModel _packageViewModel;
        private readonly ITargetRootDirectoryMapper _targetRootDirectoryMapper;

        public CustomExecutesButton(IPackageViewModel packageViewModel, ITargetRootDirectoryMapper targetRootDirectoryMapper)
        {
            // The path names the CustomExecutes member of IPackageViewModel, which is what ties
            // the button to that property.
            _path = nameof(IPackageViewModel.CustomExecutes);
            _packageViewModel = packageViewModel;
            _targetRootDirectoryMapper = targetRootDirectoryMapper;
        }

        public PropertyDefinition PropertyDefinition
        {
            get
            {
                // A new definition is built on every read. The dialog values and model are left
                // null because ShowDialogAsync below ignores both arguments.
                return ButtonPropertyDefinition.Create(_path, isReadOnly: false, hideForMultiSelect: true, showDialogCallback: ShowDialogAsync);
            }
        }

        private Task ShowDialogAsync(IList<IConfigurationOptionValue> value, object model)
        {
            // The package view model's model is cast to IPackage, so any other model type throws
            // InvalidCastException here.
            var dialog = new Views.CustomExecutesDialog((IPackage)_packageViewModel.Model, _targetRootDirectoryMapper);

            var result = dialog.ShowDialog();
            // ShowDialog returns a nullable bool. Only an explicit true applies the dialog's
            // custom executes, so cancelling or closing leaves the package unchanged.
            if (result == true)
            {
                _packageViewModel.SetCustomExecutes(dialog.CustomExecutes);
            }

            // The dialog is modal and synchronous, so its work is already done and a completed
            // task is returned.
            return Task.CompletedTask;
        }
    }
}
