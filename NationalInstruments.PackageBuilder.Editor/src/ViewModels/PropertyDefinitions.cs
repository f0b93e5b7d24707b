/*
 * Defines the property definitions the properties pane shows, each pairing a property path with
 * editing options. PropertyDefinition holds the path, the read-only and multi-select flags, and an
 * optional input check. TextPropertyDefinition adds placeholder text, and the directory, file,
 * multiline and wrapping kinds build on it. The editable combobox derives from the base directly
 * and has its own item list. Every kind has a static Create that builds a DevExpress POCO proxy
 * through ViewModelSource.Create and sets the options in one initializer. Create defaults differ
 * by kind: the base, directory and file definitions stay visible for multi-selection by default,
 * while the text, multiline, wrapping and combobox ones are hidden.
 */
using System;
using System.Collections.ObjectModel;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    [POCOViewModel]
    public class DirectoryPathPropertyDefinition : TextPropertyDefinition
    {
        public DirectoryPathPropertyDefinition(string path)
            : base(path)
        {
        }

        public virtual Func<bool> PreShowDialogCallback { get; set; }

        public virtual string DialogTitle { get; set; }

        public virtual Func<string> BasePathProvider { get; set; }

        public static DirectoryPathPropertyDefinition Create(string path,
            bool isReadOnly = false,
            bool hideForMultiSelect = false,
            Func<object, string> inputConstraintCallback = null,
            Func<bool> preShowDialogCallback = null,
            string dialogTitle = null,
            Func<string> basePathProvider = null,
            string nullText = null)
        {
            return ViewModelSource.Create(() => new DirectoryPathPropertyDefinition(path)
                {
                    IsReadOnly = isReadOnly,
                    HideForMultiSelect = hideForMultiSelect,
                    InputConstraintCallback = inputConstraintCallback,
                    PreShowDialogCallback = preShowDialogCallback,
                    DialogTitle = dialogTitle,
                    BasePathProvider = basePathProvider,
                    NullText = nullText
                });
        }
    }

    [POCOViewModel]
    public class EditableComboboxPropertyDefinition : PropertyDefinition
    {
        public EditableComboboxPropertyDefinition(string path)
            : base(path)
        {
        }

        /// <summary>
        /// Items and NullText here are not virtual, so the POCO proxy raises no change notification
        /// when they are reassigned after creation. Adding or removing entries in Items still
        /// notifies through the ObservableCollection.
        /// </summary>
        public ObservableCollection<string> Items { get; set; }

        public string NullText { get; set; }
        public static EditableComboboxPropertyDefinition Create(string path,
            ObservableCollection<string> items,
            bool isReadOnly = false,
            bool hideForMultiSelect = true,
            Func<object, string> inputConstraintCallback = null,
            string nullText = null)
        {
            // The caller's collection is stored by reference, so later edits to it show up in this
            // definition.
            return ViewModelSource.Create(() => new EditableComboboxPropertyDefinition(path)
            {
                IsReadOnly = isReadOnly,
                Items = items,
                HideForMultiSelect = hideForMultiSelect,
                InputConstraintCallback = inputConstraintCallback,
                NullText = nullText
            });
        }
    }

    [POCOViewModel]
    public class FilePathPropertyDefinition : TextPropertyDefinition
    {
        public FilePathPropertyDefinition(string path)
            : base (path)
        {
        }

        public virtual string Filter { get; set; }

        public virtual Func<bool> PreShowDialogCallback { get; set; }

        public virtual string DialogTitle { get; set; }

        public virtual Func<string> BasePathProvider { get; set; }

        /// <summary>
        /// filter defaults to an empty string rather than null, so Filter is null only when a
        /// caller passes null explicitly.
        /// </summary>
        public static FilePathPropertyDefinition Create(string path,
            bool isReadOnly = false,
            bool hideForMultiSelect = false,
            Func<object, string> inputConstraintCallback = null,
            string filter = "",
            Func<bool> preShowDialogCallback = null,
            string dialogTitle = null,
            Func<string> basePathProvider = null,
            string nullText = null)
        {
            return ViewModelSource.Create(() => new FilePathPropertyDefinition(path)
            {
                IsReadOnly = isReadOnly,
                HideForMultiSelect = hideForMultiSelect,
                InputConstraintCallback = inputConstraintCallback,
                Filter = filter,
                PreShowDialogCallback = preShowDialogCallback,
                DialogTitle = dialogTitle,
                BasePathProvider = basePathProvider,
                NullText = nullText
            });
        }
    }

    [POCOViewModel]
    public class MultilineTextPropertyDefinition : TextPropertyDefinition
    {
        public MultilineTextPropertyDefinition(string path)
            : base(path)
        {
        }

        public static MultilineTextPropertyDefinition Create(string path,
            bool isReadOnly = false,
            bool hideForMultiSelect = true,
            Func<object, string> inputConstraintCallback = null,
            string nullText = null)
        {
            return ViewModelSource.Create(() => new MultilineTextPropertyDefinition(path)
                {
                    IsReadOnly = isReadOnly,
                    HideForMultiSelect = hideForMultiSelect,
                    InputConstraintCallback = inputConstraintCallback,
                    NullText = nullText
                });
        }
    }

    [POCOViewModel]
    public class PropertyDefinition
    {
        public static PropertyDefinition Create(string path,
            bool isReadOnly = false,
            bool hideForMultiSelect = false, 
            Func<object, string> inputConstraintCallback = null)
        {
            // The base kind has no placeholder text, so only the three shared options are set.
            return ViewModelSource.Create(() => new PropertyDefinition(path)
                {
                    IsReadOnly = isReadOnly,
                    HideForMultiSelect = hideForMultiSelect,
                    InputConstraintCallback = inputConstraintCallback
                });
        }

        public PropertyDefinition(string path)
        {
            Path = path;
        }

        /// <summary>
        /// Set once by the constructor and never changed. It is not virtual, so the proxy adds no
        /// notification for it.
        /// </summary>
        public String Path { get; }

        public virtual bool IsReadOnly { get; set; }

        public virtual bool HideForMultiSelect { get; set; }

        public virtual Func<object, string> InputConstraintCallback { get; set; }

        /// <summary>
        /// Reports the validation outcome through args instead of returning it. With no callback,
        /// the error is cleared with null. Otherwise, the callback's string for args.Value becomes
        /// the error. For example, the callback v =&gt; string.IsNullOrEmpty(v as string) ?
        /// "Required" : null gives SetError("Required") for an empty value and SetError(null) for
        /// "abc".
        /// </summary>
        public void SetInputConstraintError(IInputConstraintInfo args)
        {
            if (InputConstraintCallback == null)
            {
                args.SetError(null);
            } else
            {
                var callbackResult = InputConstraintCallback(args.Value);
                args.SetError(callbackResult);
            }
        }
    }

    [POCOViewModel]
    public class TextPropertyDefinition : PropertyDefinition
    {
        public TextPropertyDefinition(string path)
            : base(path)
        {
        }

        /// <summary>
        /// Virtual, so the proxy raises a change notification when the placeholder text is
        /// replaced.
        /// </summary>
        public virtual string NullText { get; set; }

        public static TextPropertyDefinition Create(string path,
            bool isReadOnly = false,
            bool hideForMultiSelect = true,
            Func<object, string> inputConstraintCallback = null,
            string nullText = null)
        {
            return ViewModelSource.Create(() => new TextPropertyDefinition(path)
                {
                    IsReadOnly = isReadOnly,
                    HideForMultiSelect = hideForMultiSelect,
                    InputConstraintCallback = inputConstraintCallback,
                    NullText = nullText
                });
        }
    }

    [POCOViewModel]
    public class WrappingTextPropertyDefinition : TextPropertyDefinition
    {
        public WrappingTextPropertyDefinition(string path)
            : base(path)
        {
        }

        public static WrappingTextPropertyDefinition Create(string path,
            bool isReadOnly = false,
            bool hideForMultiSelect = true,
            Func<object, string> inputConstraintCallback = null,
            string nullText = null)
        {
            return ViewModelSource.Create(() => new WrappingTextPropertyDefinition(path)
                {
                    IsReadOnly = isReadOnly,
                    HideForMultiSelect = hideForMultiSelect,
                    InputConstraintCallback = inputConstraintCallback,
                    NullText = nullText
                });
        }
    }
}
